// The game scene (GameConstants.KScreenGame): the chicken, the ground before the generated platforms,
// the generator with its tile, pickup and danger-pattern prefabs, the screen items (match info, screen
// control, screen effect, pause popup), the dress-room, complete-popup and Home End prefabs, and the
// 3D dialogs (DifficultTip, GiveStar, DialogPrefab, the save-me panel) parked out of view until used.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the whole match scene in dependency order: the camera and background, the managers,
	/// the screen items, the ground, the save-me panel and the chicken, then Game Logic and the
	/// generators. Only once every object exists does it fill in their cross-references, and it
	/// ends with the parked dialogs. Every path made through Obj is recorded in made, so a second
	/// call with the same path reuses that object.
	/// </summary>
	static void Game()
	{
		// The camera stays where the dialogs are put (DressRoom: (10, 2, -4), DifficultTip: (10, 3.5, -9)):
		// no script moves it.
		Camera cam = MainCamera();
		// At x 10 and y 3.5 the camera sits on the same axis as Screen Item, Save Me, the dress
		// room and the complete popup, so those appear centred whatever depth they are placed at.
		cam.transform.localPosition = new Vector3(10, 3.5f, -10);
		// As a child of the camera at local z 30, the background moves with the camera and stays
		// behind the scene; the mountain at local z -1 is drawn in front of the sky.
		BackgroundManager background = Obj("/Main Camera/Background Manager", 0, 0, 30).AddComponent<BackgroundManager>();
		background.themeTextures = Texs("Background/theme", 3);
		background.background = Plane("/Main Camera/Background Manager/Sky", 0, 0, 0, "sky").renderer;
		background.mountain = Plane("/Main Camera/Background Manager/Mountain", 0, -2, -1, "mountain").transform;

		// Managers adds both manager components to "/Game Manager"; reading them back here means
		// every script below is wired to those same two instances.
		GameObject managers = Managers();
		GameLevelManager levels = managers.GetComponent<GameLevelManager>();
		GameSettingManager settings = managers.GetComponent<GameSettingManager>();

		// Screen items first: GameLogic.Awake hides the match info and the pause popup, which have woken by then.
		Obj("/Screen Item", 10, 3.5f, 0);
		GameObject matchInfoGo = Obj("/Screen Item/Match Info");
		matchInfoGo.AddComponent<Timer>();
		MatchInfo matchInfo = matchInfoGo.AddComponent<MatchInfo>();
		matchInfo.progressBar = Tex("progress bar", 400, 40);
		matchInfo.progressIcon = Tex("progress icon", 40, 40);
		matchInfo.progressDeath = Tex("progress death", 40, 40);
		matchInfo.lifeIcon = Texs("life icon", 4);
		matchInfo.digit = Texs("digit", 11);
		matchInfo.warning = Tex("warning", 300, 100);
		matchInfo.texItem = Texs("item popup", 11);
		matchInfo.texItemProgBg = Tex("item progress bg", 300, 30);
		matchInfo.texItemProgBar = Tex("item progress bar", 300, 30);
		matchInfo.texItemProgShadow = Tex("item progress shadow", 300, 30);
		matchInfo.starTexture = Tex("star", 48, 48);

		// This object also becomes the target of the save-me buttons, which is why it must exist
		// before SaveMe is called below.
		ScreenControl control = Obj("/Screen Item/Screen Control").AddComponent<ScreenControl>();
		control.texDim = Tex("dim", 32, 32);
		control.texIKnow = Tex("i know", 120, 80);
		control.texIconMenu = Tex("icon menu");
		control.texIconPause = Tex("icon pause");
		control.texIconNext = Tex("icon next");
		control.texIconRun = Tex("icon run");
		control.texIconOpen = Tex("package open");
		control.texIconClose = Tex("package close");
		control.texIconItem = Texs("package item", 6);

		// The effect is kept so that it can be handed to the dialog further down.
		ScreenEffect effect = Effect("/Screen Item/Screen Effect");

		PopupPause pause = Obj("/Screen Item/Popup Pause").AddComponent<PopupPause>();
		pause.texDim = Tex("dim", 32, 32);
		pause.bg = Tex("pause bg", 500, 300);
		pause.btnResume = Tex("resume", 120, 120);
		pause.btnRestart = Tex("restart", 120, 120);
		pause.btnMainMenu = Tex("level menu", 120, 120);

		// The ground under the home, renew and match start points, up to platformStartPoint (79, 16).
		GameObject ground = Pic("/Ground", 79, 16, 0, "ground");
		// Worked example: a 100-wide box centred at local x -50 runs from world x -21 to 79, and
		// with a height of 4 centred at -2 its top lies at y 16 and its bottom at y 12.
		BoxCollider groundBox = ground.AddComponent<BoxCollider>();
		groundBox.size = new Vector3(100, 4, 6);
		groundBox.center = new Vector3(-50, -2, 0);

		SaveMeCtrl saveMe = SaveMe(control.gameObject);
		GameObject chicken = Chicken();
		PlatformerController platformer = chicken.GetComponent<PlatformerController>();

		// One object carries the Timer, a looping AudioSource, the AudioController, the add-on
		// manager and GameLogic.
		GameObject logicGo = Obj("/Game Logic");
		logicGo.AddComponent<Timer>();
		logicGo.AddComponent<AudioSource>().loop = true;
		logicGo.AddComponent<AudioController>();
		GameAddonManager addons = logicGo.AddComponent<GameAddonManager>();
		addons.gameLevelManager = levels;
		GameLogic logic = logicGo.AddComponent<GameLogic>();
		// The home stands on the ground of the match start: GameLogic counts a chicken lower than the
		// lowest platform less 5 as fallen from the first frame of the run.
		logic.characterHomePoint = new Vector2(4, 17);

		PlatformGenerator generator = Obj("/Platform Generator").AddComponent<PlatformGenerator>();
		LevelAttributes attributes = Obj("/Level Attributes").AddComponent<LevelAttributes>();
		PlatformItemGenerator items = Obj("/Platform Item Generator").AddComponent<PlatformItemGenerator>();
		// Only the path exists: the container is made empty, with no components.
		Obj("/Game Item Container");

		logic.gameLevelManager = levels;
		logic.gameSettingManager = settings;
		logic.levelAttributes = attributes;
		logic.character = chicken;
		logic.platformGenerator = generator;
		logic.platformItemGenerator = items;
		logic.screenConrol = control;
		logic.dressRoomPrefab = DressRoomPrefab();
		// The array holds a single entry, the Home End prefab.
		logic.gameItemPrefabs = new[] { HomeEndPrefab() };
		logic.fxMatchEndChickenHenPrefab = Prefab(new GameObject("Chicken Hen"));
		logic.popupCompletePrefab = CompletePrefab(levels);

		matchInfo.gameLogic = logic;
		matchInfo.screenControl = control;
		control.gameLogic = logic;
		control.gameSettingManager = settings;
		control.gameLevelManager = levels;
		control.character = chicken;
		control.saveMeCtrl = saveMe;
		pause.gameLogic = logic;
		attributes.platformGenerator = generator;

		platformer.gameLogic = logic;
		platformer.gameSettingManager = settings;
		platformer.platformGenerator = generator;
		platformer.matchInfo = matchInfo;
		platformer.screenControl = control;
		platformer.gameLevelManager = levels;
		platformer.saveMeCtrl = saveMe;
		platformer.fxJumpPrefab = Prefab(new GameObject("Fx Jump"));
		platformer.fxPowerJumpPrefab = Prefab(new GameObject("Fx Power Jump"));

		generator.gameLogic = logic;
		generator.gameLevelManager = levels;
		generator.levelAttributes = attributes;
		generator.platformItemGenerator = items;
		generator.characterPosition = chicken.transform;
		// All three tiles span 6 units of x; dy is how far the far end lies below or above the
		// origin (0, -2 or 2).
		GameObject flat = Tile("Flat", 0), down = Tile("Slope Down", -2), up = Tile("Slope Up", 2);
		// Both index 0 and index 1 receive the flat tile.
		generator.platformTypePrefabs = new[] { flat, flat, down, up };	// indexed by PlatformType
		generator.platformContainerPrefabs = Prefab(new GameObject("Platform"));
		// A single sparkle prefab is shared by all three pickups.
		GameObject sparkle = Sparkle();
		generator.CoinPrefab = Pickup("Coin", 1, sparkle);
		generator.DiamondPrefab = Pickup("Diamond", 2, sparkle);
		generator.BoxPrefab = Pickup("Box", 3, sparkle);
		generator.boxTextureLevel3 = Tex("box level 3");
		// Danger patterns: a tile's offset from the one before (the first one's is replaced by (6, 0)); the
		// gaps, 3 to 4 units, need a jump. Hard pattern 1 has its second tile raised beside the first
		// (PlatformGenerator.ConnectPlatforms bridges tile 0 to tile 2 there).
		generator.dangerPlatformPatternEasy1 = Pattern(PlatformType.Flat, 9, 0, PlatformType.Flat, 6, 0);
		// Taking offsets from one tile's origin to the next, the SlopeUp at (9, 2) begins 3 units
		// past the previous tile at its height and climbs 2, and the SlopeDown at (6, -2) then
		// starts exactly at the SlopeUp's origin, with no gap.
		generator.dangerPlatformPatternEasy2 = Pattern(PlatformType.SlopeUp, 9, 2, PlatformType.SlopeDown, 6, -2);
		generator.dangerPlatformPatternNormal1 = Pattern(PlatformType.Flat, 10, 0, PlatformType.SlopeUp, 6, 2, PlatformType.SlopeDown, 9, -2);
		generator.dangerPlatformPatternHard1 = Pattern(PlatformType.Flat, 10, 0, PlatformType.Flat, 0, 3, PlatformType.Flat, 10, -3);
		generator.dangerPlatformPatternHard2 = Pattern(PlatformType.SlopeDown, 10, -2, PlatformType.Flat, 10, 0, PlatformType.SlopeUp, 6, 2);

		// Dialogs, parked out of view: the scripts move them in front of the camera.
		DialogCtrl dialog = Obj("/DialogPrefab", 0, 60, 0).AddComponent<DialogCtrl>();
		dialog.gameObject.AddComponent<Timer>();
		dialog.gameLogic = logic;
		dialog.screenControl = control;
		dialog.screenEffect = effect;
		// The text mesh sits above the dialog's two buttons, which stand at y -1 and x ±1.5.
		Text("/DialogPrefab/Word", 0, 1, 0);
		// Button takes its texture name from the last path segment, here "GoToShop".
		Button("/DialogPrefab/GoToShop", -1.5f, -1, 0, dialog.gameObject, "GoToShop");
		Button("/DialogPrefab/GoBack", 1.5f, -1, 0, dialog.gameObject, "GoBack");

		GiveStarCtrl giveStar = Obj("/GiveStar", 0, 200, 0).AddComponent<GiveStarCtrl>();
		giveStar.gameLogic = logic;
		Plane("/GiveStar/Bg", 0, 0, 0.1f, "give star bg");
		Button("/GiveStar/ButtonYes", -2, -1, 0, giveStar.gameObject, "ButtonYes");
		Button("/GiveStar/ButtonLater", 0, -1, 0, giveStar.gameObject, "ButtonLater");
		Button("/GiveStar/ButtonNo", 2, -1, 0, giveStar.gameObject, "ButtonNo");

		DifficultTipLevelCtrl tip = Obj("/DifficultTip", 0, 40, 0).AddComponent<DifficultTipLevelCtrl>();
		tip.gameLevelManager = levels;
		tip.gameLogic = logic;
		tip.screenControl = control;
		tip.DialogGameObject = dialog.gameObject;
		tip.numTexture = Texs("tip digit", 10);
		foreach (string n in new[] { "Number11", "Number12", "Number21", "Number22" })
			Plane("/DifficultTip/" + n, 0, 0.5f, 0, "tip digit");
		Plane("/DifficultTip/FantasyWorld", 0, 1.5f, 0, "tip fantasy world");
		// Of the three world labels, only FantasyWorld starts visible.
		Plane("/DifficultTip/UnderSea", 0, 1.5f, 0, "tip under sea").renderer.enabled = false;
		Plane("/DifficultTip/IceAge", 0, 1.5f, 0, "tip ice age").renderer.enabled = false;
		Button("/DifficultTip/ButtonLittlelevel2", -2, -1, 0, tip.gameObject, "Buyonelevelgame");
		// The level-3 buttons share the positions of the level-2 buttons and start inactive.
		Button("/DifficultTip/ButtonLittlelevel3", -2, -1, 0, tip.gameObject, "Buyonelevelgame").SetActive(false);
		Button("/DifficultTip/ButtonBiglevel2", 0, -1, 0, tip.gameObject, "Buyalllevelgame");
		Button("/DifficultTip/ButtonBiglevel3", 0, -1, 0, tip.gameObject, "Buyalllevelgame").SetActive(false);
		Button("/DifficultTip/ButtonReplay", 2, -1, 0, tip.gameObject, "Replay");
	}

	/// <summary>
	/// Unlike Obj, this does not record the object in made, so prefab parts with the same name
	/// never collide and are not reused.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x, float y, float z)
	{
		// The parent is set before the local position, so the position is read in the parent's
		// space.
		GameObject go = new GameObject(name);
		go.transform.SetParentKeepLocal(parent.transform);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static AnimationClip Clip(float length, WrapMode mode)
	{
		return new AnimationClip { length = length, wrapMode = mode };
	}

	// The chicken: CharacterController (feet at its position), the controller, its Animation clips, the
	// effects that PlatformerController.Awake finds and the dress parts that ChangeDress switches.
	static GameObject Chicken()
	{
		GameObject go = Obj("/Chicken");
		go.tag = "Player";
		go.AddComponent<Timer>();
		CharacterController body = go.AddComponent<CharacterController>();
		// With a centre of 0.5 and a height of 1, the capsule runs from local y 0 to 1, which puts
		// the feet at the object's origin.
		body.center = new Vector3(0, 0.5f, 0);
		body.height = 1;
		body.radius = 0.4f;
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "walk", "run", "jump" })
			anim.AddClip(Clip(0.6f, WrapMode.Loop), clip);
		// ClampForever holds the last pose of fall; the four clips above and win loop.
		anim.AddClip(Clip(1, WrapMode.ClampForever), "fall");
		anim.AddClip(Clip(1, WrapMode.Loop), "win");
		go.AddComponent<CameraTargetAttributes>();
		go.AddComponent<PlatformerPlayerAnimation>();
		// PlatformerController is added after the Animation, the CharacterController and the other
		// chicken components.
		go.AddComponent<PlatformerController>();

		GameObject fx = Obj("/Chicken/Effect");
		fx.AddComponent<CharacterEffectCtrl>().bubbleTexture = Tex("bubble");
		Shown(Obj("/Chicken/Effect/Trail"), "trail");
		foreach (string name in new[] { "In Air", "Platform Dust", "Speed Line", "Power Up", "Power Up Start", "Power Up Start/Sub", "Booster" })
		{
			GameObject p = Obj("/Chicken/Effect/" + name);
			p.AddComponent<ParticleEmitter>();
			p.AddComponent<ParticleRenderer>().material.mainTexture = Tex("particle " + name);
		}
		// A path such as "Time/Time" makes Obj create the parent "Time" and then a child of the
		// same name.
		foreach (string name in new[] { "Time/Time", "Blink/Blink", "Magent/Magent", "Wing/Line01", "Wing/Line02" })
			Shown(Obj("/Chicken/Effect/" + name), "effect " + name);
		GameObject wing = Obj("/Chicken/Effect/Wing");
		wing.AddComponent<Animation>().AddClip(Clip(0.4f, WrapMode.Loop), "flap");
		wing.AddComponent<WingCtrl>();
		wing.AddComponent<UpGlide>();
		// Only the parents are deactivated, after their children and the wing's scripts have been
		// added.
		foreach (string name in new[] { "Time", "Blink", "Magent", "Wing" })
			Obj("/Chicken/Effect/" + name).SetActive(false);

		Shown(Obj("/Chicken/chicken_body"), "chicken body");
		Shown(Obj("/Chicken/chicken_comb"), "chicken comb");
		Shown(Obj("/Chicken/chicken_booster"), "chicken booster").SetActive(false);
		// The loop starts at 1, so KDressKeys[0] gets no hat object; each hat that is made starts
		// inactive.
		for (int i = 1; i < GameConstants.KDressCount; i++)
			Shown(Obj("/Chicken/chicken_" + GameConstants.KDressKeys[i]), "hat " + GameConstants.KDressKeys[i]).SetActive(false);
		return go;
	}

	// "Save me": the time-sand offer (SaveMeCtrl.SetType shows Bg and a button).
	static SaveMeCtrl SaveMe(GameObject screenControl)
	{
		// At z -5 the panel stands between the camera at -10 and the scene.
		GameObject go = Obj("/Save Me", 10, 3.5f, -5);
		go.AddComponent<Animation>().AddClip(Clip(0.5f, WrapMode.Once), "show");
		Plane("/Save Me/Bg", 0, 0, 0.1f, "save me bg");
		Button("/Save Me/Button1", 0, -1, 0, screenControl, "UseTimeTool");
		// Button2 and Button3 share the same spot and send the same function.
		Button("/Save Me/Button2", 0, -1, 0, screenControl, "UseTimeToolWithCoin");
		Button("/Save Me/Button3", 0, -1, 0, screenControl, "UseTimeToolWithCoin");
		// SaveMeCtrl is added only after Bg and the three buttons exist under it.
		return go.AddComponent<SaveMeCtrl>();
	}

	// A platform tile: its box's top runs from (-6, -dy) to its origin, where the next tile starts.
	static GameObject Tile(string name, float dy)
	{
		GameObject go = Prefab(Shown(new GameObject(name), "platform " + name));
		// Worked example: for dy 2 the length is √40 ≈ 6.32, the box's slope length between its
		// two ends.
		float length = Mathf.Sqrt(36 + dy * dy);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(length, 2, 6);
		// Centred at -length/2 with a height of 2 centred at -1, the box spans local x -length to
		// 0 with its top at local y 0.
		box.center = new Vector3(-length / 2, -1, 0);
		// For dy 2 this rotation is about 18.4°, which turns the box's top so that its far end
		// lands at (-6, -2) from the origin.
		go.transform.localRotation = Quaternion.Euler(0, 0, (float)System.Math.Atan2(dy, 6) * Mathf.Rad2Deg);
		return go;
	}

	// A coin (1), diamond (2) or box (3): an "Item" trigger with PickupCtrl under the object the generator places.
	static GameObject Pickup(string name, int type, GameObject sparkle)
	{
		GameObject go = Prefab(new GameObject(name));
		// The child is textured with the lowercased name, for example "coin".
		GameObject item = Shown(Child(go, "Item", 0, 0, 0), name.ToLower());
		item.AddComponent<BoxCollider>().isTrigger = true;
		PickupCtrl pickup = item.AddComponent<PickupCtrl>();
		pickup.ItemType = type;
		pickup.PSPrefab = sparkle;
		return go;
	}

	// The sparkle left by a pickup: its clip's event KillMe removes it.
	static GameObject Sparkle()
	{
		// The pickup sound is loaded from "Music Sfx/pickup" into the sparkle's AudioSource.
		GameObject go = Prefab(new GameObject("Coin PS"));
		go.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Music Sfx/pickup");
		Animation anim = go.AddComponent<Animation>();
		AnimationClip clip = Clip(0.5f, WrapMode.Once);
		// The event fires at 0.5 s, which equals the clip's length, so the sparkle is removed as
		// its clip ends.
		clip.events.Add(new AnimationEvent { time = 0.5f, functionName = "KillMe" });
		anim.AddClip(clip, "sparkle");
		anim.playAutomatically = true;
		go.AddComponent<CoinPSCtrl>();
		return go;
	}

	static DangerPlatformPattern[] Pattern(params object[] v)
	{
		// Arguments come in threes: type, x offset, y offset, so six arguments give two entries
		// and any leftover arguments are dropped.
		DangerPlatformPattern[] p = new DangerPlatformPattern[v.Length / 3];
		for (int i = 0; i < p.Length; i++)
			p[i] = new DangerPlatformPattern { type = (PlatformType)v[i * 3], offset = new Vector2((int)v[i * 3 + 1], (int)v[i * 3 + 2]) };
		return p;
	}

	static GameObject HomeEndPrefab()
	{
		GameObject go = Prefab(Shown(new GameObject("Home End"), "home end"));
		go.AddComponent<HomeEnd>();
		return go;
	}

	// The dress room (and, with isEquipmentFlag, the item room): a row of items under "UI", its own camera.
	static GameObject DressRoomPrefab()
	{
		GameObject go = Prefab(new GameObject("Dress Room"));
		// At z -2 the dress room stands in front of the game, and its own camera at local z -10
		// sits at world z -12.
		go.transform.localPosition = new Vector3(10, 3.5f, -2);
		Child(go, "Camera", 0, 0, -10).AddComponent<Camera>();
		GameObject ui = Child(go, "UI", 0, 0, 0);
		Shown(Child(ui, "Bar", 0, 1, 0), "dress bar");

		GameObject item = Prefab(new GameObject("Dress Item"));
		GameObject icon = Shown(Child(item, "Icon", 0, 0, 0), "icon");
		icon.AddComponent<AnimPlane>();
		GameObject num = Child(icon, "Num", 0.5f, -0.5f, -0.1f);
		// The count badge's background and text start hidden.
		Shown(Child(num, "NumBg", 0, 0, 0), "num bg").renderer.enabled = false;
		GameObject text = Child(num, "Num", 0, 0, -0.1f);
		text.AddComponent<MeshRenderer>().enabled = false;
		text.AddComponent<TextMesh>();
		Shown(Child(item, "Label", 0, -1, 0), "label");

		DressRoom room = go.AddComponent<DressRoom>();
		room.itemPrefab = item;
		room.texItemNotAvailable = Tex("item not available");
		room.changeEffectPrefab = Prefab(new GameObject("Change Effect"));
		room.equipmentBar = Tex("equipment bar");
		return go;
	}

	static void UIPlane(GameObject ui, string name, float x, float y)
	{
		// The texture is the lowercased name, for example "button 1".
		Shown(Child(ui, name, x, y, 0), name.ToLower()).AddComponent<AnimPlane>();
	}

	// The complete popup: three buttons, score digits, stars, level number, bonus and high score planes.
	static GameObject CompletePrefab(GameLevelManager levels)
	{
		GameObject go = Prefab(new GameObject("Popup Complete"));
		go.transform.localPosition = new Vector3(10, 3.5f, -4);
		go.AddComponent<Timer>();
		GameObject ui = Child(go, "UI", 0, 0, 0);
		ui.transform.localRotation = Quaternion.Euler(180, 0, 0);	// y down, as the AnimPlane callers count
		// Worked example: the three buttons land at x -3, 0 and 3, at y 1.8.
		for (int i = 1; i <= 3; i++) UIPlane(ui, "Button " + i, -6 + 3 * i, 1.8f);
		// The five score digits fall at x -1.6, -0.8, 0, 0.8 and 1.6.
		for (int i = 1; i <= 5; i++) UIPlane(ui, "Score Num " + i, -2.4f + 0.8f * i, 0);
		// The three stars fall at x -1.2, 0 and 1.2.
		for (int i = 1; i <= 3; i++) UIPlane(ui, "Star " + i, -2.4f + 1.2f * i, -1);
		UIPlane(ui, "Level Num 1", -0.3f, -2);
		UIPlane(ui, "Level Num 2", 0.3f, -2);
		UIPlane(ui, "High Score", 2.5f, 0);
		UIPlane(ui, "Bonus", -5.7f, -1.29f);
		PopupComplete popup = go.AddComponent<PopupComplete>();
		popup.gameLevelManager = levels;
		popup.texDigit = Texs("score digit", 10);
		popup.texStar = new Texture2D[] { Tex("star off"), Tex("star on") };
		popup.texControls = new Texture2D[] { Tex("level menu"), Tex("restart"), Tex("next level") };
		popup.texLifeBonus = Tex("life bonus");
		popup.texTimeBonus = Tex("time bonus");
		popup.texCoinBonus = Tex("coin bonus");
		// The material is built with a null shader and carries only a name.
		popup.mtlCommonUnlit = new Material((Shader)null) { name = "common unlit" };
		return go;
	}
}
