using System;
using UnityEngine;

// The match's bounds: a rect around the character. Platforms that enter it are activated,
// platforms that leave it are deactivated (PlatformGenerator.ActivatePlatforms/DeactivatePlatforms).
[Serializable]
public class LevelAttributes : MonoBehaviour {
	public PlatformGenerator platformGenerator;
	public Rect boundsAroundCharacter = new Rect(-20, -30, 80, 60);	// x, y: offset from the character
	public float updateStep = 1.0f;	// the bounds follow the character by this much at least
	private Rect bounds;
	private bool hasBounds = false;

	// Back to the menu or a renewed match: the next update applies the bounds whole.
	public virtual void Reset() {
		hasBounds = false;
	}

	// A match starts on this level.
	public virtual void SetDifficulty(GameLevelInfo info) {
		hasBounds = false;
	}

	// force: apply the bounds even if the character moved less than updateStep (a respawn).
	public virtual void UpdateInMatchBoundary(Vector3 characterPosition, bool force) {
		Rect newBounds = new Rect(characterPosition.x + boundsAroundCharacter.x, characterPosition.y + boundsAroundCharacter.y,
			boundsAroundCharacter.width, boundsAroundCharacter.height);
		if (hasBounds && !force && Mathf.Abs(newBounds.x - bounds.x) < updateStep && Mathf.Abs(newBounds.y - bounds.y) < updateStep)
			return;
		bounds = newBounds;
		hasBounds = true;
		if (platformGenerator != null) {
			platformGenerator.DeactivatePlatforms(bounds);
			platformGenerator.ActivatePlatforms(bounds, characterPosition);
		}
	}
}
