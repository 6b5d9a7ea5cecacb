using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game scene's jobs through the Player: dress and item rooms, the run, pause, level complete;
// then the rules they rest on: score and stars, lives and renewal, boxes and package items, unlocks.
public class GameTests
{
	const string IKnow = "click 665 10", NextOrRun = "click 758 438", PauseIcon = "click 712 58", Touch = "click 600 300";
	const string Resume = "click 192 301", Restart = "click 400 301", LevelMenu = "click 608 301";
	const string Popup = "/Screen Item/Popup Complete(Clone)/UI/";
	// from the dress room to the run: the help (if shown), Next, the package help (if shown), Run
	static readonly string[] ToRun = { IKnow, NextOrRun, "wait 0.5", IKnow, NextOrRun };

	static GameObject Chicken { get { return GameObject.Find("/Chicken"); } }
	static PlatformerController Platformer { get { return Chicken.GetComponent<PlatformerController>(); } }
	static GameLogic Logic { get { return Engine.Objects.Select(o => o.GetComponent<GameLogic>()).First(l => l != null); } }
	static GameLevelInfo Level { get { return Logic.gameLevelManager.GetCurGameLevel(); } }
	static string[] Save() { return File.ReadAllLines(Path.Combine(Play.DataDir, "save.dat")); }
	static string Image(string path) { return GameObject.Find(path).renderer.material.mainTexture.name; }
	static bool Drawn(string texture) { return GUI.Drawn.Any(d => d.texture.name == texture); }
	/// <summary>
	/// Invariant culture keeps a decimal point in the command: Item(1) gives "click 177.7 125" even
	/// where the current culture writes "177,7".
	/// </summary>
	static string Click(float x, float y) { return string.Format(CultureInfo.InvariantCulture, "click {0} {1}", x, y); }
	// a press on a popup button let go off it
	static string PressOff(string button)
	{
		// The drag starts on the button and ends 150 units away in y, so the release lands off the
		// button.
		Vector2 p = Host.ScreenPoint(GameObject.Find(Popup + button));
		return string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {0} {2}", p.x, p.y, p.y - 150);
	}
	/// <summary>
	/// Each digit texture is named "score digit N" and Substring(12) keeps N. Five digits
	/// "0","4","0","0","0" give 4000; leading zeros parse fine.
	/// </summary>
	static int ShownScore() { return int.Parse(string.Concat(Enumerable.Range(1, 5).Select(i => Image(Popup + "Score Num " + i).Substring(12)))); }
	// the clock's seconds, from its digits drawn in the last frame (minutes, separator, seconds)
	static int ClockSeconds()
	{
		// Only digits on the clock's row (y near 110), in draw order. "digit 7" minus its
		// 6-character prefix is "7". For 01:07 the entries are 0,1,separator,0,7, and indexes 3
		// and 4 give 7.
		string[] digits = GUI.Drawn.Where(d => Mathf.Abs(d.rect.y - 110) < 1).Select(d => d.texture.name.Substring(6)).ToArray();
		return int.Parse(digits[3] + digits[4]);
	}
	/// <summary>
	/// Column x = 29.5 + 148.2 * i: item 0 at 29.5, item 2 at 325.9.
	/// </summary>
	static string Item(int i) { return Click(29.5f + 148.2f * i, 125); }	// a dress (item) of the room
	/// <summary>
	/// Slot x = 48 + 91.1 * i: slot 4 at 412.4.
	/// </summary>
	static string Slot(int i) { return Click(48 + 91.1f * i, 438); }	// a package slot
	// the counts the item room shows, in its order
	static string[] Counts()
	{
		// Inactive "Num" objects are skipped, so the length tells which room is showing (6 in the
		// rooms).
		return Engine.Objects.Where(o => o.activeInHierarchy && o.name == "Num" && o.GetComponent<TextMesh>() != null)
			.Select(o => o.GetComponent<TextMesh>().text).ToArray();
	}

