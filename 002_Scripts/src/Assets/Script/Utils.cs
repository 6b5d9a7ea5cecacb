using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class Utils {
	// kept in step with the sfx setting by GameSettingManager
	public static bool isSfxEnabled = true;

	private static Dictionary<int, int> screenEnter = new Dictionary<int, int>();
	private static Dictionary<string, AudioClip> sfxClips = new Dictionary<string, AudioClip>();
	private static Dictionary<string, AudioSource> sfxSources = new Dictionary<string, AudioSource>();
	private static GameObject sfxPlayer;

	/**********************************************
	 * Screen
	 **********************************************/
	public static int GetScreenResProfile() {
		// Long and short sides, so the profile is the same in portrait and landscape.
		int w = Mathf.Max(Screen.width, Screen.height);
		int h = Mathf.Min(Screen.width, Screen.height);
		// Either side at the small size is enough: 480x320 and 800x320 both give the smallest
		// profile.
		if (w <= 480 || h <= 320)
			return GameConstants.KScreenRes320480;
		// The aspect is at most 4:3, with a tolerance of 3 on 4h: 1024x768 gives 3072 <= 3075,
		// while 960x640 gives 2880 > 2563.
		if (w * 3 <= h * 4 + 3)		// 4:3, iPad
			return GameConstants.KScreenRes7681024;
		return GameConstants.KScreenRes640960;
	}

	// pos in GUI coordinates (origin top left), as the callers convert Input.mousePosition
	public static int HitTest(Vector2 pos, Rect[] rects) {
		for (int i = 0; i < rects.Length; i++) {
			// The first rect that contains pos wins where rects overlap; no match gives -1.
			if (rects[i].Contains(pos))
				return i;
		}
		return -1;
	}

	// GUI rect of a 3D plane w x h pixels big, centred where the camera sees it
	public static Rect Map3DPlaneTo2D(GameObject plane, float w, float h) {
		return MapPointTo2D(plane.transform.position, w, h);
	}

	// the plane sits in parent (Back/Label in Back, a menu item in Menu, a buy button in its shop element),
	// which callers move before: its world position goes through the parent's, the parent stands in without a plane
	public static Rect Map3DPlaneTo2D(GameObject plane, GameObject parent, float w, float h) {
		return MapPointTo2D((plane != null ? plane : parent).transform.position, w, h);
	}

	// a point of the animation planes' space (AnimPlane.SetPos/Move) in GUI coordinates
	public static Vector2 Map3DCoorTo2D(Vector2 coor) {
		Vector3 pos = new Vector3(coor.x, coor.y, 0);
		GameObject planes = GameObject.Find("/Animation Planes");
		if (planes != null)
			pos = planes.transform.TransformPoint(pos);
		Rect rc = MapPointTo2D(pos, 0, 0);
		return new Vector2(rc.x, rc.y);
	}

	private static Rect MapPointTo2D(Vector3 pos, float w, float h) {
		Camera cam = Camera.main;
		// With no main camera, every point maps to an empty rect at the origin.
		if (cam == null)
			return new Rect(0, 0, 0, 0);
		Vector3 p = cam.WorldToScreenPoint(pos);
		// Screen y runs up and GUI y runs down, hence Screen.height - p.y; w and h centre the rect
		// on the point.
		return new Rect(p.x - w * 0.5f, Screen.height - p.y - h * 0.5f, w, h);
	}

	// the number of times a scene was entered in this run
	public static void AccumulateScreenEnter(int scene) {
		screenEnter[scene] = GetScreenEnter(scene) + 1;
	}

	public static int GetScreenEnter(int scene) {
		int count;
		return screenEnter.TryGetValue(scene, out count) ? count : 0;
	}

	// a new run of the game counts from none again (the Player's tests restart it in one process)
	public static void ClearScreenEnter() {
		screenEnter.Clear();
	}

	/**********************************************
	 * Sound
	 **********************************************/
	// plays "Music Sfx/<name>"; volume 0 only loads the clip
	public static void PlaySfx(string name, float volume) {
		AudioClip clip;
		// A clip that failed to load is cached as null and looked up again on the next call.
		if (!sfxClips.TryGetValue(name, out clip) || clip == null) {
			clip = Resources.Load("Music Sfx/" + name) as AudioClip;
			sfxClips[name] = clip;
		}
		// The clip is loaded and cached before this check, so volume 0 or sound off still preloads
		// it.
		if (clip == null || volume <= 0 || !isSfxEnabled)
			return;

		// the player object goes with its scene
		if (sfxPlayer == null) {
			sfxPlayer = new GameObject("Sfx Player");
			sfxSources.Clear();
		}
		AudioSource source;
		// There is one source per name: playing a name again restarts it, while different names
		// overlap.
		if (!sfxSources.TryGetValue(name, out source)) {
			source = sfxPlayer.AddComponent(typeof(AudioSource)) as AudioSource;
			sfxSources[name] = source;
		}
		source.clip = clip;
		source.volume = volume;
		source.Play();
	}

	/**********************************************
	 * Math
	 **********************************************/
	// edges count: a flat platform (height 0) still meets the bounds it lies in
	public static bool IsRectIntersect(Rect a, Rect b) {
		return a.x <= b.x + b.width && b.x <= a.x + a.width &&
			a.y <= b.y + b.height && b.y <= a.y + a.height;
	}

	// not clamped: the ease curves overshoot
	public static float Lerp(float from, float to, float t) {
		return from + (to - from) * t;
	}

	/**********************************************
	 * Files
	 **********************************************/
	public static string GetAppDataPath() {
		return Application.persistentDataPath + "/";
	}

	public static string[] LoadTextLinesFromFile(string path) {
		if (!File.Exists(path))
			return null;
		return File.ReadAllLines(path);
	}

	public static void SaveTextLinesToFile(string path, string[] lines) {
		string dir = Path.GetDirectoryName(path);
		// A bare file name has no directory to create.
		if (!string.IsNullOrEmpty(dir))
			Directory.CreateDirectory(dir);
		File.WriteAllLines(path, lines);
	}

	// the online services (GameCenterManager) count as always reachable
	public static bool IsNetworkAvailable() {
		return true;
	}
}
