/*
 * Plane animation kinds as single bits: move 1, rotate 2, scale 4, fade 8.
 */
using UnityEngine;

[System.Serializable]
public enum PlaneAnimType
{
	None				= 0,
	Move				= 1 << 0,
	Rotate				= 1 << 1,
	Scale				= 1 << 2,
	Fade				= 1 << 3,
}