	// The game scene with these PlayerPrefs, on a fixed seed: the help closed, the item room passed, running.
	static Host Run(int seed, params string[] prefs)
	{
		Play.Start(GameConstants.KScreenGame);
		// Pairs of name and value; an odd count runs past the end of the array. They are set
		// before the restart so the scene reads them when it loads.
		for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetInt(prefs[i], int.Parse(prefs[i + 1]));
		// The seed is set just before the restart so the generated level repeats from run to run.
		UnityEngine.Random.seed = seed;
		return Play.Restart(GameConstants.KScreenGame).Run(ToRun);
	}

	// Solid tiles and ground; the top of one at x (NaN outside), the highest top at x not above `below`.
	static GameObject[] Tiles() { return Engine.Objects.Where(o => o.activeInHierarchy && o.collider is BoxCollider && !o.collider.isTrigger).ToArray(); }
	static float Top(GameObject o, float x)
	{
		Vector3 e = o.transform.position;
		// A tile's position is its right end. Its length is 6 (ground 100). Slopes change by 2
		// over that length: halfway along a Slope Up, 3 units left of the end, the top is e.y - 2
		// * 3 / 6 = e.y - 1.
		float len = o.name == "Ground" ? 100 : 6, dy = o.name.StartsWith("Slope Up") ? 2 : o.name.StartsWith("Slope Down") ? -2 : 0;
		return x < e.x - len || x > e.x ? float.NaN : e.y - dy * (e.x - x) / len;
	}
	static float Ground(GameObject[] tiles, float x, float below)
	{
		float best = float.NaN;
		// NaN compares false, so !(t <= best) takes the first real top. A NaN t fails the first
		// test and is never taken. The 0.05 allows for float error at the feet.
		foreach (GameObject o in tiles) { float t = Top(o, x); if (t <= below + 0.05f && !(t <= best)) best = t; }
		return best;
	}

	// Frames to hold Space, jumping now from p (15 units a second), to land with ground ahead; -1: none does.
	static int Plan(GameObject[] tiles, Vector3 p)
	{
		// Tries holds of 1 to 11 frames and returns the shortest that lands. 90 frames is 3 s of
		// flight.
		for (int hold = 1; hold < 12; hold++)
		{
			// Take-off speed sqrt(120), about 10.95 units a second. While held and under 4.1 above
			// the start there is no gravity. After that, 36 units/s² going up and 60 coming down,
			// capped at a fall of 10. All of it is stepped at 30 frames a second.
			float x = p.x, y = p.y, vy = Mathf.Sqrt(120);
			for (int f = 0; f < 90; f++)
			{
				if (f >= hold || y >= p.y + 4.1f) vy = Mathf.Max(vy - (vy >= 0 ? 36 : 60) / 30f, -10);
				float ny = y + vy / 30f, nx = x + 0.5f;
				// A tile just ahead whose top is above the feet + 0.8 and within 2 of the head
				// blocks the path; this hold fails.
				if (tiles.Any(o => Top(o, nx + 0.2f) > ny + 0.8f && Top(o, nx + 0.2f) - 2 < ny + 1)) break;	// a wall
				float g = Ground(tiles, nx, y);
				// f > 2 keeps the take-off ground from counting as a landing in the first frames.
				if (vy < 0 && g >= ny && f > 2)
				{
					// The landing counts only with ground 2.5 units further on near the same
					// height, so the chicken does not land at the lip of the next gap.
					if (!float.IsNaN(Ground(tiles, nx + 2.5f, g + 1))) return hold;
					break;
				}
				x = nx;
				y = ny;
			}
		}
		return -1;
	}

	// A player who jumps at the gaps (Space, held as long as the gap needs) for `seconds`, or until `done`.
	static void Drive(Host host, float seconds, System.Func<bool> done = null)
	{
		// seconds * 30 frames at most. done is checked before every frame, so one already true
		// drives no frame.
		for (int f = 0; f < seconds * 30 && (done == null || !done()); f++)
		{
			Vector3 p = Chicken.transform.position;
			bool ready = Platformer.IsGrounded() && Platformer.GetStatus() == CharacterStatus.AutoRun;
			GameObject[] tiles = ready ? Tiles() : null;
			// Plans only when the gap is within 4 units and the chicken is grounded and
			// auto-running. Otherwise it steps one frame.
			int hold = ready && float.IsNaN(Ground(tiles, p.x + 4, p.y + 1)) ? Plan(tiles, p) : -1;
			// No hold lands, yet the edge is 0.6 ahead: the longest jump anyway, not a certain
			// fall.
			if (hold < 0 && ready && float.IsNaN(Ground(tiles, p.x + 0.6f, p.y + 1))) hold = 11;
			// Frames to seconds: 11 frames gives "hold Space 0.3666667".
			if (hold > 0) host.Run("hold Space " + (hold / 30f).ToString(CultureInfo.InvariantCulture));
			else host.Frames(1);
		}
	}

