// The splash, Home, Options and Online scenes: a menu script with its Timer and music, the level and
// setting managers, the screen effect, and the animation planes that the script finds by path.
using UnityEngine;

public static partial class Scenes
{
	// Splash: advertisement_handle holds 3 s on its Timer, then loads Home.
	static void Splash()
	{
		GameObject go = Obj("/Advertisement");
		go.AddComponent<Timer>();
		go.AddComponent<advertisement_handle>().fadeOutTexture = Tex("fade out");
	}

	static void Home()
	{
		MainCamera();
		Planes();
		Plane("/Animation Planes/Title", 0, -6.28f, -5, "title");
		Plane("/Animation Planes/Chicken", 5.6f, 2, -5, "chicken");
		Plane("/Animation Planes/Chicken Shadow", 4.7f, 8.2f, -5, "chicken shadow");
		Obj("/Animation Planes/Menu", -7, 0, -5);
		Plane("/Animation Planes/Menu/Continue", 0, -3, 0, "menu continue");
		Plane("/Animation Planes/Menu/Play", 0, -0.5f, 0, "menu play");
		Plane("/Animation Planes/Menu/Option", 0, 2, 0, "menu option");
		Plane("/Animation Planes/Menu/Shop", 0, 4.5f, 0, "menu shop");
		Plane("/Animation Planes/About", 12, 6.5f, -5, "about");
		Plane("/Animation Planes/Online", 12, 3.5f, -5, "online");
		Plane("/Animation Planes/FreeCoins", 12, -6.5f, -5, "free coins");

		GameObject managers = Managers();
		StartMenu menu = MenuObject("/Start Menu", "home").AddComponent<StartMenu>();
		menu.gameLevelManager = managers.GetComponent<GameLevelManager>();
		menu.gameSettingManager = managers.GetComponent<GameSettingManager>();
		menu.screenEffect = Effect("/Screen Effect");
	}

	static void Options()
	{
		MainCamera();
		Planes();
		Obj("/Animation Planes/Back", -12.5f, -7, -5);
		Plane("/Animation Planes/Back/Label", 0, 0, 0, "back");
		Plane("/Animation Planes/Onoff Music", 3, -2, -5, "on");
		Plane("/Animation Planes/Onoff Sfx", 3, 1, -5, "on");
		Plane("/Animation Planes/Label Erase", 0, 5, -5, "erase data");

		// the managers load before OptionMenu's Awake reads the settings
		GameObject managers = Managers();
		OptionMenu menu = MenuObject("/Option Menu", "home").AddComponent<OptionMenu>();
		menu.gameLevelManager = managers.GetComponent<GameLevelManager>();
		menu.gameSettingManager = managers.GetComponent<GameSettingManager>();
		menu.screenEffect = Effect("/Screen Effect");
		menu.texOnOff = new Texture2D[] { Tex("off"), Tex("on") };
	}

	static void Online()
	{
		MainCamera();
		Planes();
		Plane("/Animation Planes/Back", -12.5f, -7, -5, "back");
		Plane("/Animation Planes/Facebook", -7.5f, 7.5f, -5, "facebook");
		Plane("/Animation Planes/Twitter", -3.5f, 7.5f, -5, "twitter");
		Plane("/Animation Planes/Leaderboard", 0, -2, -5, "leaderboard");
		Plane("/Animation Planes/Achievements", 0, 2, -5, "achievements");

		GameObject managers = Managers();
		OnlineMenu menu = MenuObject("/Online Menu", "home").AddComponent<OnlineMenu>();
		menu.gameLevelManager = managers.GetComponent<GameLevelManager>();
		menu.gameSettingManager = managers.GetComponent<GameSettingManager>();
		menu.screenEffect = Effect("/Screen Effect");
	}

	// A menu script's object: its Timer (which sends OnTimer to it) and its background music.
	static GameObject MenuObject(string path, string music)
	{
		GameObject go = Obj(path);
		go.AddComponent<Timer>();
		Music(go, music);
		return go;
	}
}
