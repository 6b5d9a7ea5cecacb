using UnityEngine;

// One tile of a danger pattern: its type and its offset from the tile before.
[System.Serializable]
public class DangerPlatformPattern
{
	public PlatformType type;
	public Vector2 offset;
}
