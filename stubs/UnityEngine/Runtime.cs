// Stand-in for Unity's runtime services (Time, Input, Screen, GUI, PlayerPrefs, Application,
// Resources, Debug, Gizmos): plain state that the host sets and the scripts read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	public enum KeyCode { None, Escape, Space, LeftShift, LeftArrow, RightArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	// The host sets the pointer and the keys before each frame; "down" and "up" last one frame.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		static bool button, wasButton;
		static Vector3 lastPosition;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

		public static void SetPointer(Vector3 position, bool down) { mousePosition = position; button = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void EndFrame()
		{
			wasButton = button;
			lastPosition = mousePosition;
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
		}

		/// <summary>
		/// Only button 0 is ever reported here; Unity also reports the right and middle buttons as
		/// 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && button && !wasButton; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && !button && wasButton; }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keys.Contains(k) && !lastKeys.Contains(k); }
		/// <summary>
		/// Only "Jump", read from Space, is known here, and other names give false, unlike Unity,
		/// which throws for a button that is not set up.
		/// </summary>
		public static bool GetButton(string name) { return name == "Jump" && GetKey(KeyCode.Space); }
		public static bool GetButtonDown(string name) { return name == "Jump" && GetKeyDown(KeyCode.Space); }
		/// <summary>
		/// Only "Horizontal", from the arrow keys, is known here, and other names give 0, unlike
		/// Unity, which throws for an axis that is not set up.
		/// </summary>
		public static float GetAxisRaw(string name)
		{
			if (name != "Horizontal") return 0;
			return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
		}
		public static Touch[] touches
		{
			get
			{
				if (!button && !wasButton) return new Touch[0];
				TouchPhase phase = !button ? TouchPhase.Ended : (!wasButton ? TouchPhase.Began : (mousePosition != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary));
				return new[] { new Touch { position = mousePosition, deltaPosition = mousePosition - lastPosition, phase = phase } };
			}
		}
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	// What one frame's OnGUI drew, for the host to print.
	public struct GUIDraw
	{
		public Rect rect;
		public Texture texture;
		public Color color;
		public int depth;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static List<GUIDraw> Drawn = new List<GUIDraw>();
		static List<GUIDraw> drawing = new List<GUIDraw>();
		internal static void BeginFrame()
		{
			Drawn = drawing = new List<GUIDraw>();
			color = Color.white;
			matrix = Matrix4x4.identity;
		}
		/// <summary>
		/// GUI.matrix is not applied to the rect here, unlike Unity, where it transforms GUI
		/// drawing.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image)
		{
			if (image != null) drawing.Add(new GUIDraw { rect = position, texture = image, color = color, depth = depth });
		}
	}

	// PlayerPrefs kept as key=value lines in a file in the data folder.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (System.IO.File.Exists(File))
						foreach (string line in System.IO.File.ReadAllLines(File))
						{
							int eq = line.IndexOf('=');
							if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
				}
				return values;
			}
		}
		public static void Reload() { values = null; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { string v; return Values.TryGetValue(key, out v) && int.TryParse(v, out int i) ? i : def; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		/// <summary>
		/// Each set writes the file at once, whereas Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		// The data folder: $CHICKEN_DATA_DIR, else ~/.chicken-run.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("CHICKEN_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".chicken-run");
				return dir;
			}
		}
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLevel(index); }
		public static void Quit() { Engine.Log("Application.Quit"); Engine.QuitRequested = true; }
	}

	// No art here: each path loads a blank placeholder named after it, the same one each time.
	public static class Resources
	{
		static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		/// <summary>
		/// A path with no asset still gives an object here, unlike Unity, which returns null.
		/// </summary>
		public static Object Load(string path)
		{
			Object o;
			if (Assets.TryGetValue(path, out o)) return o;
			if (path.StartsWith("Music Sfx/")) o = new AudioClip { name = path };
			else if (path.EndsWith(" mtl")) o = new Material((Shader)null) { name = path };
			else o = new Texture2D(64, 64) { name = path };
			return Assets[path] = o;
		}
		/// <summary>
		/// The type is ignored here, unlike Unity, which returns only an asset of that type.
		/// </summary>
		public static Object Load(string path, Type type) { return Load(path); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.Errors.Add("" + message); Log(message); }
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
