using UnityEngine;

public static class GameConstants {
	// Version
	public static bool IsLiteVersion() {
		return false;
	}

	// Ads are shown until "removead" is bought (DifficultTipLevelCtrl.SetBuySuccess sets PlayerPrefs "AD" to 1)
	public static bool EnableAd() {
		return PlayerPrefs.GetInt("AD", 0) != 1;
	}

	public static bool	IsSupportBilling = false;

	// Levels
	public const int	KMaxLevel = 18;
	public const int	KLiteAvailLevel = 6;
	public const int	KSurvivalCheckPointLength = 1000;
	public const int	KPowerUpSpeedUpLevel = 3;
	public const int	KPowerUpDoubleJumpLevel = 6;

	// Worlds (difficulties): current world and the stars that open worlds 2 and 3
	public static int	KBigLevel = 0;
	public static int	Level2LockNum = 30;		// StartMenu: IsSupportBilling ? 54 : 30
	public const int	Level3LockNum = 108;
	public static float	OpenBigLevel2 = 0;
	public static int	DifficultTipTimes = 0;

	// Achievements
	public const int	KAchieveS1EasyComplete = 0;
	public const int	KAchieveS1NormalComplete = 1;
	public const int	KAchieveS1HardComplete = 2;
	public const int	KAchieveS1Survival8000 = 3;

	// Dresses, in DressRoom's order; a key names "Chicken Dress/<key>", the child "chicken_<key>" and PlayerPrefs "<key>Num"
	public const int	KDressCount = 6;
	public const int	KDressItemNone = 0;
	public const int	KDressItemIndian = 1;
	public const int	KDressItemDoctor = 2;
	public const int	KDressItemAmerica = 3;
	public const int	KDressItemChina = 4;
	public const int	KDressItemJapan = 5;
	public static readonly string[]	KDressKeys = { "Default", "RedCloud", "Einstein", "HHogan", "Qian", "Wasabi" };

	// Equipment, in DressRoom's item order (CtrlPackage(itemId + 1))
	public const int	KEquipmentWing = 1;
	public const int	KEquipmentBlink = 2;
	public const int	KEquipmentFuel = 3;
	public const int	KEquipmentSuction = 4;
	public const int	KEquipmentTime = 5;
	public const int	KEquipmentRocket = 6;

	// Item effects (seconds)
	public const float	KItemBoosterEffectDuration = 10;
	public const float	KItemBoosterEffectGoneWarningAhead = 3;
	public const float	KBoxValueDuration = 10;
	public const float	KFuelDuration = 5;

	// Prices (coins)
	public const int	KTimeToolPrice = 500;
	public const int	KLittleLevel = 500;
	public const int	KLittleLevel3 = 800;
	public const int	KAllLevel = 5000;
	public const int	KAllLevel3 = 8000;
	public const int	KEnterBigLevel2 = 3000;
	public const int	KEnterBigLevel3 = 5000;

	// Online
	public const string	KGold = "gold";
	public const string	RateAddress = "market://details?id=com.obvato.chickenrun";

	// Screen resolution profiles (Utils.GetScreenResProfile), an index into the KUI arrays
	public const int	KScreenRes320480 = 0;
	public const int	KScreenRes640960 = 1;
	public const int	KScreenRes7681024 = 2;
	public static readonly float[]	KUIBackPosX = { -12.5f, -12.5f, -11f };
	public static readonly float[]	KUIStageDifficultyPosX = { 11f, 11f, 9.5f };

	// Scene indices; scene 0 is the splash (advertisement_handle). Stage, Level and Game follow each other:
	// the menus show the loading info for KScreenStage <= scene <= KScreenGame
	public const int	KScreenHome = 1;
	public const int	KScreenStage = 2;
	public const int	KScreenLevel = 3;
	public const int	KScreenGame = 4;
	public const int	KScreenShop = 5;
	public const int	KScreenOption = 6;
	public const int	KScreenAbout = 7;
	public const int	KScreenFreeCoins = 8;

	// Where the Shop and Free coins go back to (ShopMenu.BackScene, MenuFreeCoins)
	public static int	KMenuShopBackScene = 0;
	public static int	KMenuShopSelectElement = 0;
	public static int	KMenuComeFromFreeCoins = 0;
	public static int	KMenuFreeCoinsBackScene = 1;

	// Menu ids
	public const int	KMenuBack = 1;
	public const int	KMenuClose = 2;
	public const int	KMenuNext = 3;
	public const int	KMenuRun = 4;
	public const int	KMenuResume = 5;
	public const int	KMenuPause = 6;
	public const int	KMenuRestart = 7;
	public const int	KMenuRestartOnComplete = 8;
	public const int	KMenuLevelMenu = 9;
	public const int	KMenuNextLevel = 10;
	public const int	KMenuAchieveCard = 11;
	public const int	KMenuKnowAndClose = 12;
	public const int	KMenuContinue = 13;
	public const int	KMenuPlay = 14;
	public const int	KMenuOption = 15;
	public const int	KMenuAbout = 16;
	public const int	KMenuShop = 17;
	public const int	KMenuFreeCoins = 18;
	public const int	KMenuOnline = 19;
	public const int	KMenuMusicOn = 20;
	public const int	KMenuMusicOff = 21;
	public const int	KMenuSfxOn = 22;
	public const int	KMenuSfxOff = 23;
	public const int	KMenuEraseData = 24;
	public const int	KMenuShareFacebook = 25;
	public const int	KMenuShareTwitter = 26;
	public const int	KMenuLeaderboard = 27;
	public const int	KMenuAchievements = 28;
	public const int	KMenuShopBack = 29;
	public const int	KMenuShopItem = 30;
	public const int	KMenuShopDress = 31;
	public const int	KMenuShopGold = 32;
	public const int	KMenuShopBuy = 33;
	public const int	KMenuShopSelect = 34;
	public const int	KMenuShopScrollBarBtn = 35;
	// range bases: + dress index, + equipment index, + package slot
	public const int	KMenuDressItem = 100;
	public const int	KMenuEquipmentItem = 200;
	public const int	KMenuPackage = 300;
	// StageMenu: every id >= KMenuStage is a world, so it stays above all the others
	public const int	KMenuStage = 1000;

	// Device dialog ids
	public const int	KMsgConfirmEraseData = 1;
	public const int	KMsgUnlockNormal = 2;
	public const int	KMsgEasyAllComplete = 3;
	public const int	KMsgUnlockHardAndSurvival = 4;
	public const int	KMsgUnlockHard = 5;
	public const int	KMsgUnlockSurvival = 6;
	public const int	KMsgNormalAllComplete = 7;
	public const int	KMsgHardAllComplete = 8;
	public const int	KMsgUnlockNewDress = 10;	// + dress index
}
