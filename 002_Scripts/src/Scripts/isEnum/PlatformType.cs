/*
 * Platform shapes numbered 0 to 3, with All at 4 following them.
 */
using UnityEngine;

[System.Serializable]
public enum PlatformType
{
	None				= 0,
	Flat				,
	SlopeDown			,
	SlopeUp				,
	All
}
