using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using LArray = UnityScript.Lang.Array;

// The rules the jobs rest on: animation of 2D layers and 3D planes, timers, dress unlocks,
// generated platforms and the bounds that switch them on and off, and the screen mapping.
public class RuleTests
{
	// GameLogic without its scene (Awake finds the HUD): keeps its fields, says which dress is worn.
	class LogicProbe : GameLogic
	{
		public int dress;
		public override void Awake() { }
		public override void Start() { }
		public override void Update() { }
		/// <summary>
		/// The dress rules read the worn dress through this, so tests set dress directly.
		/// </summary>
		public override int GetCurDress() { return dress; }
	}

	class TimerProbe : MonoBehaviour
	{
		public List<TimerId> fired = new List<TimerId>();
		public void OnTimer(TimerId id) { fired.Add(id); }
	}

	static void Scene(Action build)
	{
		string dir = Path.Combine(Path.GetTempPath(), "chicken-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("CHICKEN_DATA_DIR", dir);
		// Reloaded after the variable is set, so the prefs come from the new, empty folder.
		PlayerPrefs.Reload();
		Engine.Errors.Clear();
		// The level load builds the test's objects instead of a real scene.
		Engine.SceneLoader = i => build();
		Engine.LoadLevel(0);
	}

	/// <summary>
	/// Frames are 1/30 s: 15 frames make half a second and 30 make one second.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(1 / 30f); }

	static GameLevelInfo Level(GameLevelManager m, GameDifficulty d, int i) { return (m.GetGameLevel()[(int)d] as LArray)[i] as GameLevelInfo; }

	static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

	[Fact]
	public void TextureLayerFollowsEaseCurvesAndWrapModes()
	{
		Scene(() => { });
		Engine.Step(1 / 30f);	// a GUI frame to draw into
		Texture tex = new Texture2D(40, 20);
		// With a 1 s animation, each Animate advances it by a quarter.
		Time.deltaTime = 0.25f;
		TextureLayer layer = new TextureLayer(1, new Rect(100, 100, 40, 20), tex);

		// Linear move: a quarter of the way each quarter; Default wrap ends back at the layer's own place
		layer.Move(new Vector2(0, 0), new Vector2(100, 0), 1, EaseMotionEffect.Linear, Vector2.zero, WrapMode.Default);
		layer.Animate();
		Near(25, layer.GetAnimRect().center.x);
		for (int i = 0; i < 3; i++) layer.Animate();
		Assert.False(layer.IsAnimating());
		// The layer's own place is its rect's centre: 100 + 40 / 2 = 120.
		Near(120, layer.GetAnimRect().center.x);
		// ClampForever stays at the end
		layer.Move(new Vector2(0, 0), new Vector2(100, 0), 1, EaseMotionEffect.Linear, Vector2.zero, WrapMode.ClampForever);
		for (int i = 0; i < 4; i++) layer.Animate();
		Near(100, layer.GetAnimRect().center.x);
		// Loop starts over and keeps going
		layer.Move(new Vector2(0, 0), new Vector2(100, 0), 1, EaseMotionEffect.Linear, Vector2.zero, WrapMode.Loop);
		for (int i = 0; i < 5; i++) layer.Animate();
		Assert.True(layer.IsAnimating());
		// Five quarters make 1.25 s, which is a quarter into the second loop: 25.
		Near(25, layer.GetAnimRect().center.x);

		// Bilinear zoom bends above the line (param 1: 0.75 at half time), about the centre
		layer = new TextureLayer(2, new Rect(100, 100, 40, 20), tex);
		layer.Zoom(1, 2, 0.5f, EaseMotionEffect.Bilinear, 1, WrapMode.ClampForever);
		layer.Animate();
		// At half time the scale is 1 + 0.75 = 1.75, so the width is 40 * 1.75 = 70. The centre
		// stays at 120.
		Near(70, layer.GetAnimRect().width);
		Near(120, layer.GetAnimRect().center.x);
		layer.Animate();
		// At the end the scale is 2: 40 * 2 = 80.
		Near(80, layer.GetAnimRect().width);

		// Bounce fade: 0.765625 at half time, 1 at the end; the alpha is what Draw uses
		layer = new TextureLayer(3, new Rect(100, 100, 40, 20), tex);
		layer.Fade(0, 1, 0.5f, EaseMotionEffect.Bounce, 0, WrapMode.ClampForever);
		layer.Animate();
		layer.Draw();
		Near(0.765625f, GUI.Drawn.Last().color.a);
		layer.Animate();
		layer.Draw();
		Near(1, GUI.Drawn.Last().color.a);

		// Click: out to 1.15 and back (BackAndForth), done after 0.2 s, also after a longer move
		layer = new TextureLayer(4, new Rect(100, 100, 40, 20), tex);
		// The 1 s move ends after 10 steps of 0.1 s. The 0.2 s click then takes two steps.
		Time.deltaTime = 0.1f;
		layer.Move(new Vector2(120, 110), new Vector2(120, 110), 1, EaseMotionEffect.Linear, Vector2.zero, WrapMode.Default);
		for (int i = 0; i < 10; i++) layer.Animate();
		layer.Click();
		layer.Animate();
		// At half of the click the width is 40 * 1.15 = 46.
		Near(46, layer.GetAnimRect().width);
		layer.Animate();
		Near(40, layer.GetAnimRect().width);
		Assert.False(layer.IsAnimating());

		// Elastic overshoots on the way and settles on its end
		float[] none = new float[0];
		Assert.True(EaseMotionEffect.Interpolate(0.1f, EaseMotionEffect.Elastic, none) > 1.1f);
		Assert.Equal(1f, EaseMotionEffect.Interpolate(1, EaseMotionEffect.Elastic, none));
		Assert.Equal(0f, EaseMotionEffect.Interpolate(1, EaseMotionEffect.BackAndForth, none), 3);
	}

	static AnimPlane PlaneScene()
	{
		AnimPlane plane = null;
		Scene(() =>
		{
			GameObject cam = new GameObject("Main Camera");
			cam.transform.localPosition = new Vector3(0, 0, -10);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			GameObject planes = new GameObject("Animation Planes");
			// Turning 180° about x makes the callers' y point down the screen.
			planes.transform.localRotation = Quaternion.Euler(180, 0, 0);
			GameObject go = new GameObject("P");
			go.transform.SetParentKeepLocal(planes.transform);
			// This is the scene's own scale. Zoom multiplies it, and a flip negates x.
			go.transform.localScale = new Vector3(2, 1, 2);
			go.AddComponent<MeshRenderer>();
			plane = go.AddComponent<AnimPlane>();
		});
		Frames(1);
		return plane;
	}

	[Fact]
	public void AnimPlaneTracksMoveZoomFadeTurnAndShakeThePlane()
	{
		AnimPlane plane = PlaneScene();
		Transform t = plane.transform;

		// a finished move leaves the plane at its end, a later SetScale does not pull it back
		plane.Move(new Vector2(-2, 1), new Vector2(2, 1), 1, EaseMotionEffect.Linear, Vector2.zero, WrapMode.Default);
		Near(-2, t.localPosition.x);
		Frames(15);
		// 15 frames are half of the 1 s move from -2 to 2, which is 0.
		Near(0, t.localPosition.x);
		Frames(16);
		Assert.False(plane.IsAnimating());
		plane.SetScale(1);
		Near(2, t.localPosition.x);
		Near(1, t.localPosition.y);
		// a looping move starts over; ClearAnimation puts the plane back where it was set
		plane.Move(new Vector2(0, 0), new Vector2(4, 0), 1, EaseMotionEffect.Linear, Vector2.zero, WrapMode.Loop);
		// 36 frames make 1.2 s, so the loop is 0.2 in: 0.2 * 4 = 0.8.
		Frames(36);
		Assert.True(plane.IsAnimating());
		Near(0.8f, t.localPosition.x);
		plane.ClearAnimation();
		Near(2, t.localPosition.x);
		// a horizontal shake starts off to the left and ends on the set place
		plane.Shake(PlaneAnimShakeType.Horizontal, 0.5f, 1);
		// The shake starts one amplitude left of the set place: 2 - 1 = 1.
		Near(1, t.localPosition.x);
		Frames(16);
		Near(2, t.localPosition.x);

		// zoom on the scene's own scale; the flip mirrors x; Click swells and comes back
		plane.Zoom(1, 3, 1, EaseMotionEffect.Linear, 0, WrapMode.Default);
		Frames(15);
		// The zoom is at 2 at half time, times the scene scale of (2, 1).
		Near(4, t.localScale.x);
		Near(2, t.localScale.y);
		Frames(16);
		plane.SetFlip(PlaneFlipType.Horizontal);
		// The zoom ends at 3 * 2 = 6, and the horizontal flip mirrors it to -6.
		Near(-6, t.localScale.x);
		plane.Click();
		Frames(3);
		// 3 frames are 0.1 s, half of the 0.2 s click, so the scale is at its 1.15 peak.
		Near(-6 * 1.15f, t.localScale.x);
		Frames(4);
		Near(-6, t.localScale.x);

		// fade acts on the material's alpha
		plane.Fade(1, 0, 1, EaseMotionEffect.Linear, 0, WrapMode.Default);
		Frames(15);
		Near(0.5f, plane.renderer.material.color.a);
		Frames(16);
		Near(0, plane.renderer.material.color.a);

		// a turn in the screen plane on top of the plane's pose; a circular shake settles on the set angle
		plane.Rotate(0, 0, 90, 1, EaseMotionEffect.Linear);
		Frames(31);
		Near(90, t.localEulerAngles.z);
		plane.SetRotate(30);
		plane.Shake(PlaneAnimShakeType.Circular, 0.5f, 20);
		// A circular shake starts one amplitude past the set angle: 30 + 20 = 50.
		Near(50, t.localEulerAngles.z);
		Frames(16);
		Near(30, t.localEulerAngles.z);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlanesMapToGuiRectsThatHitTestsFind()
	{
		AnimPlane plane = PlaneScene();
		// down the callers' y is down the screen: local (1, 1) lands right of and below the centre
		plane.SetPos(new Vector2(1, 1));
		// This is the focal length in pixels for a 60° vertical field on a 480-high screen (about
		// 415.7). The camera is 10 away, so one local unit is f / 10 pixels.
		float f = 240 / Mathf.Tan(30 * Mathf.Deg2Rad);
		Rect rc = Utils.Map3DPlaneTo2D(plane.gameObject, 100, 50);
		// The plane's centre is at 400 + f / 10, less half of the 100 width.
		Near(400 + f / 10 - 50, rc.x);
		Near(240 + f / 10 - 25, rc.y);
		// a plane without its own object maps through its parent
		Near(400 - 50, Utils.Map3DPlaneTo2D(null, GameObject.Find("/Animation Planes"), 100, 50).x);

		plane.SetHitRect(rc);
		Rect other = new Rect(0, 0, 50, 50);
		// HitTest gives the index of the rect that holds the point, or -1 when none does.
		Assert.Equal(1, Utils.HitTest(rc.center, new[] { other, plane.GetHitRect() }));
		Assert.Equal(-1, Utils.HitTest(new Vector2(700, 20), new[] { other, plane.GetHitRect() }));
		plane.SetEnabled(false);
		// A disabled plane's hit rect matches nothing.
		Assert.Equal(-1, Utils.HitTest(rc.center, new[] { other, plane.GetHitRect() }));

		// no main camera: nothing to map onto
		GameObject.Find("/Main Camera").tag = "Untagged";
		// A zero width means no rect.
		Assert.Equal(0, Utils.Map3DPlaneTo2D(plane.gameObject, 100, 50).width);

		string path = Path.Combine(Application.persistentDataPath, "sub", "lines.txt");
		// A missing file gives null. The save creates the "sub" folder.
		Assert.Null(Utils.LoadTextLinesFromFile(path));
		Utils.SaveTextLinesToFile(path, new[] { "a", "b" });
		Assert.Equal(new[] { "a", "b" }, Utils.LoadTextLinesFromFile(path));
	}

	[Fact]
	public void TimerFiresOnceAfterItsIntervalAndStandsStillWhenPaused()
	{
		Timer timer = null;
		TimerProbe probe = null;
		Scene(() =>
		{
			GameObject go = new GameObject("Timer");
			timer = go.AddComponent<Timer>();
			probe = go.AddComponent<TimerProbe>();
		});
		// 0.5 s is 15 frames, so the timer has not fired after 14 and has fired by 16.
		timer.AddTimer(TimerId.KSwitchBackground, 0.5f);
		timer.AddTimer(TimerId.KLazyLoadDelay, 0.5f);
		timer.AddTimer(TimerId.KChangeBoxValue, 1);
		timer.RemoveTimer(TimerId.KLazyLoadDelay);
		Frames(14);
		Assert.Empty(probe.fired);
		Frames(2);
		Assert.Equal(new[] { TimerId.KSwitchBackground }, probe.fired);
		timer.Pause();
		Frames(30);
		Assert.Single(probe.fired);
		timer.Resume();
		// 16 frames (0.533 s) ran before the pause, so the 1 s timer needs about 14 more. It has
		// not fired after 12.
		Frames(12);
		Assert.Single(probe.fired);
		Frames(30);
		Assert.Equal(new[] { TimerId.KSwitchBackground, TimerId.KChangeBoxValue }, probe.fired);
	}

	[Fact]
	public void DressesUnlockByLevelsDressWornAndKeys()
	{
		GameLevelManager levels = null;
		GameAddonManager addons = null;
		LogicProbe logic = null;
		Scene(() =>
		{
			GameObject go = new GameObject("Game Logic");
			levels = go.AddComponent<GameLevelManager>();
			logic = go.AddComponent<LogicProbe>();
			addons = go.AddComponent<GameAddonManager>();
			addons.gameLevelManager = levels;
		});
		// Only the first entry is open on a fresh save.
		Assert.Equal(new[] { true, false, false, false, false, false }, addons.GetDressAvailable());

		// Indian: Easy level 3 complete once
		GameLevelInfo easy3 = Level(levels, GameDifficulty.Easy, 2);
		easy3.status = GameLevelStatus.Complete;
		easy3.completeTimes = 1;
		addons.OnLevelUpdate();
		Assert.True(addons.GetDressAvailable()[GameConstants.KDressItemIndian]);
		Assert.Equal(new[] { false, true, false, false, false, false }, addons.GetLatestUnlockedDress());
		// Completing the level saves it. Field 2 is the level index and field 3 is the status.
		Assert.Contains("levelstatus=Easy|2|" + (int)GameLevelStatus.Complete + "|1|0|0|1", File.ReadAllLines(Path.Combine(Application.persistentDataPath, "save.dat")));

		// Doctor: Easy level 7 complete while it is the current level and the Indian dress is worn
		GameLevelInfo easy7 = Level(levels, GameDifficulty.Easy, 6);
		easy7.status = GameLevelStatus.Complete;
		logic.dress = GameConstants.KDressItemIndian;
		// The dress is worn, but easy7 is not the current level, so nothing unlocks.
		addons.OnLevelUpdate();
		Assert.False(addons.GetDressAvailable()[GameConstants.KDressItemDoctor]);
		levels.SetCurGameLevel(easy7);
		logic.dress = GameConstants.KDressItemNone;
		// Now it is the current level, but the wrong dress is worn.
		addons.OnLevelUpdate();
		Assert.False(addons.GetDressAvailable()[GameConstants.KDressItemDoctor]);
		logic.dress = GameConstants.KDressItemIndian;
		addons.OnLevelUpdate();
		Assert.True(addons.GetDressAvailable()[GameConstants.KDressItemDoctor]);
		// once unlocked it stays, whatever is worn
		logic.dress = GameConstants.KDressItemNone;
		addons.OnLevelUpdate();
		Assert.True(addons.GetDressAvailable()[GameConstants.KDressItemDoctor]);
		Assert.Equal(1, easy7.dressUnlocked);

		// America needs Normal level 5 with the Doctor dress; a bought key ("<key>Num") unlocks without the level
		levels.SetCurGameLevel(Level(levels, GameDifficulty.Normal, 4));
		Level(levels, GameDifficulty.Normal, 4).status = GameLevelStatus.Complete;
		PlayerPrefs.SetInt("WasabiNum", 1);
		addons.OnLevelUpdate();
		// Doctor is not worn, so America stays locked. Only the dress behind the bought key opens.
		Assert.Equal(new[] { true, true, true, false, false, true }, addons.GetDressAvailable());
	}

	// A generator over tiles Flat, SlopeDown, SlopeUp (PlatformType order), coins, diamonds and boxes.
	static PlatformGenerator World(GameDifficulty diff, int level, out LevelAttributes bounds)
	{
		PlatformGenerator gen = null;
		LevelAttributes la = null;
		Scene(() =>
		{
			GameObject logicGo = new GameObject("Game Logic");
			GameLevelManager levels = logicGo.AddComponent<GameLevelManager>();
			LogicProbe logic = logicGo.AddComponent<LogicProbe>();
			logic.gameLevelManager = levels;
			logic.status = Status.Start;
			// This prefab becomes the end flag that the Easy test finds as "Match End(Clone)".
			logic.gameItemPrefabs = new[] { Engine.MakePrefab(new GameObject("Match End")) };
			new GameObject("Game Item Container");
			levels.SetCurGameLevel(Level(levels, diff, level));
			GameObject go = new GameObject("Platforms");
			gen = go.AddComponent<PlatformGenerator>();
			gen.gameLogic = logic;
			gen.gameLevelManager = levels;
			gen.characterPosition = new GameObject("Chicken").transform;
			gen.characterPosition.position = new Vector3(60, 16, 0);
			gen.platformContainerPrefabs = Engine.MakePrefab(new GameObject("Platform"));
			// "None" takes index 0, so each PlatformType value indexes its own prefab.
			gen.platformTypePrefabs = new[] { "None", "Flat", "SlopeDown", "SlopeUp" }.Select(n => Engine.MakePrefab(new GameObject(n))).ToArray();
			gen.CoinPrefab = Pickup("Coin");
			gen.DiamondPrefab = Pickup("Diamond");
			gen.BoxPrefab = Pickup("Box");
			// The Hard test expects boxes to wear this texture.
			gen.boxTextureLevel3 = new Texture2D("box level 3", 64, 64);
			DangerPlatformPattern[] gaps = { Tile(PlatformType.Flat, 9, 0), Tile(PlatformType.SlopeUp, 8, 2) };
			gen.dangerPlatformPatternEasy1 = gen.dangerPlatformPatternEasy2 = gen.dangerPlatformPatternHard1 = gaps;
			gen.dangerPlatformPatternNormal1 = (DangerPlatformPattern[])gaps.Clone();
			gen.dangerPlatformPatternHard2 = new[] { Tile(PlatformType.SlopeDown, 10, -2) };
			la = new GameObject("Level").AddComponent<LevelAttributes>();
			la.platformGenerator = gen;
		});
		Frames(1);
		// This walks the chicken 5 a frame until the safe platform exists, giving up after 600
		// frames (3000 units).
		for (int i = 0; i < 600 && !gen.transform.Cast<Transform>().Any(c => c.name.EndsWith("(Safe)")); i++)
		{
			gen.characterPosition.position += new Vector3(5, 0, 0);
			Frames(1);
		}
		bounds = la;
		return gen;
	}

	static GameObject Pickup(string name)
	{
		GameObject go = new GameObject(name);
		GameObject item = new GameObject("Item");
		item.transform.SetParentKeepLocal(go.transform);
		item.AddComponent<MeshRenderer>();
		item.AddComponent<PickupCtrl>();
		return Engine.MakePrefab(go);
	}

	static DangerPlatformPattern Tile(PlatformType type, float dx, float dy)
	{
		return new DangerPlatformPattern { type = type, offset = new Vector2(dx, dy) };
	}

	static Transform[] Tiles(Transform platform)
	{
		// Only tiles count. Pickups and "(bridge)" tiles are left out.
		return platform.Cast<Transform>().Where(c => c.name == "Flat(Clone)" || c.name.StartsWith("Slope")).ToArray();
	}

	static Transform[] Items(PlatformGenerator gen, string name)
	{
		return gen.transform.Cast<Transform>().SelectMany(p => p.Cast<Transform>()).Where(c => c.name == name + "(Clone)").ToArray();
	}

	// Each item box or diamond floats 6 to 10 above a tile of its platform, 2 before it.
	static void AboveTiles(Transform[] items)
	{
		foreach (Transform it in items)
			Assert.Contains(Tiles(it.parent), tile => Mathf.Abs(tile.position.x - 2 - it.position.x) < 0.01f
				&& it.position.y - tile.position.y > 5.99f && it.position.y - tile.position.y < 10.01f);
	}

	[Fact]
	public void PlatformsAreGeneratedFromTilesToTheSafeEnd()
	{
		LevelAttributes bounds;
		PlatformGenerator gen = World(GameDifficulty.Easy, 0, out bounds);
		Transform[] platforms = gen.transform.Cast<Transform>().ToArray();
		Assert.DoesNotContain(platforms, p => p.name.Contains("Danger"));	// Easy level 1 has no danger
		// Each platform is measured from where the one before it ended.
		Vector3 end = new Vector3(79, 16, 0);	// GameLogic.platformStartPoint
		foreach (Transform p in platforms)
		{
			// a gap of 6 to 10 ahead, -2 to 3 up; then tiles 6 apart, flat or 2 up or down by their type
			Assert.InRange(p.position.x - end.x, 5.99f, 10.01f);
			Assert.InRange(p.position.y - end.y, -2.01f, 3.01f);
			Vector3 prev = p.position;
			foreach (Transform tile in Tiles(p))
			{
				float dy = tile.name == "Flat(Clone)" ? 0 : (tile.name == "SlopeUp(Clone)" ? 2 : -2);
				Near(6, tile.position.x - prev.x);
				Near(dy, tile.position.y - prev.y);
				prev = tile.position;
			}
			end = prev;
		}
		// the last is the safe platform, all flat, past the target (800 from the match start at 60), with the end flag
		Transform safe = platforms.Last();
		Assert.EndsWith("(Safe)", safe.name);
		Assert.All(Tiles(safe), tile => Assert.Equal("Flat(Clone)", tile.name));
		// The target is 800 past the match start at 60, which is 860.
		Assert.True(end.x > 860);
		Near(safe.position.x, gen.GetFinalSafePos());
		Near(859.6f, GameObject.Find("/Game Item Container/Match End(Clone)").transform.localPosition.x);
		Transform[] coins = Items(gen, "Coin");
		Assert.NotEmpty(coins);
		// Coins sit at least 2 above the lowest tile of their platform.
		Assert.All(coins, c => Assert.True(c.position.y >= Tiles(c.parent).Min(t => t.position.y) + 1.99f));
		AboveTiles(Items(gen, "Diamond"));

		// the bounds around the chicken switch on the platforms they meet and switch off the rest
		Func<Transform, Vector3, bool> meets = (p, at) =>
		{
			Vector3 last = Tiles(p).Last().position;
			// A platform's span counts when it overlaps the box from 20 behind to 60 ahead of the
			// chicken, and 30 above and below it.
			return Mathf.Min(p.position.x, last.x) <= at.x + 60 && Mathf.Max(p.position.x, last.x) >= at.x - 20
				&& Mathf.Min(p.position.y, last.y) <= at.y + 30 && Mathf.Max(p.position.y, last.y) >= at.y - 30;
		};
		Transform near = platforms.First(p => Tiles(p).Last().position.x >= 200);
		Vector3 at = near.position;
		bounds.UpdateInMatchBoundary(at, true);
		Assert.All(platforms, p => Assert.Equal(meets(p, at), p.gameObject.active));
		near.gameObject.SetActiveRecursively(false);
		bounds.UpdateInMatchBoundary(at + new Vector3(0.5f, 0, 0), false);	// moved less than updateStep: kept
		Assert.False(near.gameObject.active);
		// True forces the update even for a move under updateStep.
		bounds.UpdateInMatchBoundary(at + new Vector3(0.5f, 0, 0), true);
		Assert.True(near.gameObject.active);
		at = platforms.First(p => Tiles(p).Last().position.x >= 600).position;
		bounds.UpdateInMatchBoundary(at, false);
		Assert.All(platforms, p => Assert.Equal(meets(p, at), p.gameObject.active));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DangerPatternsBoxesAndTheSurvivalEndFollowTheLevel()
	{
		LArray showBox = ProbabilityFile.ShowBoxProbabilityArray;
		List<string> log = new List<string>();
		try
		{
			// Hard level 10: danger platforms repeat a pattern 3 to 6 times; boxes shown always (chance 1) carry a type 1-7
			LArray always = new LArray();
			// The list keeps the real list's length, with every chance set to 1.
			for (int i = 0; i < showBox.length; i++) always.Add(1f);
			ProbabilityFile.ShowBoxProbabilityArray = always;
			LevelAttributes bounds;
			PlatformGenerator gen = World(GameDifficulty.Hard, 9, out bounds);
			Transform[] platforms = gen.transform.Cast<Transform>().ToArray();
			Transform[] danger = platforms.Where(p => p.name.EndsWith("(Danger)")).ToArray();
			Assert.NotEmpty(danger);
			foreach (Transform p in danger)
			{
				Transform[] tiles = Tiles(p);
				DangerPlatformPattern[] pattern = tiles[0].name == "SlopeDown(Clone)" ? gen.dangerPlatformPatternHard2 : gen.dangerPlatformPatternHard1;
				// the one before the safe end may stop short at the target
				Assert.InRange(tiles.Length, p == platforms[platforms.Length - 2] ? 1 : 3 * pattern.Length, 6 * pattern.Length);
				Near(6, tiles[0].localPosition.x);
				for (int k = 1; k < tiles.Length; k++)
				{
					// Tile k takes pattern step k mod its length. With Hard1 (length 2), tile 1 is
					// the SlopeUp step (8, 2) and tile 2 is the Flat step (9, 0).
					DangerPlatformPattern step = pattern[k % pattern.Length];
					Assert.Equal(step.type.ToString() + "(Clone)", tiles[k].name);
					Near(step.offset.x, tiles[k].localPosition.x - tiles[k - 1].localPosition.x);
					Near(step.offset.y, tiles[k].localPosition.y - tiles[k - 1].localPosition.y);
				}
			}
			Transform[] boxes = Items(gen, "Box");
			Assert.NotEmpty(boxes);
			AboveTiles(boxes);
			Assert.All(boxes, b => Assert.InRange(b.Find("Item").GetComponent<PickupCtrl>().BoxType, 1, 7));
			Assert.All(boxes, b => Assert.Equal("box level 3", b.Find("Item").renderer.material.mainTexture.name));
			Assert.Empty(Engine.Errors);

			// Survival: 12 safe tiles with no end flag and no final position; a chance list too short shows nothing
			ProbabilityFile.ShowBoxProbabilityArray = new LArray();
			Engine.Output = log.Add;
			// A fixed seed makes the Survival world repeat from run to run.
			UnityEngine.Random.seed = 4;
			gen = World(GameDifficulty.Survival, 0, out bounds);
			Transform safe = gen.transform.Cast<Transform>().Last();
			Assert.EndsWith("(Safe)", safe.name);
			Assert.Equal(12, Tiles(safe).Length);
			Assert.Null(GameObject.Find("/Game Item Container/Match End(Clone)"));
			Assert.True(float.IsPositiveInfinity(gen.GetFinalSafePos()));
			Assert.Empty(Items(gen, "Box"));
			Assert.Contains(log, l => l.StartsWith("Out of probability array!"));
			// its danger platforms take the Normal pattern: a booster bridges them tile by tile
			danger = gen.transform.Cast<Transform>().Where(p => p.name.EndsWith("(Danger)")).ToArray();
			Assert.NotEmpty(danger);
			gen.characterPosition.position = new Vector3(60, 16, 0);
			gen.EnableConnectingPlatforms(true);
			Assert.All(danger, p => Assert.NotNull(p.Find("Tile 1(bridge)")));
		}
		finally
		{
			// Restored even when an assert fails, because these statics are shared with later
			// tests.
			ProbabilityFile.ShowBoxProbabilityArray = showBox;
			Engine.Output = Console.WriteLine;
		}
	}
}
