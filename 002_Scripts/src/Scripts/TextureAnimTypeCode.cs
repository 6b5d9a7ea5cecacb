/*
 * Texture layer animation kinds are single bits that can be OR-ed; flips are plain values.
 */
using UnityEngine;

[System.Serializable]
public enum TextureLayerAnimType
{
	None				= 0,
	Move				= 1 << 0,
	Scale				= 1 << 1,
	Fade				= 1 << 2
}

[System.Serializable]
public enum TextureLayerFlipType
{
	None = 0,
	Horizontal,
	Vertical
}
