using System.IO;
using UnityEngine;
using Xunit;

// The Shop and Free coins jobs through the Player, then the rules they rest on: enough and
// too few coins for an item, a dress and the bag; the bag's cap at level 5; billing refused unless paid;
// the tab shown and the way back by the scene that opened the shop.
public class ShopTests
{
	const string Item = "/ShopMenu/Item Element(Clone)/";
	const string Dress = "/ShopMenu/Dress Element(Clone)/";
	const string Gold = "/ShopMenu/Gold Element(Clone)/";
	const string Dialog = "/DialogPrefab(Clone)/";

	static string Text(string path) { return GameObject.Find(path).GetComponent<TextMesh>().text; }
	static string Image(string path) { return GameObject.Find(path).renderer.material.mainTexture.name; }
	static bool Shown(string path) { return GameObject.Find(path).renderer.enabled; }
	/// <summary>
	/// A missing key reads as 0.
	/// </summary>
	static int Pref(string key) { return PlayerPrefs.GetInt(key, 0); }

	// The Shop as the scene `backScene` opens it (GameConstants.KMenuShopBackScene), with these coins.
	static Host Shop(int coins, int backScene, int packLevel = 2)
	{
		// These statics outlive a single test, so each Shop resets the back scene, the selected
		// element and the Free coins flag rather than keep the last test's values.
		GameConstants.KMenuShopBackScene = backScene;
		GameConstants.KMenuShopSelectElement = 0;
		GameConstants.KMenuComeFromFreeCoins = 0;
		// The prefs are written after Start and before Restart, so the Shop that Restart loads
		// reads these coins and this bag level.
		Play.Start(GameConstants.KScreenAbout);
		PlayerPrefs.SetInt("TotalCoin", coins);
		PlayerPrefs.SetInt("PackLevel", packLevel);
		return Play.Restart(GameConstants.KScreenShop);
	}

