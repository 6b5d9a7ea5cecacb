/*
 * Tests that drive scenes through a Host from Play by tapping object paths, pressing keys and
 * waiting seconds, then check the loaded level, textures, alphas, PlayerPrefs and the lines in
 * save.dat and setting.dat under Play.DataDir. Play.Start opens a scene and Play.Restart builds a
 * new host, so data written in one step is read back in the next, which is how persistence is
 * checked. The last three tests add GameLevelManager and GameSettingManager components to new
 * GameObjects and expect each new one to read the files again. Writing a file and then creating a
 * manager exercises loading, version checks and defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using LArray = UnityScript.Lang.Array;

// The splash, Home, Options and Online jobs and progress kept over a restart, through the
// Player; then the rules they rest on: save.dat's versions and the unlocks, and the help-control setting.
public class MenuTests
{
	/// <summary>
	/// Prefix for the Home menu's buttons, joined with names such as "Continue" for tap commands
	/// and Alpha.
	/// </summary>
	const string Menu = "/Animation Planes/Menu/";

	static AnimPlane Plane(string path) { return GameObject.Find(path).GetComponent<AnimPlane>(); }
	/// <summary>
	/// Image gives the name of the texture on an object's material, which the option toggles change
	/// to "off"; Alpha reads the material colour's alpha, where 0.3 marks a dimmed Continue and 1
	/// an active one.
	/// </summary>
	static string Image(string path) { return GameObject.Find(path).renderer.material.mainTexture.name; }
	static float Alpha(string path) { return GameObject.Find(path).renderer.material.color.a; }
	// the menu's music: the AudioSource beside its Timer
	static AudioSource FindMusic() { return Engine.Objects.Select(o => o.GetComponent<AudioSource>()).First(a => a != null && a.gameObject.GetComponent<Timer>() != null); }
	/// <summary>
	/// Roots a file name in Play.DataDir; Lines reads whole lines, so asserts match entries such as
	/// "music=False" exactly.
	/// </summary>
	static string DataFile(string name) { return Path.Combine(Play.DataDir, name); }
	static string[] Lines(string name) { return File.ReadAllLines(DataFile(name)); }

	// The lines the Player prints while `run` goes.
	static List<string> Said(Action run)
	{
		List<string> said = new List<string>();
		// The previous handler is kept and still called, so printed lines reach the normal output
		// while they are recorded.
		Action<string> output = Engine.Output;
		Engine.Output = line => { said.Add(line); output(line); };
		// finally restores the handler even when run throws, so a failing step leaves no capture
		// running into later tests.
		try { run(); }
		finally { Engine.Output = output; }
		return said;
	}

	/// <summary>
	/// A second manager made this way shows what the first one saved.
	/// </summary>
	static GameLevelManager Levels() { return new GameObject("Game Manager").AddComponent<GameLevelManager>(); }
	/// <summary>
	/// GetGameLevel holds one array per difficulty, indexed by the enum's int value; Hard, 4 is the
	/// fifth Hard level.
	/// </summary>
	static GameLevelInfo Level(GameLevelManager m, GameDifficulty d, int i) { return (m.GetGameLevel()[(int)d] as LArray)[i] as GameLevelInfo; }

	[Fact]
	public void SplashTellsTheAdItsIdHoldsThreeSecondsThenShowsHome()
	{
		// Both flags are reset so the asserts see what this start sets, not what another test
		// left.
		BMW.FunId = -1;
		BMW.ViewHidden = false;
		Host host = Play.Start(0);
		Assert.Equal(4, BMW.FunId);
		// At 2.8 s scene 0 is still up; 0.5 s more passes three seconds, Home loads and only then
		// is the view hidden.
		host.Run("wait 2.8");
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(BMW.ViewHidden);
		host.Run("wait 0.5");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
		Assert.True(BMW.ViewHidden);
	}

	[Fact]
	public void HomeIntroItemsOnceContinueAndTheMenuScenes()
	{
		Host host = Play.Start(GameConstants.KScreenHome);
		Assert.Equal(0, Plane("/Animation Planes/Chicken").GetId());	// the intro: the chicken waits to fly in
		Assert.True(FindMusic().isPlaying);
		// With a fresh save Continue is dimmed to 0.3, and tapping it leaves Home loaded.
		Assert.Equal(0.3f, Alpha(Menu + "Continue"));
		host.Run("tap " + Menu + "Continue", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);

		host.Run("tap " + Menu + "Option", "tap " + Menu + "Shop", "wait 1");	// a second tap in the transition is not taken
		Assert.Equal(GameConstants.KScreenOption, Application.loadedLevel);
		host.Run("key Escape", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
		Assert.Equal(3, Plane("/Animation Planes/Chicken").GetId());	// later entries: the chicken floats
		foreach (string item in new[] { "AngelWingsNum", "GoldMagnetNum", "RocketNum" })
			Assert.Equal(1, PlayerPrefs.GetInt(item));

		// Each pair is a button path and the scene index it should load; a Restart before each tap
		// starts from a fresh Home.
		string[][] taps = { new[] { Menu + "Play", "2" }, new[] { Menu + "Shop", "5" }, new[] { "/Animation Planes/FreeCoins", "8" }, new[] { "/Animation Planes/About", "7" } };
		foreach (string[] tap in taps)
		{
			host = Play.Restart(GameConstants.KScreenHome);
			host.Run("tap " + tap[0], "wait 1");
			Assert.Equal(int.Parse(tap[1]), Application.loadedLevel);
		}

		// a match was played at Normal 4: Continue resumes it
		string[] save = Lines("save.dat");
		// Entries 1 and 2 of save.dat hold neverplay and lastlevel; indices are zero-based, so
		// Normal|3 is the fourth Normal level.
		save[1] = "neverplay=False";
		save[2] = "lastlevel=Normal|3";
		File.WriteAllLines(DataFile("save.dat"), save);
		host = Play.Restart(GameConstants.KScreenHome);
		Assert.Equal(1f, Alpha(Menu + "Continue"));
		host.Run("tap " + Menu + "Continue", "wait 1");
		Assert.Equal(GameConstants.KScreenGame, Application.loadedLevel);
		// KBigLevel holds the resumed difficulty as its int value.
		Assert.Equal((int)GameDifficulty.Normal, GameConstants.KBigLevel);

		host = Play.Restart(GameConstants.KScreenHome);
		// On Home, Escape makes Run return false and asks the engine to quit.
		Assert.False(host.Run("key Escape"));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void OptionsSwitchSoundEraseDataAndGoHome()
	{
		Host host = Play.Start(GameConstants.KScreenOption);
		Assert.True(FindMusic().isPlaying);
		// Each toggle writes its state to setting.dat at once, and music off stops the menu's
		// AudioSource.
		host.Run("tap /Animation Planes/Onoff Music", "tap /Animation Planes/Onoff Sfx");
		Assert.False(FindMusic().isPlaying);
		Assert.Equal("off", Image("/Animation Planes/Onoff Music"));
		Assert.Equal("off", Image("/Animation Planes/Onoff Sfx"));
		Assert.Contains("music=False", Lines("setting.dat"));
		Assert.Contains("sfx=False", Lines("setting.dat"));

		host.Run("tap /Animation Planes/Back/Label", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
		Assert.False(FindMusic().isPlaying);
		host.Run("tap " + Menu + "Option", "wait 1");
		// Sfx Player exists only once a click sound has played, so its absence shows sfx stayed
		// off across the scene change.
		Assert.Null(GameObject.Find("Sfx Player"));	// the click made no sound
		Assert.Equal("off", Image("/Animation Planes/Onoff Music"));
		// Sfx goes on first, so the music tap after it makes a sound and creates the player.
		host.Run("tap /Animation Planes/Onoff Sfx");
		host.Run("tap /Animation Planes/Onoff Music");
		Assert.NotNull(GameObject.Find("Sfx Player"));

		File.WriteAllLines(DataFile("save.dat"), new[] { "version=1.1", "neverplay=False", "lastlevel=Easy|1", "levelstatus=Easy|0|2|1|3|900|0" });
		// This music tap turns music off again, so music=True after the erase shows the erase
		// resets settings as well as progress.
		host.Run("tap /Animation Planes/Onoff Music", "tap /Animation Planes/Label Erase", "cancel");
		Assert.Contains("neverplay=False", Lines("save.dat"));
		host.Run("tap /Animation Planes/Label Erase", "ok");
		Assert.Contains("neverplay=True", Lines("save.dat"));
		// After ok, Easy 0 is back to status 1 with zero completions, stars, score and dress.
		Assert.Contains("levelstatus=Easy|0|1|0|0|0|0", Lines("save.dat"));
		Assert.Contains("music=True", Lines("setting.dat"));
		host.Run("key Escape", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
		Assert.True(FindMusic().isPlaying);
	}

	[Fact]
	public void OnlineSignsInThenOpensTheBoardsAndGoesBack()
	{
		// Logging out first makes the sign-in on scene start observable.
		GameCenterManager.Logout();
		Host host = null;
		List<string> said = Said(() =>
		{
			host = Play.Start(Scenes.OnlineScene);
			host.Run("tap /Animation Planes/Leaderboard", "tap /Animation Planes/Achievements");
		});
		Assert.True(GameCenterManager.IsLoggedIn());
		Assert.Contains("[GameCenter] signed in", said);
		Assert.Contains("[GameCenter] leaderboard:", said);
		Assert.Contains(said, l => l.StartsWith("[GameCenter] achievements"));
		Assert.Equal(1f, Alpha("/Animation Planes/Leaderboard"));
		host.Run("tap /Animation Planes/Back", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
	}

	// A 1.0 save of an older version is read and upgraded, the stars counted; items and music kept over restarts.
	[Fact]
	public void ProgressItemsAndSettingsSurviveARestart()
	{
		Host host = Play.Start(GameConstants.KScreenOption);
		// Music off is saved, then a 1.0 save with lowercase names and five-field levelstatus
		// lines is written.
		host.Run("tap /Animation Planes/Onoff Music", "tap /Animation Planes/Back/Label", "wait 1");
		File.WriteAllLines(DataFile("save.dat"), new[] { "version=1.0", "neverplay=false", "lastlevel=easy|2",
			"levelstatus=easy|0|2|3|1200", "levelstatus=easy|1|2|2|1100", "levelstatus=easy|2|1|0|0", "levelstatus=survival|0|0|0|0" });

		// The restart upgrades the file: easy|0|2|3|1200 comes out as Easy|0|2|1|3|1200|0, a
		// completion count of 1 and a dress field of 0 added around the stars and score, while
		// Survival's status 0 becomes 1.
		host = Play.Restart(GameConstants.KScreenHome);
		Assert.False(FindMusic().isPlaying);
		Assert.Equal(1f, Alpha(Menu + "Continue"));
		string[] save = Lines("save.dat");
		Assert.Equal("version=1.1", save[0]);
		Assert.Contains("lastlevel=Easy|2", save);
		Assert.Contains("levelstatus=Easy|0|2|1|3|1200|0", save);
		Assert.Contains("levelstatus=Easy|2|1|0|0|0|0", save);
		Assert.Contains("levelstatus=Survival|0|1|0|0|0|0", save);
		// LevelStar sums the old star fields: 3 + 2 + 0 + 0 = 5.
		Assert.Equal(5, PlayerPrefs.GetInt("LevelStar"));

		host = Play.Restart(GameConstants.KScreenHome);
		// A second restart leaves the file unchanged line for line, so an upgraded 1.1 save is
		// read as it stands.
		Assert.Equal(save, Lines("save.dat"));
		Assert.Equal(1, PlayerPrefs.GetInt("RocketNum"));
		Assert.False(FindMusic().isPlaying);
	}

	[Fact]
	public void SaveKeepsEveryLevelFieldAndRejectsUnknownFiles()
	{
		Play.Start(GameConstants.KScreenAbout);
		GameLevelManager m = Levels();
		// OnStartMatch makes Hard 4 the current level; its fields are then set directly.
		m.OnStartMatch(Level(m, GameDifficulty.Hard, 4));
		GameLevelInfo hard = m.GetCurGameLevel();
		hard.achieveStar = 2;
		hard.bestScore = 3100;
		hard.dressUnlocked = 1;
		// Two completions give completeTimes 2, while stars stay 2 and LevelStar becomes 2.
		m.OnCurrentLevelComplete();
		m.OnCurrentLevelComplete();

		GameLevelManager read = Levels();
		GameLevelInfo again = Level(read, GameDifficulty.Hard, 4);
		Assert.Equal(new object[] { GameLevelStatus.Complete, 2, 2, 3100, 1 }, new object[] { again.status, again.completeTimes, again.achieveStar, again.bestScore, again.dressUnlocked });
		Assert.Equal(GameLevelStatus.NotComplete, Level(read, GameDifficulty.Hard, 5).status);
		// Completing Hard 4 opened Hard 5, which becomes the level Continue resumes.
		Assert.Same(Level(read, GameDifficulty.Hard, 5), read.GetContinueGameLevel());
		Assert.False(read.IsNeverPlayed());
		Assert.Equal(2, PlayerPrefs.GetInt("LevelStar"));

		// another version, or no version line: the defaults, written over it
		foreach (string first in new[] { "version=2.0", "neverplay=false" })
		{
			// A foreign version and a missing version line both give defaults: Easy 1 stays Locked
			// despite the levelstatus line, and the file is rewritten starting with version=1.1.
			File.WriteAllLines(DataFile("save.dat"), new[] { first, "neverplay=false", "levelstatus=Easy|1|2|1|3|900|0" });
			read = Levels();
			Assert.True(read.IsNeverPlayed());
			Assert.Equal(GameLevelStatus.Locked, Level(read, GameDifficulty.Easy, 1).status);
			Assert.Equal("version=1.1", Lines("save.dat")[0]);
		}
	}

	[Fact]
	public void CompletingLevelsOpensTheNextLevelsWorldsAndAbilities()
	{
		Play.Start(GameConstants.KScreenAbout);
		GameLevelManager m = Levels();
		// Each Easy level is open just before it is played; completing level i opens i + 1, and
		// each ability turns on once i + 1 reaches its level constant.
		for (int i = 0; i < GameConstants.KMaxLevel; i++)
		{
			Assert.Equal(GameLevelStatus.NotComplete, Level(m, GameDifficulty.Easy, i).status);
			m.SetCurGameLevel(Level(m, GameDifficulty.Easy, i));
			Assert.Equal(i == GameConstants.KMaxLevel - 1, m.IsCurLevelFinalLevel());
			m.OnCurrentLevelComplete();
			Assert.Equal(i + 1 >= GameConstants.KPowerUpSpeedUpLevel, m.IsAbilitySpeedUpEnabled());
			Assert.Equal(i + 1 >= GameConstants.KPowerUpDoubleJumpLevel, m.IsAbilityDoubleJumpEnabled());
		}
		Assert.True(m.IsEasyAllComplete());
		// With Easy done, the continue level moves on to Normal 0.
		Assert.Same(Level(m, GameDifficulty.Normal, 0), m.GetContinueGameLevel());
		Assert.False(m.HasJustUnlockNormal());	// each world's first level is open from the start

		// bought: level 5 of Normal counts complete and opens level 6
		m.UnlockNumLevel((int)GameDifficulty.Normal, 5);
		Assert.Equal(GameLevelStatus.Complete, Level(m, GameDifficulty.Normal, 4).status);
		Assert.Equal(GameLevelStatus.NotComplete, Level(m, GameDifficulty.Normal, 5).status);
		// Only index 4 is marked complete; earlier Normal levels such as 1 stay Locked.
		Assert.Equal(GameLevelStatus.Locked, Level(m, GameDifficulty.Normal, 1).status);

		// The erase reaches the file too, since a new manager also sees Easy 1 locked.
		m.EraseData();
		Assert.True(m.IsNeverPlayed());
		Assert.False(m.IsAbilitySpeedUpEnabled());
		Assert.Equal(GameLevelStatus.Locked, Level(Levels(), GameDifficulty.Easy, 1).status);
	}

	[Fact]
	public void HelpControlShowsTheLatestUntilTurnedOffAndBrokenSettingsAreDefaults()
	{
		Play.Start(GameConstants.KScreenAbout);
		GameSettingManager s = new GameObject("Settings").AddComponent<GameSettingManager>();
		// A fresh setting shows help, starting with jump.
		Assert.True(s.IsHelpControlNeeded());
		Assert.Equal("jump", s.GetLatestHelpControl());
		s.TurnOffHelpControl();
		s.Save();
		// Not saved after this call, yet the next manager sees help on with doublejump, so setting
		// a new latest control stores it and turns help back on.
		s.SetLatestHelpControl("doublejump");
		GameSettingManager read = new GameObject("Settings").AddComponent<GameSettingManager>();
		Assert.True(read.IsHelpControlNeeded());
		Assert.Equal("doublejump", read.GetLatestHelpControl());
		read.TurnOffHelpControl();
		read.Save();
		Assert.False(new GameObject("Settings").AddComponent<GameSettingManager>().IsHelpControlNeeded());

		// Lowercase values count as broken, so both flags come back enabled and Utils.isSfxEnabled
		// follows the sfx setting.
		File.WriteAllLines(DataFile("setting.dat"), new[] { "music=false", "sfx=false" });
		read = new GameObject("Settings").AddComponent<GameSettingManager>();
		Assert.True(read.IsMusicEnabled() && read.IsSfxEnabled() && Utils.isSfxEnabled);
	}
}
