// The Player: the engine's part of a Unity run, kept short. It builds each scene's objects through
// Scenes, plays frames of a fixed step and turns typed commands into taps, drags and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Host
{
	public const float FrameStep = 1f / 30f;

	public Host(int scene)
	{
		Screen.width = 800;
		Screen.height = 480;
		Engine.QuitRequested = false;
		Engine.SceneLoader = Scenes.Load;
		Engine.LoadLevel(scene);
		Frames(1);
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Step(FrameStep);
	}

	public void Wait(float seconds) { Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep))); }

	// One command line; false when the Player should stop.
	public bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string arg = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "wait": Wait(Num(arg.Split(' ')[0])); break;
			case "tap": Tap(arg); break;
			case "click": { float[] v = Nums(arg); Press(new Vector2(v[0], v[1]), null); break; }
			case "drag": { float[] v = Nums(arg); Drag(new Vector2(v[0], v[1]), new Vector2(v[2], v[3])); break; }
			case "key": Key(arg, 0); break;
			case "hold": { string[] k = arg.Split(' '); Key(k[0], Num(k[1])); break; }
			case "ok": AndroidPlugin.AnswerDialog(true); Frames(2); break;
			case "cancel": AndroidPlugin.AnswerDialog(false); Frames(2); break;
			case "look": Console.WriteLine(Look()); break;
			case "quit": return false;
			default: Console.WriteLine("commands: wait S, tap PATH, click X Y, drag X1 Y1 X2 Y2, key NAME, hold NAME S, ok, cancel, look, quit"); break;
		}
		return !Engine.QuitRequested;
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static float[] Nums(string s) { return s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Num).ToArray(); }

	// Where an object stands on the screen, in GUI coordinates (origin top left).
	public static Vector2 ScreenPoint(GameObject go)
	{
		AnimPlane plane = go.GetComponent<AnimPlane>();
		if (plane != null && plane.GetHitRect().width > 0) return plane.GetHitRect().center;
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		return new Vector2(p.x, Screen.height - p.y);
	}

	public void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null) { Console.WriteLine("no object " + path); return; }
		Press(ScreenPoint(go), go);
	}

	// A finger down, and a frame later up, at a GUI point; a collider tapped gets OnMouseUpAsButton.
	void Press(Vector2 p, GameObject tapped)
	{
		Vector3 mouse = new Vector3(p.x, Screen.height - p.y, 0);
		Input.SetPointer(mouse, true);
		Frames(1);
		Input.SetPointer(mouse, false);
		if (tapped == null) tapped = ColliderAt(p);
		if (tapped != null && tapped.collider != null) tapped.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		Frames(2);
	}

	void Drag(Vector2 from, Vector2 to)
	{
		const int steps = 8;
		for (int i = 0; i <= steps; i++)
		{
			Vector2 p = from + (to - from) * (i / (float)steps);
			Input.SetPointer(new Vector3(p.x, Screen.height - p.y, 0), true);
			Frames(1);
		}
		Input.SetPointer(new Vector3(to.x, Screen.height - to.y, 0), false);
		Frames(2);
	}

	void Key(string name, float seconds)
	{
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		Input.SetKey(key, true);
		Wait(Mathf.Max(FrameStep, seconds));
		Input.SetKey(key, false);
		Frames(2);
	}

	// The collider whose box, seen through the camera, holds the GUI point.
	static GameObject ColliderAt(Vector2 p)
	{
		Camera cam = Camera.main;
		if (cam == null) return null;
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy && o.collider is BoxCollider).Reverse())
		{
			BoxCollider box = (BoxCollider)go.collider;
			Vector3 c = cam.WorldToScreenPoint(go.transform.TransformPoint(box.center));
			Vector3 e = cam.WorldToScreenPoint(go.transform.TransformPoint(box.center + box.size * 0.5f));
			float hw = Mathf.Abs(e.x - c.x), hh = Mathf.Abs(e.y - c.y);
			if (Mathf.Abs(p.x - c.x) <= hw && Mathf.Abs(Screen.height - p.y - c.y) <= hh) return go;
		}
		return null;
	}

	// Objects parked off the screen (dialogs waiting at y 40 or 60) are not shown.
	static bool OnScreen(GameObject go)
	{
		if (Camera.main == null) return true;
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		return p.z > 0 && p.x > -Screen.width && p.x < 2 * Screen.width && p.y > -Screen.height && p.y < 2 * Screen.height;
	}

	// What a camera on the chicken would show during a match, from 6 units behind it to 24 ahead, in order
	// of x: each solid tile with the x where its top starts and ends and its height there, each pickup and
	// the Home End with its place. A gap is a break between one tile's end and the next one's start.
	static string Around(float x)
	{
		List<KeyValuePair<float, string>> seen = new List<KeyValuePair<float, string>>();
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			string name = go.name.Replace("(Clone)", "");
			BoxCollider box = go.collider as BoxCollider;
			Vector3 p = go.transform.position;
			if (box != null && box.enabled && !box.isTrigger)
			{
				Vector3 a = go.transform.TransformPoint(box.center + new Vector3(-box.size.x, box.size.y) * 0.5f);
				Vector3 b = go.transform.TransformPoint(box.center + new Vector3(box.size.x, box.size.y) * 0.5f);
				if (b.x >= x - 6 && a.x <= x + 24)
					seen.Add(new KeyValuePair<float, string>(a.x, string.Format(CultureInfo.InvariantCulture, "  tile {0} x {1:F1} to {2:F1}, height {3:F1} to {4:F1}", name, a.x, b.x, a.y, b.y)));
			}
			else if ((go.GetComponent<PickupCtrl>() != null || go.GetComponent<HomeEnd>() != null) && p.x >= x - 6 && p.x <= x + 24)
			{
				if (go.GetComponent<PickupCtrl>() != null) name = go.transform.parent.name.Replace("(Clone)", "");
				seen.Add(new KeyValuePair<float, string>(p.x, string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:F1}, {2:F1})", name, p.x, p.y)));
			}
		}
		return string.Concat(seen.OrderBy(t => t.Key).Select(t => t.Value + "\n"));
	}

	// What the screen shows: the scene, the visible objects, and what GUI drew in the last frame.
	public static string Look()
	{
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		s.AppendLine("scene " + Application.loadedLevel + " (" + Scenes.Name(Application.loadedLevel) + ")");
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			Renderer r = go.renderer;
			TextMesh text = go.GetComponent<TextMesh>();
			bool body = go.GetComponent<CharacterController>() != null;
			if (!body && (((r == null || !r.enabled) && text == null) || !OnScreen(go))) continue;
			s.Append("  " + Engine.PathOf(go));
			if (body) s.Append(" at " + go.transform.position);
			if (r != null && r.material.mainTexture != null) s.Append(" [" + r.material.mainTexture.name + "]");
			if (r != null && r.material.color.a < 1) s.Append(" alpha " + r.material.color.a.ToString("F1", CultureInfo.InvariantCulture));
			if (text != null) s.Append(" \"" + text.text + "\"");
			AnimPlane plane = go.GetComponent<AnimPlane>();
			if (plane != null && plane.GetHitRect().width > 0) s.Append(" hit " + plane.GetHitRect());
			s.AppendLine();
		}
		CharacterController chicken = Engine.FindScript<CharacterController>();
		GameLogic logic = Engine.FindScript<GameLogic>();
		if (chicken != null && logic != null && logic.GetStatus() == Status.Start) s.Append(Around(chicken.transform.position.x));
		foreach (GUIDraw d in GUI.Drawn)
			s.AppendLine("  gui [" + d.texture.name + "] " + d.rect + (d.color.a < 1 ? " alpha " + d.color.a.ToString("F1", CultureInfo.InvariantCulture) : ""));
		return s.ToString().TrimEnd();
	}
}
