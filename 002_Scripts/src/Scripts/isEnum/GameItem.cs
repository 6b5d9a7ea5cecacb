/*
 * Item codes: None is 1000, MatchEnd 0, ItemCount 1, Watermelon 2.
 */
using UnityEngine;

[System.Serializable]
public enum GameItem
{
	None				= 1000,
	MatchEnd			= 0,
	ItemCount			= 1,
	Watermelon			
}
