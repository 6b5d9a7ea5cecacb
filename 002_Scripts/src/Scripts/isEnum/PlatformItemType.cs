/*
 * Item kinds a platform can carry, from 0 for none to 5 for box.
 */
using UnityEngine;

[System.Serializable]
public enum PlatformItemType
{
	None				= 0,
	Life				= 1,
	Booster				= 2,
	Coin				= 3,
	Diamond				= 4,
	Box					= 5
}
