// World select (StageMenu turning the circular selector) and level select (LevelMenu with the
// LevelSelector's panels), each with the "DifficultTip" that sells what is locked and the
// "DialogPrefab" that leads to the Shop when the coins are short.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// WorldSelect builds every object that StageMenu and its helpers are handed by field: the
	/// managers, the screen effect, the star counter, the selector, and the DifficultTip and dialog
	/// kept off the screen. The fields are filled only after all of these objects exist.
	/// </summary>
	static void WorldSelect()
	{
		MainCamera();
		Planes();
		Obj("/Animation Planes/Back", 0, -6.5f, 0);	// StageMenu sets x
		Plane("/Animation Planes/Back/Label", 0, 0, 0, "Back");
		Obj("/Animation Planes/Title", 0, -6.5f, 0);
		Plane("/Animation Planes/Title/Label", 0, 0, 0, "Title 1");
		Plane("/Animation Planes/Sky", 0, 0, -5, "Sky 1");
		GameObject manager = Managers();
		ScreenEffect effect = Effect("/Screen Effect");
		// The Stage Menu object is made here, ahead of the selector, because
		// SelectorCtrl.StageMenuGameObject is set to it a few lines down; its own scripts are
		// added near the end.
		GameObject menuGo = Obj("/Stage Menu");

		// the wheel: its clips' events turn it to the farthest open world
		AnimPlane selector = Plane("/Animation Planes/Selector", 0, 2, 0, "Selector");
		Pic("/Animation Planes/Selector/Lock1", 4, 0, 0.1f, "Lock1");
		Pic("/Animation Planes/Selector/Lock2", -4, 0, 0.1f, "Lock2");
		SelectorCtrl selectorCtrl = selector.gameObject.AddComponent<SelectorCtrl>();
		selectorCtrl.lockTexture = new Texture[] { Tex("Lock 30"), Tex("Lock 54") };
		selectorCtrl.StageMenuGameObject = menuGo;
		Animation anim = selector.gameObject.AddComponent<Animation>();
		foreach (string name in new[] { "SelectorAnimation1", "SelectorAnimation2", "SelectorAnimation1to3", "SelectorAnimation3to1" })
		{
			// Each clip is one unit long and has a single event at time 1, so the event fires on
			// the frame when the clip's elapsed time first reaches 1. All four names share that
			// one event function.
			AnimationClip clip = new AnimationClip { length = 1 };
			clip.events.Add(new AnimationEvent { time = 1, functionName = "SelectorChangeBg" });
			anim.AddClip(clip, name);
		}

		GameObject starGo = Obj("/Animation Planes/Star", 10, -6.5f, 0);
		// The three star digits are 0.8 apart around the Star object: i of 1, 2 and 3 gives x
		// -0.8, 0 and 0.8.
		for (int i = 1; i <= 3; i++) Pic("/Animation Planes/Star/" + i, (i - 2) * 0.8f, 0, 0, "Digit 0");
		// SetStar shows num / 10 on "1" and num % 10 on "2": images 10-16 lead the counts of 100 to 169
		StarCtrl star = starGo.AddComponent<StarCtrl>();
		star.numTexture = Texs("Digit", 17);

		GameObject dialog = SelectDialog(effect);
		// Like the dialog at y 60, the tip waits at y 40, off the screen, until it is moved. Its
		// three digits are 0.5 apart: x -0.5, 0 and 0.5.
		GameObject tip = Obj("/DifficultTip", 0, 40, 0);
		for (int i = 1; i <= 3; i++) Pic("/DifficultTip/" + i, (i - 2) * 0.5f, 0.4f, 0, "Tip Digit 0");
		Pic("/DifficultTip/UnderSea", 0, 1.6f, 0, "UnderSea");
		// IceAge starts hidden and ButtonLevel3 starts inactive, so the tip first shows UnderSea
		// and ButtonLevel2. Both buttons share the place (-1.2, -1.4), the tip object and the name
		// "Buynextscene".
		Pic("/DifficultTip/IceAge", 0, 1.6f, 0, "IceAge").renderer.enabled = false;
		Button("/DifficultTip/ButtonLevel2", -1.2f, -1.4f, 0, tip, "Buynextscene");
		Button("/DifficultTip/ButtonLevel3", -1.2f, -1.4f, 0, tip, "Buynextscene").SetActive(false);
		Button("/DifficultTip/ButtonBack", 1.2f, -1.4f, 0, tip, "Back");
		// The tip gets its DifficultTipLevelCtrl with the level manager, the dialog and the ten
		// tip digit images.
		SelectTipCtrl(tip, manager, dialog);

		// The gesture detector, circular layout, Timer and music are all on the object before
		// StageMenu is added.
		menuGo.AddComponent<TouchGestureDetector>();
		menuGo.AddComponent<CircularMenuLayout>();
		menuGo.AddComponent<Timer>();
		Music(menuGo, "menu bg");
		StageMenu menu = menuGo.AddComponent<StageMenu>();
		menu.gameLevelManager = manager.GetComponent<GameLevelManager>();
		menu.gameSettingManager = manager.GetComponent<GameSettingManager>();
		menu.screenEffect = effect;
		menu.starCtrl = star;
		// four places on the wheel: the three worlds and one to come
		menu.stageRes = new StageResBundle[4];
		// Index i takes "Title i+1" and "Sky i+1", so the fourth place uses "Title 4" and "Sky 4".
		// The scene's own Title label and Sky plane start on "Title 1" and "Sky 1".
		for (int i = 0; i < 4; i++)
			menu.stageRes[i] = new StageResBundle { texTitle = Tex("Title " + (i + 1)), texSky = Tex("Sky " + (i + 1)) };
	}

	/// <summary>
	/// Level Menu and Level Selector point at each other through menu.levelSelector and
	/// sel.levelMenu. The selector shares the menu's level manager, and the dialog and the tip also
	/// receive the selector.
	/// </summary>
	static void LevelSelect()
	{
		MainCamera();
		Planes();
		Obj("/Animation Planes/Back", 0, -6.5f, 0);	// LevelMenu sets x
		Plane("/Animation Planes/Back/Label", 0, 0, 0, "Back");
		// The texture name is read once, when the scene is built: a KBigLevel of 0 gives
		// "Difficulty 1".
		Plane("/Animation Planes/Difficulty", 0, -6.5f, 0, "Difficulty " + (GameConstants.KBigLevel + 1));
		GameObject manager = Managers();
		ScreenEffect effect = Effect("/Screen Effect");

		GameObject menuGo = Obj("/Level Menu");
		menuGo.AddComponent<Timer>();
		Music(menuGo, "menu bg");
		LevelMenu menu = menuGo.AddComponent<LevelMenu>();
		menu.gameLevelManager = manager.GetComponent<GameLevelManager>();
		menu.gameSettingManager = manager.GetComponent<GameSettingManager>();
		menu.screenEffect = effect;

		GameObject selGo = Obj("/Level Selector");
		selGo.AddComponent<TouchGestureDetector>();
		selGo.AddComponent<ScrollMenuLayout>();
		LevelSelector sel = selGo.AddComponent<LevelSelector>();
		sel.levelMenu = menu;
		sel.gameLevelManager = menu.gameLevelManager;
		sel.texLevelBg = Tex("Level Bg", 320, 300);
		sel.texLevelLock = Tex("Level Lock", 200, 200);
		sel.texLevelLabel = Tex("Level Label", 80, 30);
		sel.texLevelSurvival = Tex("Level Survival", 200, 200);
		// texDigit[n] holds "Digit n", so the index is the digit drawn.
		sel.texDigit = new Texture2D[10];
		for (int i = 0; i < 10; i++) sel.texDigit[i] = Tex("Digit " + i, 28, 36);
		// Index 0 is the star that is off and index 1 the star that is on.
		sel.texStar = new[] { Tex("Star Off", 40, 40), Tex("Star On", 40, 40) };
		menu.levelSelector = sel;

		GameObject dialog = SelectDialog(effect);
		// Only the level select dialog gets this link to the selector; the world select dialog
		// never does.
		dialog.GetComponent<DialogCtrl>().levelSelector = sel;
		// as it stands for world 1; SetLittleLevelNum turns it to worlds 2 and 3
		GameObject tip = Obj("/DifficultTip", 0, 40, 0);
		// For world 1 the tip shows two digits, Number31 and Number32, at x -0.3 and 0.3.
		Pic("/DifficultTip/Number31", -0.3f, 0.4f, 0, "Tip Digit 0");
		Pic("/DifficultTip/Number32", 0.3f, 0.4f, 0, "Tip Digit 0");
		Pic("/DifficultTip/FantasyWorld", 0, 1.6f, 0, "FantasyWorld");
		Pic("/DifficultTip/UnderSea", 0, 1.6f, 0, "UnderSea").renderer.enabled = false;
		Pic("/DifficultTip/IceAge", 0, 1.6f, 0, "IceAge").renderer.enabled = false;
		// The level 3 buttons start inactive. That leaves Buyonelevel on the left, Buyalllevel on
		// the right and Back centred below them at y -2.1.
		Button("/DifficultTip/ButtonLittlelevel2", -1.2f, -1, 0, tip, "Buyonelevel");
		Button("/DifficultTip/ButtonLittlelevel3", -1.2f, -1, 0, tip, "Buyonelevel").SetActive(false);
		Button("/DifficultTip/ButtonBiglevel2", 1.2f, -1, 0, tip, "Buyalllevel");
		Button("/DifficultTip/ButtonBiglevel3", 1.2f, -1, 0, tip, "Buyalllevel").SetActive(false);
		Button("/DifficultTip/ButtonBack", 0, -2.1f, 0, tip, "Back");
		SelectTipCtrl(tip, manager, dialog).levelSelector = sel;
	}

	// Kept away at y 60 until a DifficultTip offer finds the coins short.
	static GameObject SelectDialog(ScreenEffect effect)
	{
		GameObject dialog = Obj("/DialogPrefab", 0, 60, 0);
		dialog.AddComponent<Timer>();
		// In both scenes the same ScreenEffect goes to the menu script and to this DialogCtrl.
		dialog.AddComponent<DialogCtrl>().screenEffect = effect;
		Text("/DialogPrefab/Word", 0, 0.6f, 0);
		Button("/DialogPrefab/Yes", -1, -1, 0, dialog, "GoToShop");
		Button("/DialogPrefab/No", 1, -1, 0, dialog, "GoBack");
		return dialog;
	}

	/// <summary>
	/// The controller is returned so that LevelSelect can set its levelSelector; WorldSelect leaves
	/// that field unset.
	/// </summary>
	static DifficultTipLevelCtrl SelectTipCtrl(GameObject tip, GameObject manager, GameObject dialog)
	{
		DifficultTipLevelCtrl ctrl = tip.AddComponent<DifficultTipLevelCtrl>();
		ctrl.gameLevelManager = manager.GetComponent<GameLevelManager>();
		ctrl.DialogGameObject = dialog;
		// These are the same "Tip Digit" images that the tip's digit pictures start on, as "Tip
		// Digit 0".
		ctrl.numTexture = Texs("Tip Digit", 10);
		return ctrl;
	}
}
