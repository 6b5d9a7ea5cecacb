using UnityEngine;
using UnityScript.Lang;

// A generated platform: its container object, its bridges (booster) and its tiles in world coordinates.
[System.Serializable]
public class PlatformInfo
{
	public GameObject platform;
	public GameObject bridge;
	public GameObject[] subbridges;
	public Vector3 startPos;
	public Vector2 endPos;
	public Vector2 lowestPos;
	public int dangerType;	// 0: safe; else difficulty*1000 + pattern*100 + repeat*10 + length
	public Array tiles = new Array();	// PlatformTileInfo

	public virtual void AddTileInfo(PlatformType type, Vector2 pos)
	{
		PlatformTileInfo tile = new PlatformTileInfo();
		tile.type = type;
		tile.pos = pos;
		tiles.Add(tile);
	}
}
