/*
 * Shake wobbles the object along local x with a sine wave whose amplitude falls linearly to zero
 * over shakeDuration. Update drives it, and Reset puts back the saved rest position.
 */
using System;
using UnityEngine;

// The match end (GameItem.MatchEnd): shakes when the chicken wins.
[Serializable]
public class HomeEnd : MonoBehaviour {
	public float shakeDuration = 1.0f;
	public float shakeAmplitude = 0.15f;
	public float shakeFrequency = 30.0f;	// radians a second
	private float shakeElapse = -1.0f;
	private Vector3 restPosition;

	public virtual void Update() {
		if (shakeElapse < 0)
			return;
		shakeElapse += Time.deltaTime;
		if (shakeElapse >= shakeDuration) {
			Reset();
			return;
		}
		float amplitude = shakeAmplitude * (1.0f - shakeElapse / shakeDuration);
		transform.localPosition = restPosition + new Vector3(Mathf.Sin(shakeElapse * shakeFrequency) * amplitude, 0, 0);
	}

	public virtual void Shake() {
		// Only a fresh shake saves the rest position, so restarting mid-shake doesn't keep a
		// displaced spot.
		if (shakeElapse < 0)
			restPosition = transform.localPosition;
		shakeElapse = 0;
	}

	public virtual void Reset() {
		if (shakeElapse >= 0)
			transform.localPosition = restPosition;
		shakeElapse = -1.0f;
	}
}
