/*
 * Difficulty levels from Easy at 0 up to Survival at 3.
 */
using UnityEngine;

[System.Serializable]
public enum GameDifficulty
{
	Easy				= 0,
	Normal				,
	Hard				,
	Survival
}
