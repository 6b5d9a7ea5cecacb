using UnityEngine;

// Defaults from the Unity 2D Platformer tutorial's PlatformerControllerJumping
// (height 1.0 and extraHeight 4.1 are also PlatformerController's jumpHeightText/jumpExtraHeightText).
[System.Serializable]
public class PlatformerControllerJumping
{
	public bool enabled = true;
	public float height = 1.0f;
	public float extraHeight = 4.1f;
	public int maxMultipleJumpCount = 1;

	/// <summary>
	/// Not serialized: the inspector and saved scenes never set these, so they always start at the
	/// values written here.
	/// </summary>
	[System.NonSerialized]
	public float repeatTime = 0.05f;
	[System.NonSerialized]
	public float timeout = 0.15f;
	[System.NonSerialized]
	public bool jumping = false;
	[System.NonSerialized]
	public bool reachedApex = false;
	[System.NonSerialized]
	public bool forceAllowJump = false;
	[System.NonSerialized]
	public int multipleJumpCount = 0;
	[System.NonSerialized]
	public float lastButtonTime = -10.0f;
	[System.NonSerialized]
	public float lastTime = -1.0f;
	[System.NonSerialized]
	public float lastStartHeight = 0.0f;

	// Clears the jump in progress only: height, extraHeight and maxMultipleJumpCount (double jump) stay.
	public virtual void Reset() {
		jumping = false;
		reachedApex = false;
		forceAllowJump = false;
		multipleJumpCount = 0;
		// These are the same values as the initialisers, so a reset jump matches a new one.
		lastButtonTime = -10.0f;
		lastTime = -1.0f;
		lastStartHeight = 0.0f;
	}
}
