/*
 * One tile's type and position, as PlatformInfo.AddTileInfo stores them.
 */
using UnityEngine;

[System.Serializable]
public class PlatformTileInfo
{
	public PlatformType type;
	public Vector2 pos;
}
