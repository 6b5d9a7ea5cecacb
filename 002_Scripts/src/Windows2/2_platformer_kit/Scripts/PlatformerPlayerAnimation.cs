/*
 * Update picks run, walk or idle from the controller's speed, unless a jump is under way or a held
 * clip is playing. The Did* methods switch clips directly. Fall and win set hold, which DidJump,
 * DidLand or ResetMovement clears. PlayAnimation skips a clip that is already current.
 */
using UnityEngine;

// Plays the chicken's Animation clips from the controller's events and state.
[System.Serializable]
[RequireComponent(typeof(PlatformerController))]
public class PlatformerPlayerAnimation : MonoBehaviour
{
	public string idleAnimation = "idle";
	public string walkAnimation = "walk";
	public string runAnimation = "run";
	public string jumpAnimation = "jump";
	public string fallCliffAnimation = "fall";
	public string winAnimation = "win";
	public float runSpeedThreshold = 3.0f;

	PlatformerController controller;
	string current;
	bool hold;	// fall cliff and win keep their clip until ResetMovement
	float walkAnimSpeedFactor = 1.0f;
	float runAnimSpeedFactor = 1.0f;

	public virtual void Awake() {
		controller = (PlatformerController)GetComponent(typeof(PlatformerController));
	}

	public virtual void Update() {
		if (hold || controller == null || controller.IsJumping())
			return;
		// Speeds above runSpeedThreshold (3 by default) run, above 0.1 walk, and anything else
		// idles; a speed of 2 walks.
		if (controller.GetSpeed() > runSpeedThreshold)
			PlayAnimation(runAnimation);
		else if (controller.GetSpeed() > 0.1f)
			PlayAnimation(walkAnimation);
		else
			PlayAnimation(idleAnimation);
	}

	public virtual void DidJump() {
		hold = false;
		PlayAnimation(jumpAnimation);
	}

	public virtual void DidLand() {
		hold = false;
		current = null;	// Update picks the ground clip
	}

	public virtual void DidFallCliff() {
		hold = true;
		PlayAnimation(fallCliffAnimation);
	}

	public virtual void DidWin() {
		hold = true;
		PlayAnimation(winAnimation);
	}

	public virtual void ResetMovement() {
		hold = false;
		PlayAnimation(idleAnimation);
	}

	public virtual void StartStopAnimation(bool start) {
		if (animation != null)
			animation.enabled = start;
	}

	public virtual void SetWalkAnimSpeedFactor(float factor) {
		walkAnimSpeedFactor = factor;
	}

	public virtual void SetRunAnimSpeedFactor(float factor) {
		runAnimSpeedFactor = factor;
	}

	void PlayAnimation(string name) {
		// Asking for the clip already playing does nothing, so Update can call this every frame
		// without restarting the clip.
		if (name == current)
			return;
		current = name;
		if (animation != null)
			animation.Play(name);
	}
}
