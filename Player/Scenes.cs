// The scenes, built the way Unity would load them: each loader makes the objects that its
// scripts find or use, with the inspector values they read. The builders below are shared.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// Online has no scene index in GameConstants (Home's Online button is hidden): the Player gives it 9.
	public const int OnlineScene = 9;
	/// <summary>
	/// Objects of the scene being built, by path; Load empties it so no path reaches the last
	/// scene's objects.
	/// </summary>
	static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

	public static string Name(int index)
	{
		// Splash has no GameConstants index: it is always 0 here.
		if (index == 0) return "Splash";
		if (index == GameConstants.KScreenHome) return "Home";
		if (index == GameConstants.KScreenStage) return "World select";
		if (index == GameConstants.KScreenLevel) return "Level select";
		if (index == GameConstants.KScreenGame) return "Game";
		if (index == GameConstants.KScreenShop) return "Shop";
		if (index == GameConstants.KScreenOption) return "Options";
		if (index == GameConstants.KScreenAbout) return "About";
		if (index == GameConstants.KScreenFreeCoins) return "Free coins";
		if (index == OnlineScene) return "Online";
		return "?";
	}

	public static void Load(int index)
	{
		made.Clear();
		Engine.Log("== scene " + index + " (" + Name(index) + ")");
		if (index == 0) Splash();
		else if (index == GameConstants.KScreenHome) Home();
		else if (index == GameConstants.KScreenStage) WorldSelect();
		else if (index == GameConstants.KScreenLevel) LevelSelect();
		else if (index == GameConstants.KScreenGame) Game();
		else if (index == GameConstants.KScreenShop) Shop();
		else if (index == GameConstants.KScreenOption) Options();
		else if (index == GameConstants.KScreenAbout) Engine.Log("About has no script: the scene is empty");
		else if (index == GameConstants.KScreenFreeCoins) FreeCoins();
		else if (index == OnlineScene) Online();
		else Engine.Log("no scene " + index);
	}

	// The object at a path like "/A/B/C", made with its parents where missing.
	static GameObject Obj(string path)
	{
		GameObject go;
		// A path already made gives the same object, so siblings share one parent.
		if (made.TryGetValue(path, out go)) return go;
		// For "/A/B/C" the name is "C" and the parent is "/A/B"; "/A" (cut 0) or "A" (cut -1) has
		// no parent.
		int cut = path.LastIndexOf('/');
		go = new GameObject(path.Substring(cut + 1));
		if (cut > 0) go.transform.SetParentKeepLocal(Obj(path.Substring(0, cut)).transform);
		return made[path] = go;
	}

	static GameObject Obj(string path, float x, float y, float z)
	{
		GameObject go = Obj(path);
		// This is the local position, so it is relative to the parent; a second call on a made
		// path moves that object.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static Texture2D Tex(string name) { return Tex(name, 64, 64); }
	static Texture2D Tex(string name, int w, int h) { return new Texture2D(name, w, h); }
	static Texture2D[] Texs(string name, int count)
	{
		Texture2D[] t = new Texture2D[count];
		// Named "name 0" to "name count-1".
		for (int i = 0; i < count; i++) t[i] = Tex(name + " " + i);
		return t;
	}

	// An object drawn with a texture.
	static GameObject Shown(GameObject go, string texture)
	{
		go.AddComponent<MeshRenderer>().material.mainTexture = Tex(texture);
		return go;
	}

	// A textured plane that the scripts only show, hide or retexture.
	static GameObject Pic(string path, float x, float y, float z, string texture)
	{
		return Shown(Obj(path, x, y, z), texture);
	}

	// A textured 3D plane that an AnimPlane animates.
	static AnimPlane Plane(string path, float x, float y, float z, string texture)
	{
		return Pic(path, x, y, z, texture).AddComponent<AnimPlane>();
	}

	// The parent of the menus' planes, turned so that their y runs down the screen and their depth towards
	// the viewer, and far enough that Back at x -12.5 (GameConstants.KUIBackPosX) is on the screen.
	static void Planes()
	{
		// 180 degrees about x flips both y and z.
		Obj("/Animation Planes", 0, 0, 5).transform.localRotation = Quaternion.Euler(180, 0, 0);
	}

	static GameObject Managers()
	{
		GameObject go = Obj("/Game Manager");
		go.AddComponent<GameSettingManager>();
		go.AddComponent<GameLevelManager>();
		return go;
	}

	static ScreenEffect Effect(string path)
	{
		ScreenEffect effect = Obj(path).AddComponent<ScreenEffect>();
		effect.texFlashBlack = Tex("flash black", 32, 32);
		effect.texFlashWhite = Tex("flash white", 32, 32);
		effect.texInfoLoading = Tex("info loading", 256, 64);
		return effect;
	}

	static TextMesh Text(string path, float x, float y, float z)
	{
		GameObject go = Obj(path, x, y, z);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<TextMesh>();
	}

	// The camera at (0, 0, -10) looking along +z: a plane at z = 0 spans about 13.9 x 8.3 units.
	static Camera MainCamera()
	{
		GameObject go = Obj("/Main Camera", 0, 0, -10);
		// Camera.main looks this tag up, as Utils.MapPointTo2D needs.
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	// A 3D button: a collider that sends `function` to `target` when tapped.
	static GameObject Button(string path, float x, float y, float z, GameObject target, string function)
	{
		// The texture takes the last path segment: "/A/Play" shows "Play".
		GameObject go = Pic(path, x, y, z, path.Substring(path.LastIndexOf('/') + 1));
		// A 1.5 x 0.8 tap area, thin in depth.
		go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 0.8f, 0.1f);
		UIButtonMessage b = go.AddComponent<UIButtonMessage>();
		b.target = target;
		b.functionName = function;
		return go;
	}

	static GameObject Prefab(GameObject go)
	{
		return Engine.MakePrefab(go);
	}

	static AudioSource Music(GameObject go, string clip)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = (AudioClip)Resources.Load("Music Sfx/" + clip);
		return a;
	}
}
