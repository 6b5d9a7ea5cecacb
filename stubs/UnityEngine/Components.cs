// Stand-in for Unity's built-in components and assets (Renderer, Material, Texture, AudioSource,
// TextMesh, Animation, ParticleEmitter, Camera): plain state, with animation events and the
// camera's projection computed as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object { }

	public class Texture : Object
	{
		public int width = 64, height = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(string name, int width, int height) : this(width, height) { this.name = name; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		/// <summary>
		/// This stub ignores the shader argument, unlike Unity, whose material uses it.
		/// </summary>
		public Material(Shader shader) { }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material((Shader)null);
	}
	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class ParticleEmitter : Component
	{
		public bool emit;
		public bool enabled = true;
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying;
		/// <summary>
		/// Play only sets isPlaying, which stays true until Stop. In Unity it turns false when a
		/// clip that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public object parameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public List<AnimationEvent> events = new List<AnimationEvent>();
	}

	// Plays clips by name; an event sends its function to the object's scripts at its time.
	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public AnimationClip clip;
		public bool playAutomatically;
		public List<AnimationClip> clips = new List<AnimationClip>();
		AnimationClip playing;
		float elapsed;

		public void AddClip(AnimationClip c, string name) { c.name = name; clips.Add(c); if (clip == null) clip = c; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			playing = clips.FirstOrDefault(c => c.name == name);
			elapsed = 0;
			return playing != null;
		}
		bool autoPlayed;
		internal void Tick()
		{
			// as Unity: with playAutomatically the default clip starts when the object first runs
			if (!autoPlayed && enabled) { autoPlayed = true; if (playAutomatically && playing == null) Play(); }
			if (playing == null || !enabled) return;
			float before = elapsed;
			elapsed += Time.deltaTime;
			foreach (AnimationEvent e in playing.events.ToArray())
				if (e.time > before - (before == 0 ? 1e-4f : 0) && e.time <= elapsed)
					gameObject.SendMessage(e.functionName, e.parameter, SendMessageOptions.DontRequireReceiver);
			WrapMode mode = playing.wrapMode != WrapMode.Default ? playing.wrapMode : wrapMode;
			if (elapsed >= playing.length && (mode == WrapMode.Default || mode == WrapMode.Once)) playing = null;
			else if (elapsed >= playing.length && (mode == WrapMode.Loop || mode == WrapMode.PingPong)) elapsed = 0;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get { GameObject go = Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == "MainCamera" && o.camera != null); return go == null ? null : go.camera; }
		}
		// Perspective projection looking down the camera's forward axis: pixels, origin bottom left.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			// A point at or behind the camera is divided by 1e-4 here, which throws it far off the
			// screen. Unity divides by the true depth, which mirrors such points.
			float z = local.z <= 1e-4f ? 1e-4f : local.z;
			return new Vector3(Screen.width * 0.5f + local.x * f / z, Screen.height * 0.5f + local.y * f / z, local.z);
		}
	}
}
