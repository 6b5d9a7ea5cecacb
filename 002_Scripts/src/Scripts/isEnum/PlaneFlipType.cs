/*
 * Flip modes for planes, numbered 0 for none through 2 for vertical.
 */
using UnityEngine;

[System.Serializable]
public enum PlaneFlipType
{
	None,
	Horizontal,
	Vertical
}
