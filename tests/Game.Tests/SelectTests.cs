/*
 * Drives the world select and level select scenes through Host commands (drag, tap, click, key,
 * wait), then checks what they left behind: textures on named scene objects, heights of the tip
 * and dialog, textures drawn by the GUI, PlayerPrefs and the level lines in save.dat. Each test
 * begins with Open, which starts a fresh data folder, writes the coins and stars, and then starts
 * the scene again so the run opens with those values. The helpers below look objects up by full
 * hierarchy path, so renaming a plane in a scene breaks these lookups.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using LArray = UnityScript.Lang.Array;

// World select and level select through the Player, then the rules they rest on: the
// DifficultTip's offers with enough and too few coins, LevelStar against the lock numbers, and which
// levels stay locked after one is completed or bought.
public class SelectTests
{
	const string Lock = "/Animation Planes/Selector/Lock";
	const string Star = "/Animation Planes/Star/";
	const string Title = "/Animation Planes/Title/Label";

	// The scene on a fresh data folder that holds these coins and stars, at world 1 (Easy).
	static Host Open(int scene, int coins, int stars)
	{
		// KBigLevel is static and outlives a test, and one test here sets it to 1 by entering
		// world 2. Resetting it makes every test open on world 1.
		GameConstants.KBigLevel = 0;
		// Start only makes the temp data folder and points CHICKEN_DATA_DIR at it. The host it
		// returns is dropped, because the prefs are written afterwards.
		Play.Start(scene);
		PlayerPrefs.SetInt("TotalCoin", coins);
		PlayerPrefs.SetInt("LevelStar", stars);
		Host host = Play.Restart(scene);
		// Gives the scene time to run before the first assertion reads its objects.
		host.Run("wait 1.5");
		return host;
	}

	/// <summary>
	/// Throws if nothing is found at the path, which fails the test at that lookup.
	/// </summary>
	static string Image(string path) { return GameObject.Find(path).renderer.material.mainTexture.name; }
	/// <summary>
	/// A missing object counts as not shown rather than throwing.
	/// </summary>
	static bool Shown(string path) { GameObject go = GameObject.Find(path); return go != null && go.renderer.enabled; }
	static float Y(string path) { return GameObject.Find(path).transform.position.y; }
	static int Coins() { return PlayerPrefs.GetInt("TotalCoin"); }
	static bool Drawn(string texture) { return GUI.Drawn.Any(d => d.texture.name == texture); }

	// A level's status as save.dat holds it.
	static GameLevelStatus Status(string difficulty, int level)
	{
		// The prefix ends in "|", so level 1 does not also match levels 10 to 17. For
		// "levelstatus=Easy|6|2|1|3|500|0", Split gives field 2 = "2", the status as an integer.
		// First throws if there is no such line.
		string line = File.ReadAllLines(Path.Combine(Play.DataDir, "save.dat")).First(l => l.StartsWith("levelstatus=" + difficulty + "|" + level + "|"));
		return (GameLevelStatus)int.Parse(line.Split('|')[2]);
	}

	[Fact]
	public void WorldSelectShowsStarsAndLocksTurnsAndSellsAWorld()
	{
		// One star short of world 2's lock number, so both world locks are still shown.
		int stars = GameConstants.Level2LockNum - 1;
		Host host = Open(GameConstants.KScreenStage, 3500, stars);
		// The count is shown as two digit planes, tens then units. For 27 stars they read "Digit
		// 2" and "Digit 7".
		Assert.Equal("Digit " + stars / 10, Image(Star + "1"));
		Assert.Equal("Digit " + stars % 10, Image(Star + "2"));
		Assert.True(Shown(Lock + "1") && Shown(Lock + "2"));

		// A drag from x 700 to x 100 turns the selector to the next world.
		host.Run("drag 700 250 100 250", "wait 1");
		Assert.Equal("Title 2", Image(Title));
		Assert.Equal("Sky 2", Image("/Animation Planes/Sky"));
		host.Run("tap /Animation Planes/Selector", "wait 0.5");
		// Height 0 means the tip has dropped into view. 40 means it is back out of view.
		Assert.Equal(0, Y("DifficultTip"));
		Assert.Equal("Tip Digit " + GameConstants.Level2LockNum / 10, Image("/DifficultTip/2"));
		Assert.Equal("Tip Digit " + GameConstants.Level2LockNum % 10, Image("/DifficultTip/3"));
		host.Run("tap /DifficultTip/ButtonBack", "wait 0.5");
		Assert.Equal(40, Y("DifficultTip"));

		// With 3500 coins, buying world 2 takes KEnterBigLevel2, sets Level2Enter, hides the first
		// lock and lifts the tip.
		host.Run("tap /Animation Planes/Selector", "wait 0.5", "tap /DifficultTip/ButtonLevel2", "wait 0.5");
		Assert.Equal(40, Y("DifficultTip"));
		Assert.False(Shown(Lock + "1"));
		Assert.Equal(3500 - GameConstants.KEnterBigLevel2, Coins());
		Assert.Equal(1, PlayerPrefs.GetInt("Level2Enter"));

		host.Run("tap /Animation Planes/Selector", "wait 1");
		Assert.Equal(GameConstants.KScreenLevel, Application.loadedLevel);
		// Worlds count from 0 here, so world 2 is 1.
		Assert.Equal(1, GameConstants.KBigLevel);
		// back from the level select the selector's animation turns to world 2, now open
		host.Run("key Escape", "wait 1.5");
		Assert.Equal(GameConstants.KScreenStage, Application.loadedLevel);
		Assert.Equal("Title 2", Image(Title));
		host.Run("tap /Animation Planes/Back/Label", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelSelectScrollsSellsALevelAndGoesBack()
	{
		// No stars and 600 coins. The first thumbnail is drawn beside a locked one.
		Host host = Open(GameConstants.KScreenLevel, 600, 0);
		Assert.True(Drawn("Background/Level1/Level Menu/thumb1") && Drawn("Level Lock"));

		// After the drag, a click at the screen centre hits the locked level now in the middle and
		// opens its tip. Its price fits one digit, so the second digit plane is hidden.
		host.Run("drag 700 240 100 240", "wait 0.5", "click 400 240", "wait 0.5");
		Assert.Equal(0, Y("DifficultTip"));
		Assert.Equal("Tip Digit 3", Image("/DifficultTip/Number31"));
		Assert.False(Shown("/DifficultTip/Number32"));
		host.Run("tap /DifficultTip/ButtonBack", "wait 0.5");
		Assert.Equal(40, Y("DifficultTip"));
		Assert.True(Drawn("Level Lock"));

		// Buying the small offer takes KLittleLevel coins. In save.dat, Easy 1 turns Complete,
		// Easy 2 opens as NotComplete and Easy 3 stays Locked.
		host.Run("click 400 240", "wait 0.5", "tap /DifficultTip/ButtonLittlelevel2", "wait 0.5");
		Assert.Equal(600 - GameConstants.KLittleLevel, Coins());
		Assert.Equal(GameLevelStatus.Complete, Status("Easy", 1));
		Assert.Equal(GameLevelStatus.NotComplete, Status("Easy", 2));
		Assert.Equal(GameLevelStatus.Locked, Status("Easy", 3));
		Assert.True(Drawn("Background/Level1/Level Menu/thumb3"));

		host.Run("tap /Animation Planes/Back/Label", "wait 1");
		Assert.Equal(GameConstants.KScreenStage, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WorldsOpenWhenLevelStarReachesTheirLockNumbers()
	{
		int l2 = GameConstants.Level2LockNum, l3 = GameConstants.Level3LockNum;
		// Each count sits just below or exactly at a lock number. The expected title is the
		// highest world that count opens.
		int[] stars = { l2 - 1, l2, l3 - 1, l3 };
		string[] titles = { "Title 1", "Title 2", "Title 2", "Title 3" };
		Host host = null;
		for (int i = 0; i < stars.Length; i++)
		{
			// Each pass opens on a fresh data folder, so no purchase or star carries between
			// passes.
			host = Open(GameConstants.KScreenStage, 0, stars[i]);
			Assert.Equal(stars[i] < l2, Shown(Lock + "1"));
			Assert.Equal(stars[i] < l3, Shown(Lock + "2"));
			Assert.Equal(titles[i], Image(Title));
		}
		// After the loop the stars equal Level3LockNum, which the two planes show as tens and
		// units.
		Assert.Equal("Digit " + l3 / 10, Image(Star + "1"));
		Assert.Equal("Digit " + l3 % 10, Image(Star + "2"));
		host.Run("key Escape", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
	}

	[Fact]
	public void AWorldWithTooFewCoinsOffersTheShop()
	{
		// Two drags reach world 3, and the tap opens its tip.
		string[] toWorld3 = { "drag 700 250 100 250", "wait 1", "drag 700 250 100 250", "wait 1", "tap /Animation Planes/Selector", "wait 0.5" };
		Host host = Open(GameConstants.KScreenStage, GameConstants.KEnterBigLevel3 - 1, 0);
		host.Run(toWorld3);
		// left with Escape while the tip is up, the world select shows it again when entered again
		host.Run("key Escape", "wait 1", "tap /Animation Planes/Menu/Play", "wait 1.5");
		Assert.Equal(GameConstants.KScreenStage, Application.loadedLevel);
		host.Run(toWorld3);
		Assert.Equal("Title 3", Image(Title));
		Assert.Equal(0, Y("DifficultTip"));
		// World 3's lock number is shown with a hundreds digit on plane 1.
		Assert.Equal("Tip Digit " + GameConstants.Level3LockNum / 100, Image("/DifficultTip/1"));
		host.Run("tap /DifficultTip/ButtonLevel3", "wait 0.5");
		Assert.Equal(40, Y("DifficultTip"));
		// The dialog sits at height 0 when shown and 60 when dismissed.
		Assert.Equal(0, Y("DialogPrefab"));
		Assert.StartsWith("Would you want", GameObject.Find("/DialogPrefab/Word").GetComponent<TextMesh>().text);
		Assert.Equal(GameConstants.KEnterBigLevel3 - 1, Coins());
		Assert.Equal(4, GameConstants.KMenuShopBackScene);	// the Shop returns to the world select

		host.Run("tap /DialogPrefab/No", "wait 0.5");
		Assert.Equal(60, Y("DialogPrefab"));
		Assert.True(Shown(Lock + "2"));
		host.Run("tap /Animation Planes/Selector", "wait 0.5", "tap /DifficultTip/ButtonLevel3", "wait 0.5", "tap /DialogPrefab/Yes", "wait 1");
		Assert.Equal(GameConstants.KScreenShop, Application.loadedLevel);
		// Going to the Shop does not buy the world.
		Assert.Equal(0, PlayerPrefs.GetInt("Level3Enter"));
		host.Run("key Escape", "wait 1");
		Assert.Equal(GameConstants.KScreenStage, Application.loadedLevel);
	}

	[Fact]
	public void LevelOffersWithTooFewCoinsOfferTheShop()
	{
		// One coin short of the small level offer.
		Host host = Open(GameConstants.KScreenLevel, GameConstants.KLittleLevel - 1, 0);
		host.Run("click 700 240", "wait 0.5", "tap /DifficultTip/ButtonLittlelevel2", "wait 0.5");
		Assert.Equal(40, Y("DifficultTip"));
		Assert.Equal(0, Y("DialogPrefab"));
		Assert.Equal(5, GameConstants.KMenuShopBackScene);	// the Shop returns to the level select
		// The refused offer takes no coins and leaves the level locked.
		Assert.Equal(GameLevelStatus.Locked, Status("Easy", 1));

		host.Run("tap /DialogPrefab/No", "wait 0.5", "click 700 240", "wait 0.5");
		Assert.Equal(60, Y("DialogPrefab"));
		Assert.Equal(0, Y("DifficultTip"));
		host.Run("tap /DifficultTip/ButtonBiglevel2", "wait 0.5", "tap /DialogPrefab/Yes", "wait 1");
		Assert.Equal(GameConstants.KScreenShop, Application.loadedLevel);
		// The big offer also sends a player without enough coins to the Shop, and the coin count
		// stays where it was.
		Assert.Equal(GameConstants.KLittleLevel - 1, Coins());
		host.Run("key Escape", "wait 1");
		Assert.Equal(GameConstants.KScreenLevel, Application.loadedLevel);
	}

	[Fact]
	public void LevelsOpenAfterOneIsCompletedOrAllAreBought()
	{
		// Exactly KAllLevel coins, which buying every level spends down to 0.
		Host host = Open(GameConstants.KScreenLevel, GameConstants.KAllLevel, 0);
		GameLevelManager levels = Engine.FindScript<GameLevelManager>();
		// Completes Easy level 0 through the manager instead of through a match.
		levels.SetCurGameLevel((levels.GetGameLevel()[0] as LArray)[0] as GameLevelInfo);
		levels.OnCurrentLevelComplete();

		// back in the level select: level 2 is open and in the middle, level 3 still locked
		host = Play.Restart(GameConstants.KScreenLevel);
		// The restart above keeps the same data folder, so the level select reads the completion
		// saved in save.dat.
		host.Run("wait 1");
		Assert.True(Drawn("Background/Level1/Level Menu/thumb2"));
		Assert.False(Drawn("Background/Level1/Level Menu/thumb3"));
		host.Run("click 700 240", "wait 0.5");
		Assert.Equal("Tip Digit 3", Image("/DifficultTip/Number31"));

		host.Run("tap /DifficultTip/ButtonBiglevel2", "wait 1");
		Assert.Equal(0, Coins());
		// Buying all Easy levels completes each of them and opens Normal level 0.
		for (int i = 0; i < GameConstants.KMaxLevel; i++) Assert.Equal(GameLevelStatus.Complete, Status("Easy", i));
		Assert.Equal(GameLevelStatus.NotComplete, Status("Normal", 0));
		Assert.Equal(GameLevelStatus.Locked, Status("Normal", 1));

		// the last level is in the middle now; it starts the match
		host.Run("click 400 240", "wait 1");
		Assert.Equal(GameConstants.KScreenGame, Application.loadedLevel);
		// Starting the match records the centred level in save.dat as lastlevel.
		Assert.Contains("lastlevel=Easy|17", File.ReadAllLines(Path.Combine(Play.DataDir, "save.dat")));
	}
}
