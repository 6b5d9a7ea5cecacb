using System;
using UnityEngine;

// "/Main Camera/Background Manager": the backdrop behind the run, a theme a level and a mountain layer
// that scrolls slower than the chicken runs.
[Serializable]
public class BackgroundManager : MonoBehaviour {
	public Texture[] themeTextures;		// one a theme; levels past the last theme wrap around
	public Renderer background;
	public Transform mountain;
	public float mountainSpeed = 0.05f;	// mountain units a unit run
	private Vector3 mountainHome;
	private float mountainOffset;
	private float savedOffset;

	public virtual void Awake() {
		if (mountain != null)
			mountainHome = mountain.localPosition;
	}

	public virtual void SetTheme(int theme) {
		if (background != null && themeTextures != null && themeTextures.Length > 0)
			background.material.mainTexture = themeTextures[Mathf.Abs(theme) % themeTextures.Length];
	}

	// distance: how far the chicken has run in this match.
	public virtual void AnimateMountain(float distance) {
		mountainOffset = savedOffset + distance * mountainSpeed;
		if (mountain != null)
			mountain.localPosition = mountainHome - new Vector3(mountainOffset, 0, 0);
	}

	// The match renews: the next run goes on from where the mountains are, instead of jumping back.
	public virtual void SaveAnimation() {
		savedOffset = mountainOffset;
	}
}