	[Fact]
	public void ShopSellsAnItemRefusesUnpaidGoldAndGoesBackHome()
	{
		Host host = Shop(1200, 0);
		Assert.Equal("item on", Image("/Animation Planes/Item"));
		Assert.Equal("1200", Text(Item + "Total Gold"));
		// 1200 - 1000 leaves 200.
		host.Run("tap " + Item + "List/Row 1", "tap " + Item + "Buy");	// Blink, 1000
		Assert.Equal("1", Text(Item + "List/Row 1/Count"));
		Assert.Equal("200", Text(Item + "Total Gold"));
		Assert.Equal(1, Pref("BlinkNum"));
		Assert.Equal(200, Pref("TotalCoin"));

		host.Run("tap /Animation Planes/Gold", "tap " + Gold + "List/Row 2/Buy");
		Assert.Contains("1000 gold", Text(Dialog + "Word"));
		host.Run("tap " + Dialog + "Yes", "wait 0.2");
		Assert.Equal(200, Pref("TotalCoin"));	// the billing stand-in did not pay
		Assert.Equal("200", Text(Gold + "Total Gold"));

		host.Run("tap /Animation Planes/GoldEleBack", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FreeCoinsOfferAsksTheWallAndGoesBackWhereItCameFrom()
	{
		Host host = Shop(100, 0);
		host.Run("tap /Animation Planes/Gold", "tap " + Gold + "List/Row 0/Buy", "wait 1");
		Assert.Equal(GameConstants.KScreenFreeCoins, Application.loadedLevel);
		Assert.False(Shown("/Offers/Offer 2/Select"));
		host.Run("tap /Offers/Offer 2");
		Assert.True(Shown("/Offers/Offer 2/Select"));
		Assert.Equal(100, Pref("TotalCoin"));	// the offer wall granted nothing
		AndroidPlugin.SetGranting(true);
		host.Run("tap /Offers/Offer 2");
		// Offer 2 adds 2000 once the wall grants: 100 + 2000 = 2100.
		Assert.Equal(2100, Pref("TotalCoin"));

		host.Run("tap /Animation Planes/Back", "wait 1");	// back to the Shop, on the Gold tab
		Assert.Equal(GameConstants.KScreenShop, Application.loadedLevel);
		Assert.Equal("2100", Text(Gold + "Total Gold"));

		// Coming from the Shop, Back returned to the Shop, and with this value it goes Home.
		GameConstants.KMenuFreeCoinsBackScene = 1;	// as Home's Free coins button sets it
		host = Play.Restart(GameConstants.KScreenFreeCoins);
		host.Run("tap /Animation Planes/Back", "wait 1");
		Assert.Equal(GameConstants.KScreenHome, Application.loadedLevel);
	}

	[Fact]
	public void TooFewCoinsForAnItemAskForGoldYesOpensGoldNoGoesBack()
	{
		Host host = Shop(1400, 0);
		// 1400 is below 1500, so no coins move and the dialog opens.
		host.Run("tap " + Item + "List/Row 0", "tap " + Item + "Buy");	// Angel Wings, 1500
		Assert.Equal("would you want to get \nmore gold coins?", Text(Dialog + "Word"));
		Assert.Equal("0", Text(Item + "List/Row 0/Count"));
		host.Run("tap " + Item + "List/Row 2");	// the dialog holds the shop
		Assert.Equal("item preview 0", Image(Item + "Preview"));

		host.Run("tap " + Dialog + "No", "tap " + Item + "List/Row 2");
		Assert.Null(GameObject.Find("DialogPrefab(Clone)"));
		Assert.Equal("item preview 2", Image(Item + "Preview"));
		Assert.Equal(1400, Pref("TotalCoin"));

		host.Run("tap " + Item + "List/Row 0", "tap " + Item + "Buy", "tap " + Dialog + "Yes");
		Assert.Equal("gold on", Image("/Animation Planes/Gold"));
		Assert.NotNull(GameObject.Find(Gold + "List/Row 0"));
	}

	[Fact]
	public void DressBuysAndIsOwnedOrAsksForGold()
	{
		Host host = Shop(2500, 0);
		// 2500 - 1000 leaves 1500, too few for the 2000 Einstein.
		host.Run("tap /Animation Planes/Dress", "tap " + Dress + "List/Row 1");	// Red Cloud, 1000
		Assert.Equal(1, Pref("DefaultNum"));	// the default dress is owned
		Assert.False(Shown(Dress + "List/Row 1/Owned"));
		host.Run("tap " + Dress + "Buy");
		Assert.True(Shown(Dress + "List/Row 1/Owned"));
		Assert.Equal("buy owned", Image(Dress + "Buy"));
		Assert.Equal(1, Pref("RedCloudNum"));
		Assert.Equal("1500", Text(Dress + "Total Gold"));

		host.Run("tap " + Dress + "List/Row 2", "tap " + Dress + "Buy");	// Einstein, 2000
		Assert.NotNull(GameObject.Find(Dialog + "Word"));
		Assert.False(Shown(Dress + "List/Row 2/Owned"));
		Assert.Equal(1500, Pref("TotalCoin"));

		// level 7 done in another dress and still the current one: the dress tab has no match to ask
		File.WriteAllLines(Path.Combine(Play.DataDir, "save.dat"), new[] { "version=1.1", "neverplay=False", "lastlevel=Easy|6", "levelstatus=Easy|6|2|1|3|500|0" });
		// The save is written before the restart, so the new Shop reads it when the Dress tab is
		// opened.
		host = Play.Restart(GameConstants.KScreenShop);
		host.Run("tap /Animation Planes/Dress");
		Assert.Empty(Engine.Errors);
		Assert.True(Shown(Dress + "List/Row 1/Owned"));
	}

	[Fact]
	public void BagRisesALevelForItsPriceUpToFive()
	{
		Host host = Shop(1500, 0);
		// A drag of 450 - 198 = 252 pixels moves the list three rows, so on-screen Row 3 is item
		// 6.
		host.Run("drag 450 450 450 198", "tap " + Item + "List/Row 3");	// scrolled 3 rows: the bag
		Assert.Equal("item preview 6", Image(Item + "Preview"));
		host.Run("tap " + Item + "Buy");
		// 1500 - 1000 leaves 500, below the next price of 2500, so the second Buy asks for gold.
		Assert.Equal(3, Pref("PackLevel"));
		Assert.Equal(500, Pref("TotalCoin"));
		Assert.Equal("2500", Text(Item + "List/Row 6/Price"));
		host.Run("tap " + Item + "Buy");
		Assert.NotNull(GameObject.Find(Dialog + "Word"));
		Assert.Equal(3, Pref("PackLevel"));

		// From level 4 with 5000 coins, the last rise costs 5000 - 1000 = 4000.
		host = Shop(5000, 0, 4);
		host.Run("drag 450 450 450 198", "tap " + Item + "List/Row 3", "tap " + Item + "Buy");
		Assert.Equal(5, Pref("PackLevel"));
		Assert.Equal(1000, Pref("TotalCoin"));
		Assert.True(Shown(Item + "List/Row 6/Level 3"));
		Assert.Equal("buy max", Image(Item + "Buy"));
		host.Run("tap " + Item + "Buy");	// at the cap the button does nothing
		Assert.Equal(5, Pref("PackLevel"));
		Assert.Equal(1000, Pref("TotalCoin"));
		Assert.Null(GameObject.Find("DialogPrefab(Clone)"));
	}

	[Fact]
	public void BillingPaysOnlyWhenATestSetsItTo()
	{
		Host host = Shop(0, 0);
		host.Run("tap /Animation Planes/Gold", "tap " + Gold + "List/Row 4/Buy", "tap " + Dialog + "Yes");
		Assert.Equal(0, Pref("TotalCoin"));
		Assert.Equal(0, Pref("HaveGotCoin"));

		AndroidPlugin.SetPaying(true);
		host.Run("tap " + Gold + "List/Row 4/Buy", "tap " + Dialog + "Yes");	// 12000 gold
		Assert.Equal(12000, Pref("TotalCoin"));
		// HaveGotCoin rises only with coins that billing paid for, here 0 + 12000.
		Assert.Equal(12000, Pref("HaveGotCoin"));
		Assert.Equal("12000", Text(Gold + "Total Gold"));
		host.Run("tap " + Gold + "List/Row 1/Buy");	// remove ads
		Assert.DoesNotContain("coins", Text(Dialog + "Word"));
		host.Run("tap " + Dialog + "Yes");
		Assert.Equal(1, Pref("AD"));
		Assert.False(GameConstants.EnableAd());
	}

	[Fact]
	public void ShopOpensTheTabAndGoesBackByTheSceneThatOpenedIt()
	{
		// Back scene 4 returns to Stage, and 5 returns to Level.
		Host host = Shop(0, 4);	// World select's offer: the Gold tab, Escape back to World select
		Assert.NotNull(GameObject.Find(Gold + "List/Row 0"));
		host.Run("key Escape", "wait 1");
		Assert.Equal(GameConstants.KScreenStage, Application.loadedLevel);

		host = Shop(0, 5);
		host.Run("tap /Animation Planes/GoldEleBack", "wait 1");
		Assert.Equal(GameConstants.KScreenLevel, Application.loadedLevel);

		// With back scene 2, element 3 opens the Dress tab with Row 2 selected, and the Shop sets
		// the element back to 0 once it has read it.
		GameConstants.KMenuShopBackScene = 2;	// the dress room's Einstein
		GameConstants.KMenuShopSelectElement = 3;
		host = Play.Restart(GameConstants.KScreenShop);
		Assert.Equal("dress on", Image("/Animation Planes/Dress"));
		Assert.True(Shown(Dress + "List/Row 2/Select"));
		Assert.Equal(0, GameConstants.KMenuShopSelectElement);
	}
}
