/*
 * Runs one play session of the runner game as a state machine over Status, passing each state
 * change on to the character controller, platform and item generators, HUD, background, timer and
 * music. SetStatus is the hub: menu commands, deaths, pickups and character updates all end there,
 * and MainMenu, Complete and Renew each reset a different part of the scene. Score is the
 * character's rounded distance past matchStartPoint, and time counts down in Update. Collected
 * stars build up in the static starNum until a flush adds them to the TotalCoin and HaveGotCoin
 * prefs and zeroes it, and delayed work is scheduled on the Timer and finished in OnTimer.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class GameLogic : MonoBehaviour {
	public GameLevelManager gameLevelManager;
	public GameSettingManager gameSettingManager;
	public LevelAttributes levelAttributes;
	public GameObject character;
	public PlatformGenerator platformGenerator;
	public PlatformItemGenerator platformItemGenerator;
	/// <summary>
	/// Inspector-assigned ScreenControl, used only when a match starts and when RenewMatch disables
	/// it; screenControl, found by path in Awake, handles every other screen-control call.
	/// </summary>
	public ScreenControl screenConrol;
	/// <summary>
	/// Match state; its initializer makes every load begin at MainMenu, and OnCharacterStatusUpdate
	/// compares it by numeric enum order.
	/// </summary>
	[NonSerialized]
	public Status status = Status.MainMenu;

	public GameObject dressRoomPrefab;
	/// <summary>
	/// Both rooms are instances of dressRoomPrefab; itemRoom is the one created with
	/// isEquipmentFlag set.
	/// </summary>
	private DressRoom dressRoom;
	private DressRoom itemRoom;

	private MatchInfo matchInfo;
	private ScreenControl screenControl;
	private ScreenEffect screenEffect;
	
	/// <summary>
	/// Spawn point used by SetStatus(MainMenu, 1); restarts and level advances spawn at
	/// characterRenewPoint instead.
	/// </summary>
	public Vector2 characterHomePoint = new Vector2(4f, 1f);
	public Vector2 characterRenewPoint = new Vector2(54, 17);
	public Vector2 platformStartPoint = new Vector2(79, 16);
	/// <summary>
	/// Its x is the zero of the distance score and of the mountain animation.
	/// </summary>
	public Vector2 matchStartPoint = new Vector2(60, 16);
	public int lifeLeft = 3;
	/// <summary>
	/// Seconds left, counted down in Update while the match runs, and squared into the completion
	/// bonus in LevelComplete.
	/// </summary>
	private float timeLeft;
	private int score;
	private int giftCollected;
	private GameAddonManager gameAddonManager;
	
	public bool showGUI = true;

	/// <summary>
	/// Static, so it survives scene loads; it is zeroed in Start and after every flush into prefs,
	/// so stars are not credited twice.
	/// </summary>
	[NonSerialized]
	public static int starNum = 0;
	
	public GameObject[] gameItemPrefabs;
	private bool generateGiftItem;
	
	public GameObject fxMatchEndChickenHenPrefab;
	private GameObject fxMatchEndChickenHen;
	
	public GameObject popupCompletePrefab;
	private PopupPause popupPause;
	private PopupComplete popupComplete;
	
	private PlatformerController platformer;
	/// <summary>
	/// -1 means no scene transition is pending; GotoScene ignores calls while it is set.
	/// </summary>
	private int nextScene = -1;
	private BackgroundManager background;
	private Timer timer;
	private AudioController bgMusic;
	private ScreenOrientation orientation = (ScreenOrientation)(-1);
	
	/// <summary>
	/// When set, the next death costs no life; OnDeath clears it either way.
	/// </summary>
	public bool TimeToolFlag = false;

	/// <summary>
	/// Finds scene singletons by hierarchy path and caches sibling components, so these objects
	/// must exist before Start and the other handlers run.
	/// </summary>
	public virtual void Awake() {
		matchInfo = GameObject.Find("/Screen Item/Match Info").GetComponent<MatchInfo>();
		matchInfo.Hide();
		
		screenControl = GameObject.Find("/Screen Item/Screen Control").GetComponent<ScreenControl>();
		screenEffect = GameObject.Find("/Screen Item/Screen Effect").GetComponent<ScreenEffect>();
		popupPause = GameObject.Find("/Screen Item/Popup Pause").GetComponent<PopupPause>();
		popupPause.Hide();
		
		platformer = character.GetComponent<PlatformerController>();
		background = GameObject.Find("/Main Camera/Background Manager").GetComponent<BackgroundManager>();
		timer = GetComponent<Timer>();
		bgMusic = GetComponent<AudioController>();
		gameAddonManager = GetComponent<GameAddonManager>();
		AndroidPlugin.ShowHideAdBanner(false);
	}

	public virtual void ReplayBgMusic() {
		if (gameSettingManager.IsMusicEnabled()) {
			bgMusic.Play();
		} else {
			bgMusic.Stop();
		}
	}
	
	/// <summary>
	/// Resets to the menu with a home-point spawn, then picks music and theme from the current
	/// level.
	/// </summary>
	public virtual void Start() {
		Utils.AccumulateScreenEnter(GameConstants.KScreenGame);
		
		SetStatus(Status.MainMenu, 1);
		background.SetTheme(gameLevelManager.GetCurGameLevel().level);
		
		GameLevelInfo curInfo = gameLevelManager.GetCurGameLevel();
		
		// Publishes the difficulty's integer value in a global so other components can read the
		// current big level.
		GameConstants.KBigLevel = (int) curInfo.difficulty;
		
		// Easy and Normal get their own tracks; every other difficulty, Survival included, uses
		// the hard track.
		bgMusic.SetClip(Resources.Load((curInfo.difficulty == GameDifficulty.Easy) ? "Music Sfx/game bg easy" : ((curInfo.difficulty == GameDifficulty.Normal) ? "Music Sfx/game bg normal" : "Music Sfx/game bg hard")) as AudioClip);
		
		if (gameSettingManager.IsMusicEnabled()) {
			bgMusic.Play();
		} else {
			bgMusic.Stop();
		}
		
		Utils.PlaySfx("jump", 0f);	// preload
		
		nextScene = -1;
		screenEffect.FlashOff("black", 0.5f);
		
		// Clears the per-session tip counter that RenewMatch uses and discards stars left over
		// from an earlier session.
		GameConstants.DifficultTipTimes = 0;
		starNum = 0;
	}
	
	public virtual void Update() {
		// Clamping to zero keeps the check true, so the HUD keeps refreshing at 0 (e.g. 0.01 left
		// with a 0.02 step gives 0, never -0.01).
		if (status == Status.Start && timeLeft >= 0) {
			UpdateTime(Mathf.Max(0, timeLeft - Time.deltaTime));
		}
		
		if (!showGUI)
			return;
		
		// Back Button
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (screenControl.IsShowingHelp()) {
				Utils.PlaySfx("click", 1.0f);
				screenControl.Execute(GameConstants.KMenuClose);
			} else if (popupPause.IsShown()) {
				Utils.PlaySfx("click", 1.0f);
				popupPause.Execute(GameConstants.KMenuResume);
			} else if (status == Status.MainMenu || status == Status.Renew) {
				Utils.PlaySfx("click", 1.0f);
				OnMenuCommand(GameConstants.KMenuLevelMenu);
			} else if (status == Status.Start) {
				Utils.PlaySfx("click", 1.0f);
				OnMenuCommand(GameConstants.KMenuPause);
			}
		}
		
	}

	/// <summary>
	/// Makes the screen follow the device between the two landscape sides and ignores portrait and
	/// flat orientations.
	/// </summary>
	public virtual void FixedUpdate ()
	{
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
	}

	public virtual void Reset() {
		SetStatus(Status.MainMenu, 1);
		ReplayBgMusic();
	}

	/// <summary>
	/// Spends a life unless the time tool was active; with lives left the character is revived in
	/// place and the ready countdown restarts.
	/// </summary>
	public virtual void OnDeath() {
		if (!TimeToolFlag) {
			lifeLeft--;
		}
        TimeToolFlag = false;
		
		if (lifeLeft <= 0) {
			RenewMatch();
		} else {
			UpdateRemainLife(lifeLeft);
			PlatformerController controller = character.GetComponent(typeof(PlatformerController)) as PlatformerController;
			controller.SetStatus(CharacterStatus.SaveLife);
			// The true flag is passed only on this revive path, while normal movement updates pass
			// false.
			levelAttributes.UpdateInMatchBoundary(character.transform.position, true);
			
			matchInfo.ReadyCountDown();
		}
	}

	/// <summary>
	/// Below level 17, a second failed run checks whether the next level is still locked and, if
	/// so, shows the difficulty tip and disables this object and the screen control; the match is
	/// renewed in every case.
	/// </summary>
	private void RenewMatch() {
		if (gameLevelManager.GetCurGameLevel().level < 17) {
			GameConstants.DifficultTipTimes ++;
			if (GameConstants.DifficultTipTimes >= 2) {
				GameLevelInfo curInfo = gameLevelManager.GetCurGameLevel();
				// Levels are stored per difficulty: the outer array is indexed by difficulty and
				// the inner one by level, so this reads the level after the current one.
				GameLevelInfo nextLevelInfo = (gameLevelManager.GetGameLevel()[(int)curInfo.difficulty] as UnityScript.Lang.Array)[curInfo.level + 1] as GameLevelInfo;
				if (nextLevelInfo.status == GameLevelStatus.Locked) {
					GameObject difficultTip = GameObject.Find("DifficultTip");
					difficultTip.transform.position = new Vector3(10, 3.5f, -9);
					(difficultTip.transform.GetComponent(typeof(DifficultTipLevelCtrl)) as DifficultTipLevelCtrl).bigLevel = (int)curInfo.difficulty;
					(difficultTip.GetComponent(typeof(DifficultTipLevelCtrl)) as DifficultTipLevelCtrl).SetLittleLevelGameNum(curInfo.level, curInfo.level + 1);
					screenConrol.active = false;
					gameObject.active = false;
					showGUI = false;
				}
				// The counter resets after the second failure whether or not the tip appeared, so
				// the tip can appear at most every second failure.
				GameConstants.DifficultTipTimes = 0;
			}
		}
		
		SetStatus(Status.Renew, 0);
	}
	
	/// <summary>
	/// Runs only from Start onward, excluding Complete, and ties scoring, the win and fall checks
	/// and the wing jump limit to the character's current position.
	/// </summary>
	public virtual void OnCharacterStatusUpdate(GameObject character) {
		GameLevelInfo info = gameLevelManager.GetCurGameLevel();
		Vector3 position = character.transform.position;
		
		if (status >= Status.Start && status != Status.Complete) {
			background.AnimateMountain(Mathf.Max(0f, position.x - matchStartPoint.x));
			// Being above the lowest platform counts as on course; with the wing used, the
			// character may drop up to 15 units below it and still score.
			if (position.y >= platformGenerator.GetLowestPosY() 
				|| (platformer.haveUseWingFlag && position.y >= platformGenerator.GetLowestPosY() - 15)) {
				levelAttributes.UpdateInMatchBoundary(position, false);
				
				// Score is the rounded x distance from matchStartPoint, e.g. x 160.6 with start 60
				// gives 101; UpdateScore ignores values that do not raise it.
				UpdateScore((int) Mathf.Round(position.x - matchStartPoint.x), false);

				// The status check ensures the switch to no-jump auto run and the hidden package
				// happen once, the first time the final safe position is passed.
				if (info.targetScore > 0
					&& position.x >= platformGenerator.GetFinalSafePos()
					&& platformer.GetStatus() != CharacterStatus.AutoRunNoJump) {
					// The character is about to enter the final blocky position
					platformer.SetStatus(CharacterStatus.AutoRunNoJump);
					screenControl.ShowPackage(false);
				}
				
				if (info.targetScore > 0 && score >= info.targetScore) {
					// level complete!
					SetStatus(Status.Complete, 0);
				}

				// A Survival run has no target score; each checkpoint crossed advances it in place
				// through AdvanceLevel.
				if (info.difficulty == GameDifficulty.Survival
					&& score >= info.checkPoint) {
					// Next level!
					AdvanceLevel();
				}
			} else if ((platformer.GetStatus() & CharacterStatus.AutoRun) == CharacterStatus.AutoRun) {
				// Masks the AutoRun bit, so any auto-running variant that falls below the
				// platforms is switched to a cliff fall.
				platformer.SetStatus(CharacterStatus.FallCliff);
			}
			// While the wing is active, jumps are limited to 2 at or above the highest platform
			// and raised to 1000 below it.
			if (platformer.haveUseWingFlag) {
				if (position.y >= platformGenerator.GetHighestPosY()) {
					platformer.jump.maxMultipleJumpCount = 2;
				}
				else {
					platformer.jump.maxMultipleJumpCount = 1000;
				}
			}
		}
	}
	
	/// <summary>
	/// Maps a menu id to a state change and returns whether it acted; unmatched ids, an unchanged
	/// dress or a failed level advance return false.
	/// </summary>
	public virtual bool OnMenuCommand(int id) {
		bool processed = false;
		
		if (id == GameConstants.KMenuNext) {
			ShowDressRoom(false);
			ShowItemRoom(true);
			processed = true;
		} else if (id == GameConstants.KMenuRun) {
			StartMatch();
			// StartMatch runs first, so the match is already started when the dress room's
			// equipment flag is cleared.
			dressRoom.isEquipmentFlag = false;
			processed = true;
		} else if (id == GameConstants.KMenuResume) {
			screenControl.ShowPackage(true);
			SetStatus(Status.Start, 0);
			processed = true;
		} else if (id == GameConstants.KMenuPause) {
			screenControl.ShowPackage(false);
			SetStatus(Status.Pause, 0);
			processed = true;
		} else if (id == GameConstants.KMenuRestart) {
			SetStatus(Status.Renew, 0);
			processed = true;
		} else if (id == GameConstants.KMenuRestartOnComplete) {
			screenControl.ShowPackage(false);
			SetStatus(Status.Renew, 0);
			gameLevelManager.ClearBestMatch();
			// ClearBestMatch runs before the HUD refresh so the refreshed display shows the
			// cleared value.
			UpdateMatchInfo();
			processed = true;
		} else if (id == GameConstants.KMenuLevelMenu) {
			SetStatus(Status.MainMenu, 0);
			gameLevelManager.SaveGameLevel();
			LevelSelector.isOtherComeInFlag = true;
			GotoScene(GameConstants.KScreenLevel);
			processed = true;
			
			// Stars are flushed here as well as in SetStatus, so leaving for the level menu
			// credits coins from a match still in progress.
			PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + starNum);
			PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + starNum);
			starNum = 0;
		} else if (id == GameConstants.KMenuNextLevel) {
			// Only a successful advance resets the scene, and param 2 spawns the character at the
			// renew point.
			if (AdvanceLevel()) {
				SetStatus(Status.MainMenu, 2);
				processed = true;
			}
		} else if (id >= GameConstants.KMenuDressItem &&  id < GameConstants.KMenuDressItem + GameConstants.KDressCount) {
			// The offset from KMenuDressItem indexes KDressKeys, e.g. KMenuDressItem + 2 selects
			// dress 2; choosing the dress already worn does nothing.
			int dressToken = id - GameConstants.KMenuDressItem;
			if (dressToken != platformer.GetDress()) {
				platformer.ChangeDress(GameConstants.KDressKeys[dressToken]);
				processed = true;
			}
		} else if (id == GameConstants.KMenuAchieveCard) {
		}
		
		return processed;
	}
	
	/// <summary>
	/// Static version of the star flush, for callers that hold no GameLogic instance.
	/// </summary>
	public static void SaveCoin()
	{
		PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + starNum);
		PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + starNum);
		starNum = 0;
	}

	/// <summary>
	/// On every third level (level 2, 5, 8 and so on, counting from zero) the GiveStar object is
	/// moved in front of the camera until the GiveStar pref is 1, and the completion popup is then
	/// skipped; every other case opens the popup.
	/// </summary>
	public virtual void showGiveStar(bool enableFlag) {
		if (enableFlag) {
			if (PlayerPrefs.GetInt("GiveStar") != 1
				&& ((gameLevelManager.GetCurGameLevel().level + 1) % 3 == 0)) {
				Vector3 cameraNowPos = GameObject.Find("Main Camera").transform.position;
				GameObject givestar = GameObject.Find("GiveStar");
				givestar.transform.position = new Vector3(cameraNowPos.x, cameraNowPos.y, -6);
				return;
			}
		}
		PromptAndShowCompletePopup();
	}
	
	/// <summary>
	/// Finishes the delayed actions this class schedules with timer.AddTimer.
	/// </summary>
	public virtual void OnTimer(TimerId id) {
		if (id == TimerId.KScreenTransitionDelay && nextScene >= 0) {
			StartCoroutine(LoadScene(nextScene));
		} else if (id == TimerId.KSwitchBackground) {
			GameLevelInfo info = gameLevelManager.GetCurGameLevel();
			if (info.difficulty == GameDifficulty.Survival) {
				background.SetTheme(info.checkPointComplete);
			} else {
				background.SetTheme(info.level);
			}
		} else if (id == TimerId.KMatchComplete) {
			showGiveStar(true);
		} else if (id == TimerId.KMatchCompleteAudio) {
			screenEffect.FlashOn("black", 0.8f);
			bgMusic.FadeOut(0.8f, true);
		} else if (id == TimerId.KMatchCompleteVideo) {
			bgMusic.Stop();
			
			GameLevelInfo info = gameLevelManager.GetCurGameLevel();
			// Each branch goes on through OnVideoDismiss, which restarts music and opens the star
			// prompt or completion popup.
			if (!GameConstants.IsLiteVersion() && gameLevelManager.IsCurLevelFinalLevel()) {
				OnVideoDismiss();
			} else if (gameLevelManager.IsAbilityDoubleJumpEnabled()) {
				OnVideoDismiss();
			} else if (gameLevelManager.IsAbilitySpeedUpEnabled()) {
				OnVideoDismiss();
			}
		}
	}
	
	/// <summary>
	/// Restores music to match the setting, shows the completion flow and fades the black overlay
	/// back in.
	/// </summary>
	public virtual void OnVideoDismiss() {
		if (gameSettingManager.IsMusicEnabled()) {
			bgMusic.Play();
		} else {
			bgMusic.Stop();
		}
		showGiveStar(true);
		screenEffect.FlashOff("black", 0.5f);
	}
	
	/// <summary>
	/// Gifts also require generateGiftItem to be set, and they are always disabled in Survival.
	/// </summary>
	public virtual bool IsGiftEnabled() {
		GameLevelInfo info = gameLevelManager.GetCurGameLevel();
		return generateGiftItem && (info.difficulty != GameDifficulty.Survival);
	}
	
	/// <summary>
	/// Plays the pickup popup, then applies the item: a Life adds one life, and a Booster turns on
	/// connecting platforms and a no-fall boosted run.
	/// </summary>
	public virtual void OnItemPickup(PlatformItemInfo info) {
		matchInfo.StartCoroutine(matchInfo.ItemPopup(info.type));
		
		if (info.type == PlatformItemType.Life) {
			lifeLeft ++;
			matchInfo.AddLife(lifeLeft);
		} else if (info.type == PlatformItemType.Booster) {
			platformGenerator.EnableConnectingPlatforms(true);
			platformer.SetStatus(CharacterStatus.AutoRunNoFallBoost);
		}
	}
	
	public virtual void PopupItem(int type) {
		// Box types are shifted by 2 to get the matching PlatformItemType for the popup, as in
		// BoxPickup.
		matchInfo.StartCoroutine(matchInfo.ItemPopup((PlatformItemType)(type + 2)));
	}
	
	/// <summary>
	/// Types 1 to 4 scale speed or jump height (2 or 0.5 for speed, 4 or 0.5 for height), 5 adds 50
	/// stars, 6 gives the booster and 7 a life; other types only show the popup.
	/// </summary>
	public virtual void BoxPickup(int type) {
		matchInfo.StartCoroutine(matchInfo.ItemPopup((PlatformItemType)(type + 2)));
		switch (type) {
			case 1:
				platformer.SetSpeedBoxValue(2f);
				break;
			case 2:
				platformer.SetSpeedBoxValue(0.5f);
				break;
			case 3:
				platformer.SetHeightBoxValue(4f);
				break;
			case 4:
				platformer.SetHeightBoxValue(0.5f);
				break;
			case 5:
				UpdateStarNum(50);
				break;
			case 6:
				platformGenerator.EnableConnectingPlatforms(true);
				platformer.SetStatus(CharacterStatus.AutoRunNoFallBoost);
				break;
			case 7:
				lifeLeft++;
				matchInfo.AddLife(lifeLeft);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Instantiates the prefab whose index equals the enum value and places it by local position
	/// under the item container; it returns null if that container is missing.
	/// </summary>
	public virtual GameObject AddGameItem(GameItem item, Vector2 position) {
		GameObject gameItemContainer = GameObject.Find("Game Item Container");
		if (gameItemContainer != null) {
			Vector3 offset = new Vector3();
			if (item == GameItem.MatchEnd) {
				offset = new Vector3(-0.4f, 0.3f, 0f);
			}
			GameObject gameItem = Instantiate(gameItemPrefabs[(int)item]) as GameObject;
			gameItem.transform.parent = gameItemContainer.transform;
			gameItem.transform.localPosition = offset + (Vector3) position;
			return gameItem;
		}
		return null;
	}
	
	public virtual int GetMatchScore() {
		return score;
	}
	
	public virtual Status GetStatus() {
		return status;
	}

	public virtual void WarningPopup() {
	}
	
	public virtual int GetCurDress() {
		return platformer.GetDress();
	}
	
	public virtual PlatformerController GetChickenController() {
		return platformer;
	}
	// ---------------------------
	
	private void SetStatus(Status status, int param) {
		// Stores the new state, then applies its side effects.
		GameLevelInfo info = gameLevelManager.GetCurGameLevel();
		this.status = status;
		if (status == Status.MainMenu) {
			// Survival's best run score is committed to bestScore before ClearBestMatch runs.
			if (info.difficulty == GameDifficulty.Survival) {
				UpdateBestScore(info.bestMatchScore);
			}
			gameLevelManager.ClearBestMatch();
			// With param 0 only the state, the best-match clear and the ad call change; any other
			// param fully resets the scene and respawns the character.
			if (param != 0) {
				ResetGameItem(true);
				ClearCompleteEffect();
				matchInfo.Hide();
				matchInfo.ClearFloatingItems();
				screenControl.Reset();
				if (showGUI) {
					ShowDressRoom(true);
				}
				// Param 1 spawns at the home point, and any other nonzero value spawns at the
				// renew point.
				if (param == 1) {
					platformer.spawnPoint = characterHomePoint;
				} else {
					platformer.spawnPoint = characterRenewPoint;
				}
				platformer.Spawn();
				platformGenerator.Reset();
				levelAttributes.Reset();
				platformItemGenerator.SetDifficulty(info);
				timer.Reset();
				background.SetTheme(info.level);
				
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + starNum);
				PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + starNum);
				starNum = 0;
			}
			if (GameConstants.EnableAd()) {
				ShowAdBanner(true);
			}
		} else {
			if (status == Status.Pause) {
				platformer.SetStatus(CharacterStatus.Pause);
				matchInfo.Pause();
				popupPause.Show();
				PlatformerController.showOnGUI = true;
				
			} else if (status == Status.Complete) {
				platformer.SetStatus(CharacterStatus.Win);
				PlayCompleteEffect();
				// Ability flags are captured before LevelComplete so that abilities it unlocks can
				// be detected and their help chosen.
				bool lastSpeedControl = gameLevelManager.IsAbilitySpeedUpEnabled();
				bool lastDoubleJump = gameLevelManager.IsAbilityDoubleJumpEnabled();
				LevelComplete();
				if (!lastSpeedControl && gameLevelManager.IsAbilitySpeedUpEnabled()) {
					gameSettingManager.SetLatestHelpControl("speedup");
				} else if (!lastDoubleJump && gameLevelManager.IsAbilityDoubleJumpEnabled()) {
					gameSettingManager.SetLatestHelpControl("doublejump");
				}
				// A newly unlocked ability, or the last level in the full version, schedules the
				// audio fade at 4 s and the video step at 5 s; otherwise only the plain completion
				// fires at 4 s.
				if ((!lastSpeedControl && gameLevelManager.IsAbilitySpeedUpEnabled()) || 
				    (!lastDoubleJump && gameLevelManager.IsAbilityDoubleJumpEnabled()) || 
				    (!GameConstants.IsLiteVersion() && gameLevelManager.IsCurLevelFinalLevel())) {
					timer.AddTimer(TimerId.KMatchCompleteAudio, 4);
					timer.AddTimer(TimerId.KMatchCompleteVideo, 5);
				} else {
					timer.AddTimer(TimerId.KMatchComplete, 4);
				}
				
				// This flush must come after LevelComplete, which reads starNum for the coin
				// score.
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + starNum);
				PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + starNum);
				starNum = 0;
				
			} else if (status == Status.Renew) {
				// The better run score is kept before spawning and saving.
				if (info.bestMatchScore < score) info.bestMatchScore = score;
				platformer.spawnPoint = characterRenewPoint;
				platformer.Spawn();
				gameLevelManager.SaveGameLevel();
				if (GameConstants.EnableAd()) {
					ShowAdBanner(true);
				}
			} else {
				platformer.SetStatus(CharacterStatus.LastStatus);
				matchInfo.Resume();
			}
			matchInfo.Show();
			// The renew reset runs after the HUD is shown: it reloads level state, clears items
			// and effects and resets the generators and timers.
			if (status == Status.Renew) {
				info.RenewMatch();
				background.SaveAnimation();
				matchInfo.ClearFloatingItems();
				UpdateMatchInfo();
				screenControl.Reset();
				if (showGUI) ShowDressRoom(true);
				ResetGameItem(false);
				ClearCompleteEffect();
				levelAttributes.Reset();
				platformGenerator.Renew();
				timer.Reset();
				screenEffect.Flash("white", new float[]{0.3f, 1.2f, 1.5f});
				// The theme switch is deferred 0.8 s through KSwitchBackground; for Survival it
				// then follows checkPointComplete.
				timer.AddTimer(TimerId.KSwitchBackground, 0.8f);
			}
		}
	}
	
	/// <summary>
	/// Records the star rating and complete score for the current level, then lets the level
	/// manager and add-on manager react.
	/// </summary>
	private void LevelComplete() {
		GameLevelInfo info = gameLevelManager.GetCurGameLevel();
		UnityScript.Lang.Array gameLevels = gameLevelManager.GetGameLevel();
		
		// Stars follow lives left, clamped to 1 to 3, and can only go up.
		int achieve = Mathf.Clamp(lifeLeft, 1, 3);
		if (achieve > info.achieveStar) {
			info.achieveStar = achieve;
		}
		
		// Example: target 200 gives 1000, 2 lives give 10000, 3.4 s left gives round(11.56 × 5) =
		// 58, and 4 stars give 120, for 11178 in total.
		int scoreTime = info.targetScore * 5;
		int scoreLife = lifeLeft * 5000;
		float scoreRemain = Mathf.Round(Mathf.Pow(timeLeft, 2) * 5);
		info.coinScore = starNum * 30;
		int scoreCoin = info.coinScore;
		info.completeScore = (int) (scoreTime + scoreLife + scoreRemain + scoreCoin);
		UpdateBestScore(info.completeScore);
		
		gameLevelManager.OnCurrentLevelComplete();
		gameAddonManager.OnLevelUpdate();
	}
	
	/// <summary>
	/// Survival moves to the next checkpoint and always succeeds; other modes switch to the next
	/// level and fail when no next one exists.
	/// </summary>
	private bool AdvanceLevel() {
		GameLevelInfo info = gameLevelManager.GetCurGameLevel();
		UnityScript.Lang.Array gameLevels = gameLevelManager.GetGameLevel();
		if (info.difficulty == GameDifficulty.Survival) {
			// Pushes the next checkpoint one fixed length further, and the checkpoint count drives
			// the background theme.
			info.checkPoint += GameConstants.KSurvivalCheckPointLength;
			info.checkPointComplete ++;
			platformGenerator.OnSurvivalLevelUp();
			gameLevelManager.UpdateAchievements(true);
			gameAddonManager.OnLevelUpdate();
			CheckAndPromptDressUnlock();
			screenEffect.Flash("white", new float[]{0.3f, 0.7f, 1.0f});
			timer.AddTimer(TimerId.KSwitchBackground, 0.6f);
			return true;
		} else {
			int nextLevel;
			if (GameConstants.IsLiteVersion()) {
				// The lite version caps the index at its own level limit; at the cap, Min returns
				// the current index again.
				nextLevel = Mathf.Min(GameConstants.KLiteAvailLevel - 1, info.level + 1);
			} else {
				nextLevel = Mathf.Min(GameConstants.KMaxLevel - 1, info.level + 1);
			}
			GameLevelInfo newInfo = (gameLevels[(int)info.difficulty] as UnityScript.Lang.Array)[nextLevel] as GameLevelInfo;
			// If the index was capped, this is the same level object, so there is no level to
			// advance to and false is returned.
			if (!System.Object.ReferenceEquals(newInfo, info)) {
				gameLevelManager.SetCurGameLevel(newInfo);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A complete reset also destroys the Home End objects after resetting them, while a renew only
	/// resets them.
	/// </summary>
	private void ResetGameItem(bool complete) {
		if (complete) {
			platformItemGenerator.Reset();
		} else {
			platformItemGenerator.Clear();
		}
		GameObject gameItemContainer = GameObject.Find("Game Item Container");
		for (int i = 0; i < gameItemContainer.transform.childCount; i++) {
			Transform childTransform = gameItemContainer.transform.GetChild(i);
			if (childTransform.name.StartsWith("Home End")) {
				HomeEnd homeEnd = childTransform.GetComponent(typeof(HomeEnd)) as HomeEnd;
				homeEnd.Reset();
			}
			if (complete && childTransform.name.StartsWith("Home End")) {
				Destroy(childTransform.gameObject);
			}
		}
		
	}
	
	/// <summary>
	/// SetStatus(Start) runs first and resumes the previous character status; AutoRun is set at the
	/// end to replace it.
	/// </summary>
	private void StartMatch() {
		GameLevelInfo info = gameLevelManager.GetCurGameLevel();
		
		SetStatus(Status.Start, 0);
		UpdateRemainLife(3);
		UpdateScore(0, true);
		UpdateGiftScore(0);
		UpdateTime(info.targetTime);
		UpdateMatchInfo();
		
		gameLevelManager.OnStartMatch(info);
		platformGenerator.SetDifficulty(info);
		levelAttributes.SetDifficulty(info);
		platformItemGenerator.Renew();
		platformer.EnableSpeedControl(gameLevelManager.IsAbilitySpeedUpEnabled());
		platformer.EnableDoubleJump(gameLevelManager.IsAbilityDoubleJumpEnabled());
		
		platformer.SetStatus(CharacterStatus.AutoRun);
		
		ShowItemRoom(false);
		
		if (GameConstants.EnableAd()) {
			ShowAdBanner(false);
		}
		
		screenConrol.haveStartFlag = true;
		screenConrol.ClosePlusPackage();
	}
	
	private void UpdateRemainLife(int life) {
		this.lifeLeft = life;
		UpdateMatchInfo();
	}
	
	/// <summary>
	/// Score only rises unless reset is set; in Survival each new high also raises bestMatchScore
	/// at once.
	/// </summary>
	private void UpdateScore(int newScore, bool reset) {
		if (newScore > score || reset) {
			score = newScore;
			
			GameLevelInfo info = gameLevelManager.GetCurGameLevel();
			if (info.difficulty == GameDifficulty.Survival && score > info.bestMatchScore) {
				info.bestMatchScore = score;
			}
			if (reset) info.completeScore = 0;
			UpdateMatchInfo();
		}
	}
	
	/// <summary>
	/// Raises bestScore only on strict improvement and sets the new-best flag for the UI.
	/// </summary>
	private void UpdateBestScore(int score) {
		GameLevelInfo info = gameLevelManager.GetCurGameLevel();
		if (info.bestScore < score) {
			info.bestScore = score;
			info.newBestScoreFlag = true;
		}
	}
	
	/// <summary>
	/// Pushes every HUD value at once, so each setter calls this after changing its field.
	/// </summary>
	private void UpdateMatchInfo() {
		GameLevelInfo info = gameLevelManager.GetCurGameLevel();
		matchInfo.UpdateInfo(info.difficulty, info.targetScore, score, info.bestMatchScore, lifeLeft, giftCollected, timeLeft, starNum);
	}
	
	private void UpdateTime(float newTime) {
		this.timeLeft = newTime;
		UpdateMatchInfo();
	}
	
	public virtual void UpdateStarNum(int num)
	{
		starNum += num;
	}
	
	private void UpdateGiftScore(int newScore) {
		// Skips the HUD refresh when the value has not changed.
		if (newScore != giftCollected) { 
			giftCollected = newScore;
			UpdateMatchInfo();
		}
	}
	
	/// <summary>
	/// Shakes the cloned Home End object and spawns the hen effect one unit above it, kept so
	/// ClearCompleteEffect can remove it.
	/// </summary>
	private void PlayCompleteEffect() {
		GameObject homeEndGo = GameObject.Find("/Game Item Container/Home End(Clone)");
		if (homeEndGo != null) {
			HomeEnd homeEnd = homeEndGo.GetComponent(typeof(HomeEnd)) as HomeEnd;
			homeEnd.Shake();
		}

		if (fxMatchEndChickenHenPrefab != null) {
			fxMatchEndChickenHen = Instantiate(fxMatchEndChickenHenPrefab) as GameObject;
			fxMatchEndChickenHen.transform.localPosition = homeEndGo.transform.position + new Vector3(0, 1, 0);
		}
	}
	
	private void ClearCompleteEffect() {
		if (fxMatchEndChickenHen != null) {
			Destroy(fxMatchEndChickenHen);
		}
	}
	
	/// <summary>
	/// Creates the completion popup once and then reuses it; the unlock and all-complete messages
	/// are shown after it, each chain showing at most one of its messages.
	/// </summary>
	public virtual void PromptAndShowCompletePopup() {
		if (popupComplete == null) {
			GameObject popupGo = Instantiate(popupCompletePrefab) as GameObject;
			popupGo.transform.parent = GameObject.Find("/Screen Item").transform;
			popupComplete = popupGo.GetComponent(typeof(PopupComplete)) as PopupComplete;
			popupComplete.gameLogic = this;
			popupComplete.gameLevelManager = gameLevelManager;
		}
		popupComplete.Show();
		
		// Whether the Easy-complete message appears depends on the Normal unlock; the Hard and
		// Survival unlock chain below is checked separately.
		if (gameLevelManager.HasJustUnlockNormal()) {
			AndroidPlugin.ShowMessageDialog(GameConstants.KMsgUnlockNormal);
		} else if (gameLevelManager.IsCurLevelFinalLevel(GameDifficulty.Easy)
					&& gameLevelManager.IsEasyAllComplete()) {
			AndroidPlugin.ShowMessageDialog(GameConstants.KMsgEasyAllComplete);
		}
		
		if (gameLevelManager.HasJustUnlockHard() && gameLevelManager.HasJustUnlockSurvival()) {
			AndroidPlugin.ShowMessageDialog(GameConstants.KMsgUnlockHardAndSurvival);
		} else if (gameLevelManager.HasJustUnlockHard()) {
		    AndroidPlugin.ShowMessageDialog(GameConstants.KMsgUnlockHard);
		} else if (gameLevelManager.HasJustUnlockSurvival()) {
		    AndroidPlugin.ShowMessageDialog(GameConstants.KMsgUnlockSurvival);
		} else if (gameLevelManager.IsCurLevelFinalLevel(GameDifficulty.Normal)
					&& gameLevelManager.IsNormalAllComplete()) {
			AndroidPlugin.ShowMessageDialog(GameConstants.KMsgNormalAllComplete);
		}
		
		if (gameLevelManager.IsCurLevelFinalLevel(GameDifficulty.Hard) 
			&& gameLevelManager.IsHardAllComplete()) {
			AndroidPlugin.ShowMessageDialog(GameConstants.KMsgHardAllComplete);
		}
		
		CheckAndPromptDressUnlock();
	}
	
	/// <summary>
	/// Announces only the first newly unlocked dress; its index is added to the base message id.
	/// </summary>
	private void CheckAndPromptDressUnlock() {
		bool[] unlocked = gameAddonManager.GetLatestUnlockedDress();
		if (unlocked != null) {
			for (int i = 0; i < unlocked.Length; i++) {
				if (unlocked[i]) {
					AndroidPlugin.ShowMessageDialog(GameConstants.KMsgUnlockNewDress + i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Fades to black and music out, then loads after 0.4 s through KScreenTransitionDelay; later
	/// calls are ignored until Start resets nextScene.
	/// </summary>
	public virtual void GotoScene(int scene) {
		if (nextScene >= 0) return;
		screenEffect.FlashOn("black", 0.3f);
		nextScene = scene;
		bgMusic.FadeOut(1f, true);
		timer.AddTimer(TimerId.KScreenTransitionDelay, 0.4f);
	}
	
	/// <summary>
	/// The scene argument only decides whether the loading info shows; the level loaded is the one
	/// stored in nextScene.
	/// </summary>
	IEnumerator LoadScene(int scene) {
		if (scene >= GameConstants.KScreenStage && scene <= GameConstants.KScreenGame) {
			screenEffect.ShowInfoLoading();
		}
		AsyncOperation async = Application.LoadLevelAsync(nextScene);
		yield return async;
	}
	
	private void ShowAdBanner(bool show) {
	}
	
	/// <summary>
	/// Created on demand under Screen Item; after Destroy, Unity's null check on the destroyed
	/// object succeeds, so a later show makes a fresh room.
	/// </summary>
	public virtual void ShowDressRoom(bool show) {
		if (show) {
			if (dressRoom == null) {
				GameObject dressRoomGo = Instantiate(dressRoomPrefab) as GameObject;
				dressRoomGo.transform.parent = GameObject.Find("/Screen Item").transform;
				dressRoom = dressRoomGo.GetComponent(typeof(DressRoom)) as DressRoom;
				dressRoom.gameLogic = this;
				dressRoom.screenControl = screenControl;
			}
		} else {
			if (dressRoom != null) {
				Destroy(dressRoom.gameObject);
			}
		}
	}
    
	/// <summary>
	/// Same prefab as the dress room, but flagged as equipment and tracked separately.
	/// </summary>
	public virtual void ShowItemRoom(bool show) {
		if (show) {
			if (itemRoom == null) {
				GameObject itemRoomGo = Instantiate(dressRoomPrefab) as GameObject;
				itemRoomGo.transform.parent = GameObject.Find("/Screen Item").transform;
				itemRoom = itemRoomGo.GetComponent(typeof(DressRoom)) as DressRoom;
				itemRoom.gameLogic = this;
				itemRoom.isEquipmentFlag = true;
				itemRoom.screenControl = screenControl;
			}
		} else {
			if (itemRoom != null) {
				Destroy(itemRoom.gameObject);
			}
		}
	}

	/// <summary>
	/// Returns false when no item room is open, so callers can tell the count was not applied.
	/// </summary>
	public virtual bool SetItemNum(int itemId, bool isPlusOne) {
		if (itemRoom != null) {
			itemRoom.SetItemNum(itemId, isPlusOne);
			return true;
		} else {
			return false;
		}
	}
}
