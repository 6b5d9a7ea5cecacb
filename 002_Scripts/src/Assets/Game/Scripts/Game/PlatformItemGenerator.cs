using System;
using UnityEngine;

// The first commit places every pickup (coins, diamonds, boxes) in PlatformGenerator.GenerateTool,
// and nothing states where life or booster items go (GameLogic.IsGiftEnabled() is never true):
// this generator keeps the level it is set to and places nothing.
[Serializable]
public class PlatformItemGenerator : MonoBehaviour {
	private GameLevelInfo levelInfo;

	public virtual void SetDifficulty(GameLevelInfo info) {
		levelInfo = info;
	}

	// A match starts.
	public virtual void Renew() {
	}

	// The match renews: no item of its own to remove.
	public virtual void Clear() {
	}

	// Back to the menu: forget the level.
	public virtual void Reset() {
		levelInfo = null;
	}
}
