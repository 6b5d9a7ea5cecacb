using UnityEngine;

// Defaults from the Unity 2D Platformer tutorial's PlatformerControllerMovement,
// maxFallSpeed from PlatformerController's own maxFallSpeedText ("10.0").
[System.Serializable]
public class PlatformerControllerMovement
{
	public float inAirControlAcceleration = 1.0f;
	public float gravity = 60.0f;
	public int maxFallSpeed = 10;
	public float speedSmoothing = 5.0f;
	public float rotationSmoothing = 10.0f;
	/// <summary>
	/// speedModifier starts and resets at 1.0, the low end of this range.
	/// </summary>
	public Vector2 speedModifierRange = new Vector2(1.0f, 1.5f);
	public bool speedModifierEnabled;

	[System.NonSerialized]
	public PlatformerController container;
	[System.NonSerialized]
	public Vector3 direction = Vector3.zero;
	[System.NonSerialized]
	public float verticalSpeed = 0.0f;
	[System.NonSerialized]
	public float speed = 0.0f;
	[System.NonSerialized]
	public float speedModifier = 1.0f;
	[System.NonSerialized]
	public bool isMoving = false;
	[System.NonSerialized]
	public CollisionFlags collisionFlags;
	[System.NonSerialized]
	public Vector3 velocity;
	[System.NonSerialized]
	public Vector3 inAirVelocity = Vector3.zero;
	[System.NonSerialized]
	public float hangTime = 0.0f;

	// Clears the run-time state only: the tuning and the abilities (speedModifierEnabled) stay,
	// as SaveLife resets in the middle of a match.
	public virtual void Reset() {
		// direction and container are not cleared and keep their values.
		verticalSpeed = 0.0f;
		speed = 0.0f;
		speedModifier = 1.0f;
		isMoving = false;
		// 0 is CollisionFlags.None.
		collisionFlags = 0;
		velocity = Vector3.zero;
		inAirVelocity = Vector3.zero;
		hangTime = 0.0f;
	}
}