	// No jump: the chicken runs into the next gap and loses a life (the match renews on the last one).
	static void Fall(Host host)
	{
		int lives = Logic.lifeLeft;
		// Up to 900 frames (30 s) until a life is lost or the match leaves Start. The extra frame
		// lets the new state settle.
		for (int f = 0; f < 900 && Logic.lifeLeft == lives && Logic.GetStatus() == Status.Start; f++) host.Frames(1);
		host.Frames(1);
	}

	// The test places the chicken near the end: along the newest tiles until the end is generated,
	// then on the final safe platform a few units before the target.
	static void NearEnd(Host host)
	{
		// Up to 300 frames of standing 3 back and 2 above the rightmost tile, so the level keeps
		// generating until its end appears.
		for (int f = 0; f < 300 && GameObject.Find("/Game Item Container/Home End(Clone)") == null; f++)
		{
			GameObject last = Tiles().OrderBy(o => o.transform.position.x).Last();
			Chicken.transform.position = last.transform.position + new Vector3(-3, 2, 0);
			host.Frames(1);
		}
		Chicken.transform.position = GameObject.Find("/Game Item Container/Home End(Clone)").transform.position + new Vector3(-6, 1.5f, 0);
		// Up to 2 s to touch the end.
		for (int f = 0; f < 60 && Logic.GetStatus() != Status.Complete; f++) host.Frames(1);
		Assert.Equal(Status.Complete, Logic.GetStatus());
	}

	[Fact]
	public void DressRoomItemRoomPackageAndRun()
	{
		Play.Start(GameConstants.KScreenGame);
		// Set before the restart so the item room shows these counts.
		PlayerPrefs.SetInt("RedCloudNum", 1);
		PlayerPrefs.SetInt("AngelWingsNum", 2);
		Host host = Play.Restart(GameConstants.KScreenGame);
		host.Run("wait 0.1");
		Assert.True(Drawn("Tutorial/jump"));
		Assert.Equal(6, Counts().Length);
		host.Run(IKnow);
		Assert.False(Drawn("Tutorial/jump"));
		host.Run(Item(1));	// owned: the chicken wears it
		Assert.Equal(1, Logic.GetCurDress());
		Assert.NotNull(GameObject.Find("/Chicken/chicken_RedCloud"));
		host.Run(Item(2));	// locked: the dialog offers the shop
		Assert.Equal(new Vector3(10, 2, -4), GameObject.Find("/DialogPrefab").transform.position);
		Assert.Contains("dress", GameObject.Find("/DialogPrefab/Word").GetComponent<TextMesh>().text);
		host.Run("tap /DialogPrefab/GoBack");
		Assert.Equal(60, GameObject.Find("/DialogPrefab").transform.position.y);

		host.Run(NextOrRun, "wait 0.5", IKnow);
		Assert.Equal("Equipment/0/icon", Image("/Screen Item/Dress Room(Clone)/UI/Dress Item(Clone)/Icon"));
		Assert.Equal(new[] { "2", "0", "0", "0", "0", "0" }, Counts());
		host.Run(Item(0));	// wings into the first slot
		Assert.Equal(1, PlayerPrefs.GetInt("PackageNum0"));
		Assert.Equal("1", Counts()[0]);
		Assert.True(Drawn("package item 0"));
		host.Run(Slot(0));	// and back
		Assert.Equal(0, PlayerPrefs.GetInt("PackageNum0"));
		Assert.Equal("2", Counts()[0]);
		host.Run(Item(0), NextOrRun);
		Assert.Equal(Status.Start, Logic.GetStatus());
		Assert.Equal(CharacterStatus.AutoRun, Platformer.GetStatus());
		Assert.Empty(Engine.Errors);

		// Only a restart, no fresh start: PlayerPrefs and the closed help carry over.
		Play.Restart(GameConstants.KScreenGame);	// "I know" holds
		Assert.False(Drawn("Tutorial/jump"));
		Assert.Equal(1, PlayerPrefs.GetInt("PackageNum0"));
	}

