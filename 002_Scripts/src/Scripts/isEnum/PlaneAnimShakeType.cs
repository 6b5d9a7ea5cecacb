/*
 * Shake directions for plane animations: horizontal 0, vertical 1, circular 2.
 */
using UnityEngine;

[System.Serializable]
public enum PlaneAnimShakeType
{
	Horizontal			= 0,
	Vertical			,
	Circular
}
