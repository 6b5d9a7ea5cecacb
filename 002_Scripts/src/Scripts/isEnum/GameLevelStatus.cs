/*
 * Level progress stored as 0 locked, 1 not complete, 2 complete.
 */
using UnityEngine;

[System.Serializable]
public enum GameLevelStatus
{
	Locked				= 0,
	NotComplete     	= 1,
	Complete			= 2
}