	[Fact]
	public void RunJumpsGapsPicksCoinsAndLosesALife()
	{
		// PackageNum0 4 puts the magnet in the slot that Slot(0) uses later.
		Host host = Run(3, "GoldMagnetNum", "1", "PackageNum0", "4");
		float lastSpeed = 0, lastDistance = 0;
		for (int f = 0; f < 10; f++)	// speeding up, the camera draws back all the way
		{
			host.Frames(1);
			float speed = Platformer.movement.velocity.x, distance = Chicken.GetComponent<CameraTargetAttributes>().distanceModifier;
			// The distance must grow in each frame that the speed grows.
			if (speed > lastSpeed) Assert.True(distance > lastDistance, "at speed " + speed);
			lastSpeed = speed;
			lastDistance = distance;
		}
		Drive(host, 15);
		Assert.Equal(3, Logic.lifeLeft);
		Assert.True(Logic.GetMatchScore() > 150, "score " + Logic.GetMatchScore());
		Assert.True(GameLogic.starNum > 0);
		Assert.Matches(@"\n  tile [^\n]+ x [\d.]+ to [\d.]+, height [\d.]+ to [\d.]+", Host.Look());	// the ground around the chicken

		// Stops once grounded with ground 3 ahead, so the touch's jump has somewhere to land.
		Drive(host, 3, () => Platformer.IsGrounded() && !float.IsNaN(Ground(Tiles(), Chicken.transform.position.x + 3, Chicken.transform.position.y + 1)));
		host.Run(Touch);	// a touch on the jump control
		Assert.True(Platformer.IsJumping());

		int stars = GameLogic.starNum;
		GameObject coin = Engine.Objects.First(o => o.activeInHierarchy && o.name == "Coin(Clone)");
		// Half a unit under the pickup, so the chicken overlaps it next frame.
		Chicken.transform.position = coin.transform.position - new Vector3(0, 0.5f, 0);
		host.Frames(1);
		Assert.Equal(stars + 1, GameLogic.starNum);
		foreach (string name in new[] { "Diamond(Clone)", "Box(Clone)" })	// a diamond (+10) and a box further on
		{
			Drive(host, 40, () => Engine.Objects.Any(o => o.activeInHierarchy && o.name == name));
			GameObject item = Engine.Objects.First(o => o.activeInHierarchy && o.name == name);
			int type = item.transform.Find("Item").GetComponent<PickupCtrl>().BoxType;
			stars = GameLogic.starNum;
			Chicken.transform.position = item.transform.position - new Vector3(0, 0.5f, 0);
			host.Frames(2);
			Assert.True(item == null);	// taken
			// A box's popup is its type + 1, with a type outside 1..7 taken as 1: type 3 gives
			// "item popup 4", type 0 "item popup 2". A diamond's is 9.
			Assert.True(Drawn("item popup " + (name == "Box(Clone)" ? (type < 1 || type > 7 ? 1 : type) + 1 : 9)));
			if (name == "Diamond(Clone)") Assert.Equal(stars + 10, GameLogic.starNum);
		}

		Fall(host);
		Assert.Equal(2, Logic.lifeLeft);
		Assert.Equal(CharacterStatus.SaveLife, Platformer.GetStatus());
		host.Frames(2);
		Assert.True(Drawn("digit 3"));	// the 3-2-1 countdown
		// 1.2 s after the 3, the 2. Another 2 s and the countdown is over.
		host.Run("wait 1.2");
		Assert.True(Drawn("digit 2"));
		host.Run("wait 2");
		Assert.Equal(CharacterStatus.AutoRun, Platformer.GetStatus());
		Drive(host, 20, () => Engine.Objects.Any(o => o.activeInHierarchy && o.GetComponent<PickupCtrl>() != null));
		host.Run(Slot(0), "key Escape");	// the magnet, paused: it still draws a coin within a unit of its point
		PickupCtrl pickup = Engine.Objects.Select(o => o.GetComponent<PickupCtrl>()).First(p => p != null && p.gameObject.activeInHierarchy);
		Vector3 near = Chicken.transform.position + new Vector3(1.8f, 2, 0);
		// Put 1.8 ahead and 2 above; a move in the next paused frame shows the magnet still pulls.
		pickup.transform.position = near;
		host.Frames(1);
		Assert.NotEqual(near, pickup.transform.position);
		host.Run(Resume);
		Assert.Empty(Engine.Errors);

		// a device that writes numbers with a decimal comma runs with the same jump and speed
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		// A copy of invariant with the separators swapped. Start must read its numbers the same
		// under it.
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// CurrentCulture is per thread and is restored in finally, so a failed assert does not
		// leak the comma into later tests.
		CultureInfo.CurrentCulture = comma;
		try
		{
			Play.Start(GameConstants.KScreenGame);
			Assert.Equal(1f, Platformer.jump.height);
			Assert.Equal(10, Platformer.movement.maxFallSpeed);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void PauseResumeRestartAndLevelMenu()
	{
		Host host = Run(5);
		Drive(host, 2);
		host.Run("key Escape");
		Assert.Equal(Status.Pause, Logic.GetStatus());
		Assert.Equal(CharacterStatus.Pause, Platformer.GetStatus());
		Assert.True(Drawn("pause bg"));
		float x = Chicken.transform.position.x;
		host.Run("wait 1");
		// While paused the chicken does not move for a full second.
		Assert.Equal(x, Chicken.transform.position.x);
		host.Run(Resume);
		Assert.Equal(Status.Start, Logic.GetStatus());
		Assert.Null(GameObject.Find("/Screen Item/Popup Pause"));
		host.Run("wait 0.5");
		Assert.True(Chicken.transform.position.x > x);

		host.Run(PauseIcon, Restart);
		Assert.Equal(Status.Renew, Logic.GetStatus());
		// A restart puts the chicken back at its start, x 54.
		Assert.Equal(54, Chicken.transform.position.x);
		Assert.Equal(6, Counts().Length);	// the dress room again

		host.Run(ToRun);
		Drive(host, 3);
		GameObject coin = Engine.Objects.First(o => o.activeInHierarchy && o.name == "Coin(Clone)");
		Chicken.transform.position = coin.transform.position - new Vector3(0, 0.5f, 0);	// a coin picked
		host.Frames(1);
		int stars = GameLogic.starNum;
		Assert.True(stars > 0);
		host.Run("key Escape", LevelMenu, "wait 1");
		Assert.Equal(GameConstants.KScreenLevel, Application.loadedLevel);
		// Leaving through the level menu banks the match stars into TotalCoin and zeroes starNum.
		Assert.Equal(stars, PlayerPrefs.GetInt("TotalCoin"));
		Assert.Equal(0, GameLogic.starNum);
	}

	[Fact]
	public void LevelCompletePlayedThroughThenNextLevel()
	{
		Host host = Run(1);
		// The clock must read 0 to 59 seconds in every frame of the run.
		Drive(host, 80, () => { Assert.InRange(ClockSeconds(), 0, 59); return Logic.GetStatus() == Status.Complete; });
		Assert.Equal(Status.Complete, Logic.GetStatus());
		Assert.Equal(3, Logic.lifeLeft);
		// Taken before the popup banks starNum into TotalCoin.
		int stars = GameLogic.starNum + PlayerPrefs.GetInt("TotalCoin");
		host.Run("wait 4.5");
		Assert.NotNull(GameObject.Find(Popup + "Button 1"));
		// The count starts at 800 * 5 = 4000, shown "04000", so digit 2 is 4.
		Assert.Equal("score digit 4", Image(Popup + "Score Num 2"));	// counting from the base 800 * 5
		host.Run("wait 12");
		GameLevelInfo info = Level;
		// 30 a star: 20 stars give 600.
		Assert.Equal(stars * 30, info.coinScore);
		// 3 lives left, 5000 each: more than 4000 + 15000 + coinScore.
		Assert.True(info.completeScore > 800 * 5 + 3 * 5000 + info.coinScore);	// and the time left, squared, times 5
		Assert.Equal(info.completeScore, ShownScore());
		Assert.Equal("star on", Image(Popup + "Star 3"));
		Assert.True(GameObject.Find(Popup + "High Score").renderer.enabled);
		host.Run(PressOff("Button 1"), "wait 1");	// a press after the count leaves the total
		Assert.Equal(info.completeScore, ShownScore());
		Assert.Equal(stars, PlayerPrefs.GetInt("TotalCoin"));
		// After "levelstatus=Easy|0" the fields are status, times completed, stars, best score and
		// a last 0. The next level is opened, and lastlevel moves to it.
		Assert.Contains("levelstatus=Easy|0|2|1|3|" + info.completeScore + "|0", Save());
		Assert.Contains("levelstatus=Easy|1|1|0|0|0|0", Save());
		Assert.Contains("lastlevel=Easy|1", Save());
		// Full alpha: Next level is usable. On a world's last level it is 0.3.
		Assert.Equal(1f, GameObject.Find(Popup + "Button 3").renderer.material.color.a);

		host.Run("tap " + Popup + "Button 3");	// Next level
		Assert.Equal(1, Level.level);
		Assert.Equal(Status.MainMenu, Logic.GetStatus());
		Assert.Null(GameObject.Find(Popup + "Button 1"));
		Assert.Equal(6, Counts().Length);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StarsFollowTheLivesLeftAndTheBestScoreStays()
	{
		Host host = Run(2);
		Fall(host);
		host.Run("wait 3.2");
		Fall(host);
		Assert.Equal(1, Logic.lifeLeft);
		host.Run("wait 3.2");
		Logic.UpdateStarNum(10);	// a diamond, for a coin bonus
		int stars = GameLogic.starNum;
		NearEnd(host);
		host.Run("wait 4.5");
		GameLevelInfo info = Level;
		host.Run(PressOff("Button 1"), "wait 1");	// a press in the count shows the total at once
		Assert.True(info.coinScore > 0);
		Assert.Equal(info.completeScore, ShownScore());
		// One life left gives one star; three lives give three.
		Assert.Equal(1, info.achieveStar);
		Assert.Equal(stars * 30, info.coinScore);
		Assert.True(info.completeScore > 800 * 5 + 1 * 5000 + info.coinScore);	// and the time left, squared, times 5
		Assert.Equal(info.completeScore, info.bestScore);
		Assert.True(info.newBestScoreFlag);
		Assert.Equal("star on", Image(Popup + "Star 1"));
		Assert.Equal("star off", Image(Popup + "Star 2"));
		int first = info.bestScore;

		host.Run("tap " + Popup + "Button 2");	// restart: the same level with 3 lives
		Assert.Equal(Status.Renew, Logic.GetStatus());
		host.Run(ToRun);
		NearEnd(host);
		info = Level;
		Assert.Equal(0, info.level);
		Assert.Equal(3, info.achieveStar);
		Assert.True(info.bestScore > first);
		host.Run("wait 4.5");
		Assert.Equal("star on", Image(Popup + "Star 3"));
		host.Run("tap " + Popup + "Button 2");	// and once more, losing two lives
		int best = info.bestScore;
		host.Run(ToRun);
		Fall(host);
		host.Run("wait 3.2");
		Fall(host);
		host.Run("wait 3.2");
		NearEnd(host);
		// A worse run keeps the earlier stars and best score and raises no new-best flag.
		Assert.Equal(3, Level.achieveStar);	// the best stars and score stay
		Assert.Equal(best, Level.bestScore);
		Assert.False(Level.newBestScoreFlag);
		host.Run("wait 4.5", "tap " + Popup + "Button 1", "wait 1");
		Assert.Equal(GameConstants.KScreenLevel, Application.loadedLevel);
		// A third completion: the count is 3, the stars and best kept.
		Assert.Contains("levelstatus=Easy|0|2|3|3|" + best + "|0", Save());
	}

	[Fact]
	public void LivesTimeSandOfferRenewalAndDifficultTip()
	{
		// PackageNum0 5 puts the time sand in slot 0.
		Host host = Run(4, "TimeSandNum", "1", "PackageNum0", "5");
		Fall(host);
		host.Run("wait 3.2");
		Fall(host);
		host.Run("wait 3.2");
		Assert.Equal(1, Logic.lifeLeft);
		// Up to 600 frames for the fall itself, when the offer shows.
		for (int f = 0; f < 600 && Platformer.GetStatus() != CharacterStatus.FallCliff; f++) host.Frames(1);
		Assert.NotNull(GameObject.Find("/Save Me/Button1"));	// the time sand is offered at one life
		Fall(host);
		Assert.Null(GameObject.Find("/Save Me/Button1"));
		Assert.Equal(Status.Renew, Logic.GetStatus());	// no life left: the match renews
		Assert.Equal(6, Counts().Length);
		// The first renewal counts one tip shown.
		Assert.Equal(1, GameConstants.DifficultTipTimes);
		Assert.Equal(40, GameObject.Find("/DifficultTip").transform.position.y);

		host.Run(ToRun);
		Assert.Equal(3, Logic.lifeLeft);
		for (int i = 0; i < 3; i++) { Fall(host); host.Run("wait 3.2"); }
		// the second renewal on a level whose next one is locked: the tip offers to buy it
		Assert.Equal(new Vector3(10, 3.5f, -9), GameObject.Find("/DifficultTip").transform.position);
		Assert.False(Logic.gameObject.active);
		Assert.Null(GameObject.Find("/Screen Item/Screen Control"));
		host.Run("tap /DifficultTip/ButtonLittlelevel2");	// too few coins: the dialog to the shop
		Assert.Equal(new Vector3(10, 3, -4), GameObject.Find("/DialogPrefab").transform.position);
		host.Run("tap /DialogPrefab/GoBack");
		Assert.True(Logic.gameObject.active);
		Assert.Equal(Status.MainMenu, Logic.GetStatus());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BoxesAndPackageItems()
	{
		// Slots hold wings (1), magnet (4), blink (2), rocket (6) and fuel (3), one of each owned.
		Host host = Run(6, "PackLevel", "5", "AngelWingsNum", "1", "BlinkNum", "1", "FuelNum", "1", "GoldMagnetNum", "1", "RocketNum", "1",
			"PackageNum0", "1", "PackageNum1", "4", "PackageNum2", "2", "PackageNum3", "6", "PackageNum4", "3");
		host.Run(Slot(0));	// wings: a jump, and many more in the air
		Assert.True(Platformer.haveUseWingFlag);
		Assert.True(Platformer.IsJumping());
		Assert.Equal(0, PlayerPrefs.GetInt("AngelWingsNum"));
		host.Run(Slot(1));	// the magnet ends the wings
		Assert.True(PlatformerController.haveUseMagentFlag);
		Assert.False(Platformer.haveUseWingFlag);
		host.Run(Slot(2));	// blink
		Assert.Equal(0, PlayerPrefs.GetInt("BlinkNum"));

		float height = Platformer.jump.height;
		Logic.BoxPickup(3);	// boxes: higher jumps, 50 stars, a life
		// Box 3 makes jumps four times as high and ends the magnet.
		Assert.Equal(height * 4, Platformer.jump.height);
		Assert.False(PlatformerController.haveUseMagentFlag);
		int stars = GameLogic.starNum;
		Logic.BoxPickup(5);
		Assert.Equal(stars + 50, GameLogic.starNum);
		Logic.BoxPickup(7);
		Assert.Equal(4, Logic.lifeLeft);

		Drive(host, 2, () => Platformer.IsGrounded());
		host.Run(Slot(3));	// the rocket: bridges over the gaps, no jump, for 10 s
		Assert.Equal(CharacterStatus.AutoRunNoFallBoost, Platformer.GetStatus());
		// The rocket puts the jump height back.
		Assert.Equal(height, Platformer.jump.height);
		Assert.Equal(0, PlayerPrefs.GetInt("RocketNum"));
		host.Run("wait 1", Slot(4));	// fuel: the boost starts again
		Assert.Equal(0, PlayerPrefs.GetInt("FuelNum"));
		host.Run("wait 5", "key Space");
		Assert.Equal(CharacterStatus.AutoRunNoFallBoost, Platformer.GetStatus());
		Assert.Contains(Engine.Objects, o => o.activeInHierarchy && o.name.EndsWith("(bridge)"));
		int frames = 0;
		for (; frames < 300 && Platformer.GetStatus() == CharacterStatus.AutoRunNoFallBoost; frames++) host.Frames(1);
		// 3 to 5 s of boost left after the waits, with slack for frame timing.
		Assert.InRange(frames / 30f, 3, 5);
		Assert.Equal(4, Logic.lifeLeft);
		// Bridged gaps: the chicken got past x 150 without losing a life.
		Assert.True(Chicken.transform.position.x > 150, "at " + Chicken.transform.position);
		Assert.DoesNotContain(Engine.Objects, o => o.name.EndsWith("(bridge)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UnlocksSaveDatAndTheRatePrompt()
	{
		Play.Start(GameConstants.KScreenGame);
		// Easy 0 and 1 complete with 3 stars; the run plays Easy 2.
		File.WriteAllLines(Path.Combine(Play.DataDir, "save.dat"), new[] { "version=1.1", "neverplay=False", "lastlevel=Easy|2",
			"levelstatus=Easy|0|2|1|3|20000|0", "levelstatus=Easy|1|2|1|3|20000|0", "levelstatus=Easy|2|1|0|0|0|0" });
		UnityEngine.Random.seed = 7;
		Host host = Play.Restart(GameConstants.KScreenGame).Run(ToRun);
		NearEnd(host);
		// 5.5 s here against 4.5 elsewhere, for the flash before the prompt.
		host.Run("wait 5.5");	// the third level asks to rate (after the speed-up's flash)
		Assert.Equal(new Vector3(10, 3.5f, -6), GameObject.Find("/GiveStar").transform.position);
		Assert.Null(GameObject.Find(Popup + "Button 1"));
		host.Run("tap /GiveStar/ButtonLater");
		// The default -1 shows that Later wrote 0 itself.
		Assert.Equal(0, PlayerPrefs.GetInt("GiveStar", -1));
		Assert.NotNull(GameObject.Find(Popup + "Button 1"));
		Assert.Equal(GameConstants.KMsgUnlockNewDress + 1, AndroidPlugin.MessageDialog);	// the red-cloud dress
		Assert.Contains(Save(), l => l.StartsWith("levelstatus=Easy|2|2|1|3|") && l.EndsWith("|1"));
		Assert.Contains("levelstatus=Easy|3|1|0|0|0|0", Save());
		// 3 stars on each of the three Easy levels: 9.
		Assert.Equal(9, PlayerPrefs.GetInt("LevelStar"));

		host.Run("tap " + Popup + "Button 2", "wait 0.1");
		host.Run(ToRun);	// again: Later asked again, Yes rates
		NearEnd(host);
		host.Run("wait 4.5", "tap /GiveStar/ButtonYes");
		Assert.Equal(GameConstants.RateAddress, AndroidPlugin.RatedAddress);
		Assert.Equal(1, PlayerPrefs.GetInt("GiveStar"));
		host.Run("tap " + Popup + "Button 2", "wait 0.1");
		host.Run(ToRun);
		NearEnd(host);
		host.Run("wait 4.5");
		Assert.Equal(200, GameObject.Find("/GiveStar").transform.position.y);
		Assert.NotNull(GameObject.Find(Popup + "Button 1"));

		// the last level of the world: the next world's first level follows, Next level is dim; No never asks again
		File.WriteAllLines(Path.Combine(Play.DataDir, "save.dat"), new[] { "version=1.1", "neverplay=False", "lastlevel=Easy|17",
			"levelstatus=Easy|17|1|0|0|0|0" });
		PlayerPrefs.SetInt("GiveStar", 0);
		host = Play.Restart(GameConstants.KScreenGame).Run(ToRun);
		NearEnd(host);
		host.Run("wait 5.5", "tap /GiveStar/ButtonNo");
		Assert.Equal(1, PlayerPrefs.GetInt("GiveStar"));
		// After Easy 17, the last level of Easy, lastlevel moves to Normal 0.
		Assert.Contains("lastlevel=Normal|0", Save());
		Assert.Equal(0.3f, GameObject.Find(Popup + "Button 3").renderer.material.color.a);
		host.Run("tap " + Popup + "Button 3");
		Assert.NotNull(GameObject.Find(Popup + "Button 1"));
		Assert.Empty(Engine.Errors);
	}
}
