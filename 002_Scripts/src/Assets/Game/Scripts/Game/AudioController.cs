using System;
using UnityEngine;

// The background music: an AudioSource on the same object, with a fade out.
[Serializable]
[RequireComponent(typeof(AudioSource))]
public class AudioController : MonoBehaviour {
	private AudioSource source;
	private float volume = 1.0f;	// the source's volume, restored after a fade
	private float fadeDuration;
	private float fadeElapse = -1.0f;
	private bool stopAfterFade;

	public virtual void Awake() {
		source = GetComponent(typeof(AudioSource)) as AudioSource;
		volume = source.volume;
	}

	public virtual void Update() {
		if (fadeElapse < 0)
			return;
		fadeElapse += Time.deltaTime;
		float progress = fadeDuration > 0 ? Mathf.Clamp01(fadeElapse / fadeDuration) : 1.0f;
		source.volume = Mathf.Lerp(volume, 0, progress);
		if (progress >= 1.0f) {
			fadeElapse = -1.0f;
			if (stopAfterFade) {
				source.Stop();
				source.volume = volume;
			}
		}
	}

	public virtual void SetClip(AudioClip clip) {
		source.clip = clip;
	}

	public virtual void Play() {
		fadeElapse = -1.0f;
		source.volume = volume;
		source.Play();
	}

	public virtual void Stop() {
		fadeElapse = -1.0f;
		source.Stop();
		source.volume = volume;
	}

	// Lowers the volume to 0 in duration seconds; stop: stop the source at the end (and restore its volume).
	public virtual void FadeOut(float duration, bool stop) {
		if (fadeElapse < 0 && !source.isPlaying)
			return;
		fadeDuration = duration;
		fadeElapse = 0;
		stopAfterFade = stop;
	}
}
