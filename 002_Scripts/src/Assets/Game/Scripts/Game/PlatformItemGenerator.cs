using System;
using UnityEngine;

// PlatformGenerator.GenerateTool places every pickup (coins, diamonds, boxes), and
// GameLogic.IsGiftEnabled() is never true: this generator places nothing.
[Serializable]
public class PlatformItemGenerator : MonoBehaviour {
	/// <summary>
	/// Takes the level's info but keeps none of it: every method here is empty.
	/// </summary>
	public virtual void SetDifficulty(GameLevelInfo info) {
	}

	// A match starts.
	public virtual void Renew() {
	}

	// The match renews: no item of its own to remove.
	public virtual void Clear() {
	}

	// Back to the menu.
	public virtual void Reset() {
	}
}
