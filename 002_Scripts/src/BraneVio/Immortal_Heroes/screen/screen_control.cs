/*
 * Draws a tap-driven overlay of texture buttons for gameplay and dispatches presses on them: a dim
 * backdrop, a tutorial help panel, pause, level-menu and next/run buttons, and a row of item slots
 * along the bottom edge. Awake builds every layer at a scale chosen from the screen resolution.
 * Each frame Update hit-tests presses and, when a release lands on the same control, passes it to
 * ExecuteMenu; OnGUI then draws the visible layers. ExecuteMenu handles closing the help panel and
 * slot taps itself and forwards other ids to the game logic. Slot contents are mirrored into
 * PlayerPrefs keys so items persist between sessions.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ScreenControl:MonoBehaviour
{
	/// <summary>
	/// packageNum must be set here because Awake sizes the layer array from it; packageOpenNum is
	/// later overwritten from the saved pack level in InitPackage.
	/// </summary>
	public ScreenControl()
	{
		packageNum = 5;
		packageOpenNum = 5;
		roomValue = 7;
	}

	public GameLogic gameLogic;

	public GameSettingManager gameSettingManager;

	public GameLevelManager gameLevelManager;

	public GameObject character;

	public Texture2D texDim;

	public Texture2D texIKnow;

	public Texture2D texIconMenu;

	public Texture2D texIconPause;

	public Texture2D texIconNext;

	public Texture2D texIconRun;

	public Texture2D texIconOpen;

	public Texture2D texIconClose;

	public Texture2D[] texIconItem;

	private TextureLayer[] layers;

	private string lastHelpInfo;

	/// <summary>
	/// Index of the layer under the pointer when it was pressed, or -1; a control fires only when
	/// the release lands on the same index.
	/// </summary>
	private int lastPressedControl = -1;

	public bool showGUI = true;

	private PlatformerController platformer;

	/// <summary>
	/// Scale multiplier applied to every texture size and offset; Awake sets it from the resolution
	/// profile to 0.6, 1 or 1.3.
	/// </summary>
	public float @is = 1f;

	/// <summary>
	/// While true, tapping a filled slot uses its item; while false, tapping it hands the item
	/// back.
	/// </summary>
	public bool haveStartFlag;

	/// <summary>
	/// Total number of slot layers; the layer array holds 6 + packageNum entries.
	/// </summary>
	private int packageNum;

	/// <summary>
	/// Number of slots open for items; the slot just after the last open one shows the closed icon
	/// and leads to the shop.
	/// </summary>
	private int packageOpenNum;

	/// <summary>
	/// Item id for each open slot, 0 when empty; SetPackage sizes it to packageOpenNum.
	/// </summary>
	private int[] packageItems;

	/// <summary>
	/// Gap in pixels between slots, also used as the left margin of the first slot.
	/// </summary>
	private float roomValue;

	public SaveMeCtrl saveMeCtrl;

	/// <summary>
	/// Zero-based index of the slot holding the time tool that UseTimeTool will empty.
	/// </summary>
	private int timeToolIndex;

	public virtual void Reset()
	{
		// Puts the next icon back in layer 5, because SetRun swaps the run icon into that
		// position.
		layers[5] =  new TextureLayer
		(GameConstants.KMenuNext,  new Rect
		(Screen.width - texIconNext.width * @is, Screen.height - texIconNext.height * @is,
		 texIconNext.width * @is, texIconNext.height * @is), texIconNext);
		int num = 0;
		while (num < layers.Length)
		{
			layers[num].SetVisible(false);
			num++;
		}
		if (this.gameSettingManager.IsHelpControlNeeded())
		{
			layers[0].SetVisible(true);
			layers[1].SetVisible(true);
			string text = gameSettingManager.GetLatestHelpControl();
			lastHelpInfo = text;
			// The help panel is 682 by 328 scaled pixels and centred; with @is at 1 on a 1024-wide
			// screen its left edge is at 512 - 341 = 171.
			layers[1] =  new TextureLayer
			(GameConstants.KMenuClose,  new Rect
			(Screen.width * 0.5f - 341f * this.@is, Screen.height * 0.5f - 164f * this.@is,
			  682 * this.@is, 328 * this.@is), null);
			layers[1].SetImage(Resources.Load("Tutorial/" + text) as Texture2D);
			layers[2].SetVisible(true);

			// Fades the backdrop from alpha 0 to 0.6 over 0.5 seconds and holds it there.
			layers[0].Fade(0f, 0.6f, 0.5f, EaseMotionEffect.Linear,
			 0f, WrapMode.ClampForever);
		}
		// Slot taps go back to returning items rather than using them.
		haveStartFlag = false;
	}

	private void ShowPackageHelp()
	{
		// The package tutorial is skipped whenever the "haveShowPackageHelp" preference is
		// nonzero.
		if (PlayerPrefs.GetInt("haveShowPackageHelp", 0) != 0)
		{
			return;
		}
		print("ShowPackageHelp");
		int num = 0;
		for (; num < layers.Length; num++)
		{
			layers[num].SetVisible(false);
		}
		layers[0].SetVisible(true);
		string text = "showPackageHelp";
		// This panel is taller than the control help (480 instead of 328 scaled pixels) and is
		// still centred.
		layers[1] =  new TextureLayer
		(GameConstants.KMenuClose,  new Rect
		(Screen.width * 0.5f - 341f * this.@is, Screen.height * 0.5f - 240f * this.@is,
		  682 * this.@is, 480 * this.@is), null);
		layers[1].SetImage(Resources.Load("Tutorial/" + text) as Texture2D);
		layers[1].SetVisible(true);
		layers[2].SetVisible(true);
		layers[0].Fade(0f, 0.6f, 0.5f, EaseMotionEffect.Linear,
		 0f, WrapMode.ClampForever);
	}

	/// <summary>
	/// Help counts as showing while layer 1 is visible; Update uses the same test to hold the
	/// status buttons back.
	/// </summary>
	public virtual bool IsShowingHelp()
	{
		return layers[1].IsVisible();
	}

	/// <summary>
	/// Runs a menu id as if its layer had been tapped. Only the first layer carrying that id is
	/// used, and an unknown id does nothing.
	/// </summary>
	public virtual void Execute(int id)
	{
		int index = -1;
		for (int i = 0; i < layers.Length; i++)
		{
			if (layers[i].GetId() == id)
			{
				index = i;
				break;
			}
		}
		if (index >= 0)
		{
			ExecuteMenu(index);
		}
	}

	public virtual void Awake()
	{
		@is = Utils.GetScreenResProfile();
		// Below the KScreenRes640960 profile the scale is 0.6 for KScreenRes320480 and 1
		// otherwise; at or above that profile it is 1.3.
		if (@is < GameConstants.KScreenRes640960)
		{
			if (@is == GameConstants.KScreenRes320480)
			{
				@is = 0.6f;
			}
			else
			{
				@is = 1f;
			}
		}
		else
		{
			@is = 1.3f;
		}
		// This must come after the scale is chosen, because every rect below is multiplied by @is.
		layers = new TextureLayer[6 + packageNum] ;
		layers[0] = new TextureLayer(- 1, new Rect(0, 0, Screen.width, Screen.height), texDim);
		layers[1] = new TextureLayer(GameConstants.KMenuClose, new Rect(Screen.width * 0.5f - 341f * this.@is, Screen.height * 0.5f - 164f * this.@is, 682 * this.@is, 328 * this.@is), null);
		layers[2] = new TextureLayer(GameConstants.KMenuKnowAndClose, new Rect( Screen.width - 104 *this.@is - texIKnow.width * this.@is * 0.5f , 40 * this.@is - texIKnow.height * this.@is * 0.5f, texIKnow.width * this.@is, texIKnow.height * this.@is), texIKnow);
		// Pause and level menu share one spot; Update shows at most one of them at a time,
		// depending on the game status.
		layers[3] = new TextureLayer(GameConstants.KMenuPause, new Rect( Screen.width - 67.5f * this.@is - texIconPause.width * this.@is * 0.5f , 45 * this.@is - texIconPause.height * this.@is * 0.5f, texIconPause.width * this.@is, texIconPause.height * this.@is), texIconPause);
		layers[4] = new TextureLayer(GameConstants.KMenuLevelMenu, new Rect( Screen.width - 67.5f * this.@is - texIconMenu.width * this.@is * 0.5f , 45 * this.@is - texIconMenu.height * this.@is * 0.5f, texIconMenu.width * this.@is, texIconMenu.height * this.@is), texIconMenu);
		layers[5] = new TextureLayer(GameConstants.KMenuNext, new Rect(Screen.width - texIconNext.width * this.@is, Screen.height - texIconNext.height * this.@is, texIconNext.width * this.@is, texIconNext.height * this.@is), texIconNext);

		// InitPackage writes layers 6 onward, so it can only run after the array exists.
		InitPackage();
		platformer = (PlatformerController) this.character.GetComponent(typeof(PlatformerController));
	}


	public virtual void InitPackage()
	{
		// Reads the open slot count from "PackLevel", using 2 when it is unset. Each slot layer
		// gets the open icon and the clickable id KMenuPackage + slot; SetPackage decides
		// visibility later.
		this.packageOpenNum = PlayerPrefs.GetInt("PackLevel", 2);
		int num = 0;
		num = 0;
		while (num < packageNum)
		{
			// Slot x is (icon width + gap) * @is * slot + gap. With an 80-pixel icon, a gap of 7
			// and @is at 1, slot 2 sits at 87 * 2 + 7 = 181, aligned to the bottom edge.
			this.layers[6 + num] = new TextureLayer(GameConstants.KMenuPackage + num, new Rect((texIconOpen.width + this.roomValue) * (this.@is * num) + this.roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconOpen);
			num++;
		}
	}

	public virtual void SetPackage()
	{
		int num = 0;
		// Starts every open slot empty in memory; InitItemInPackage can refill them afterwards
		// from saved preferences.
		this.packageItems = new int[packageOpenNum];
		num = 0;
		while (num < packageOpenNum)
		{
			this.packageItems[num] = 0;
			num++;
		}
		num = 0;
		while (num < packageOpenNum)
		{
			this.layers[6 + num].SetVisible(true);
			num++;
		}
		if (packageOpenNum < 5)
		{
			// After the loop num equals packageOpenNum, so the first locked slot uses the same x
			// formula. Its id, KMenuPackage + packageOpenNum, is what ExecuteMenu treats as the
			// shop button.
			this.layers[6 + packageOpenNum] = new TextureLayer(GameConstants.KMenuPackage + packageOpenNum, new Rect((texIconOpen.width + this.roomValue) * (this.@is * num) + this.roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconClose);
			this.layers[6 + packageOpenNum].SetVisible(true);
		}
		ShowPackage(true);
	}

	/// <summary>
	/// Restores slot contents from the "PackageNum" + slot preferences; a saved id n shows
	/// texIconItem[n - 1]. packageItems must already be sized by SetPackage.
	/// </summary>
	public virtual void InitItemInPackage()
	{
		int itemOrder = 0;
		int i = 0;
		while (i < packageOpenNum)
		{
			itemOrder = PlayerPrefs.GetInt("PackageNum" + i, 0);
			if (itemOrder > 0)
			{
				packageItems[i] = itemOrder;
				this.layers[6 + i] = new TextureLayer(GameConstants.KMenuPackage + i, new Rect((texIconOpen.width + this.roomValue) * (this.@is * i) + this.roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconItem[itemOrder - 1]);
			}
			else
			{
				packageItems[i] = 0;
				// Empty slots get id -1, which Update leaves out of hit testing, so they do not
				// react to taps.
				this.layers[6 + i] = new TextureLayer(-1, new Rect((texIconOpen.width + this.roomValue) * (this.@is * i) + this.roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconOpen);
			}
			i++;
		}
	}

	public virtual void ClosePlusPackage()
	{
		if (packageOpenNum < 5)
		{
			layers[6 + packageOpenNum].SetVisible(false);
		}
	}

	/// <summary>
	/// Enables or disables every slot layer, open or locked; the visibility each layer already has
	/// stays as it is.
	/// </summary>
	public virtual void ShowPackage(bool enable)
	{
		for (int i = 0; i < packageNum; i++)
		{
			layers[6 + i].SetEnabled(enable);
		}
	}

	/// <summary>
	/// With enable true, id is an item id: the item goes into the first empty slot only if
	/// gameLogic.SetItemNum(id, false) agrees, and that is the only case that returns true. With
	/// enable false, id is a slot index: during play the slot is simply cleared; otherwise the item
	/// goes back through SetItemNum(..., true) and the slot is cleared only if that succeeds.
	/// </summary>
	public virtual bool CtrlPackage(int id, bool enable)
	{
		int itemIndex = 0;
		if (enable)
		{
			if (id > 0)
			{
				for (itemIndex = 0; itemIndex < packageItems.Length; itemIndex++)
				{
					if (packageItems[itemIndex] == 0)
					{
						if (this.gameLogic.SetItemNum(id, false))
						{
							this.layers[6 + itemIndex] = new TextureLayer(GameConstants.KMenuPackage + itemIndex, new Rect((texIconOpen.width + roomValue) * (this.@is * itemIndex) + roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconItem[id - 1]);
							packageItems[itemIndex] = id;
							PlayerPrefs.SetInt("PackageNum" + itemIndex, id);
							return true;
						}
						// Only the first empty slot is tried, so a refusal there ends the search;
						// a full row also falls through to false.
						return false;
					}
				}
			}
		}
		else if (haveStartFlag)
		{
			itemIndex = id;
			layers[6 + itemIndex] = new TextureLayer(-1, new Rect((texIconOpen.width + roomValue) * (this.@is * itemIndex) + roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconOpen);
			packageItems[itemIndex] = 0;
			PlayerPrefs.SetInt("PackageNum" + itemIndex, 0);
		}
		else if (gameLogic.SetItemNum(packageItems[id], true))
		{
			itemIndex = id;
			layers[6 + itemIndex] = new TextureLayer(-1, new Rect((texIconOpen.width + roomValue) * (@is * itemIndex) + roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconOpen);
			packageItems[itemIndex] = 0;
			PlayerPrefs.SetInt("PackageNum" + itemIndex, 0);
		}
		return false;
	}

	/// <summary>
	/// Returns the one-based position of the first slot holding id, so 0 can mean not found; an
	/// item in slot 0 returns 1.
	/// </summary>
	private int CheckPackageTool(int id)
	{
		int slot = 0;
		while (slot < packageItems.Length)
		{
			if (packageItems[slot] == id)
			{
				return slot + 1;
			}
			slot++;
		}
		return 0;
	}

	public virtual void ShowUseTimeTool()
	{
		// When a slot holds the time tool, its position is converted back to zero-based and
		// saveMeCtrl is asked for prompt type 1; otherwise no prompt is requested.
		this.timeToolIndex = CheckPackageTool(GameConstants.KEquipmentTime);
		if (this.timeToolIndex > 0)
		{
			this.timeToolIndex--;
			this.saveMeCtrl.SetType(1);
		}
	}

	public virtual void UseTimeTool()
	{
		this.saveMeCtrl.DisableShow();
		// The tool is consumed only if the controller allows it now; the saved "TimeSandNum" count
		// is lowered but never below 0.
		if (platformer.CanUseTimeFlag)
		{
			platformer.SetShowTime();
			CtrlPackage(timeToolIndex, false);
			int timeSandNum = PlayerPrefs.GetInt("TimeSandNum", 0);
			if (timeSandNum > 0)
			{
				PlayerPrefs.SetInt("TimeSandNum", timeSandNum - 1);
			}
			Utils.PlaySfx("time", 1f);
		}
	}
	public virtual void UseTimeToolWithCoin()
	{
		this.saveMeCtrl.DisableShow();
		if (platformer.CanUseTimeFlag)
		{
			int totalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
			// The coin route needs at least KTimeToolPrice in "TotalCoin"; with fewer coins the
			// only effect is that the prompt is hidden.
			if (totalCoin >= GameConstants.KTimeToolPrice)
			{
				platformer.SetShowTime();
				PlayerPrefs.SetInt("TotalCoin", totalCoin - GameConstants.KTimeToolPrice);
				Utils.PlaySfx("time", 1f);
			}
		}
	}
	public virtual void SetRun()
	{
		// Run mode replaces layer 5 with the run button, opens the slot row and may show the
		// package tutorial.
		this.layers[5] = new TextureLayer(GameConstants.KMenuRun, new Rect(Screen.width - this.texIconRun.width * this.@is, Screen.height - this.texIconRun.height * this.@is, this.texIconRun.width * this.@is, this.texIconRun.height * this.@is), this.texIconRun);
		this.SetPackage();
		ShowPackageHelp();
	}

	public virtual void Update()
	{
		if (!showGUI)
		{
			return;
		}

		Vector2 mousePosition = Input.mousePosition;
		// Input.mousePosition measures y upward from the bottom while GUI rects measure downward
		// from the top, so y is flipped.
		mousePosition.y = Screen.height - mousePosition.y;
		int num;
		 num = 0;
		int hit = 0;
		// Hit rects are rebuilt every frame and stay aligned with layer indices. Disabled, hidden
		// or negative-id layers get an empty rect so they cannot be hit.
		Rect[] hitRects = new Rect[layers.Length];
		
		for (num = 0; num < hitRects.Length; num++)
		{
			if (layers[num].IsEnabled() && layers[num].IsVisible() && layers[num].GetId() >= 0)
			{
				hitRects[num] = layers[num].GetHitRect();
			}
			else
			{
				hitRects[num] = new Rect(0, 0, 0, 0);
			}
		}
		if (Input.GetMouseButtonDown(0))
		{
			lastPressedControl = -1;
			hit = Utils.HitTest(mousePosition, hitRects);
			if (hit >= 0)
			{
				lastPressedControl = hit;
				// The help panel gets no click feedback on press, but it still closes on release.
				if (lastPressedControl != 1)
				{
					layers[lastPressedControl].Click();
				}
				if (this.gameSettingManager.IsSfxEnabled())
				{
					Utils.PlaySfx("click", 1f);
				}
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (lastPressedControl >= 0)
			{
				hit = Utils.HitTest(mousePosition, hitRects);
				// Press and release must hit the same layer; sliding off the control cancels it.
				if (hit == lastPressedControl)
				{
					ExecuteMenu(lastPressedControl);
				}
			}
			lastPressedControl = -1;
		}
		Status status;
		// While help is up, the status buttons keep the visibility that Reset or ShowPackageHelp
		// gave them, so they stay hidden under the panel.
		if (!layers[1].IsVisible())
		{
			status = gameLogic.GetStatus();
			// Pause shows only during Status.Start; level menu and next show only in MainMenu or
			// Renew.
			layers[3].SetVisible(status == Status.Start);
			layers[4].SetVisible(status == Status.MainMenu || status == Status.Renew);
			layers[5].SetVisible(status == Status.MainMenu || status == Status.Renew);
		}
		int j = 0;
		int length = layers.Length;
		while (j < length)
		{
			TextureLayer layer = layers[j];
			if (layer.IsVisible() && layer.IsAnimating() && layer.IsEnabled())
			{
				layer.Animate();
			}
			j++;
		}
	}

	public virtual void OnGUI()
	{
		if (!showGUI)
		{
			return;
		}
		int i = 0;
		int length = layers.Length;
		// Layers are drawn in array order, so later ones appear on top: the backdrop first and the
		// slots last.
		while (i < length)
		{
			TextureLayer layer = layers[i];
			if (layer.IsVisible() && layer.IsEnabled())
			{
				layer.Draw();
			}
			i++;
		}
	}

	private void ExecuteMenu(int index)
	{
		bool handled = false;
		int menuId = layers[index].GetId();
		if (menuId == GameConstants.KMenuClose || menuId == GameConstants.KMenuKnowAndClose)
		{
			layers[1].SetVisible(false);
			layers[2].SetVisible(false);
			layers[0].Fade(0.6f, 0f, 0.5f, EaseMotionEffect.Linear, 0f, WrapMode.ClampForever);
			if (menuId == GameConstants.KMenuKnowAndClose)
			{
				gameSettingManager.TurnOffHelpControl();
				gameSettingManager.Save();
			}
			handled = true;
		}
		else if (menuId >= GameConstants.KMenuPackage && menuId < (GameConstants.KMenuPackage + GameConstants.KDressCount))
		{
			handled = true;
			// Slot ids are KMenuPackage + slot index, so subtracting gives the slot.
			int slot = menuId - GameConstants.KMenuPackage;
			if (haveStartFlag)
			{
				int itemCount = 0;
				int itemId = this.packageItems[slot];
				// Each item kind is used only when the platformer currently allows it. Using it
				// empties the slot and lowers the saved count, never below 0.
				if (itemId == GameConstants.KEquipmentWing)
				{
					if (platformer.CanUseWingFlag)
					{
						platformer.SetShowWing(true);
						CtrlPackage(slot, false);
						itemCount = PlayerPrefs.GetInt("AngelWingsNum", 0);
						if (itemCount > 0)
						{
							PlayerPrefs.SetInt("AngelWingsNum", itemCount - 1);
						}
						Utils.PlaySfx("wing", 1f);
					}
				}
				else if (itemId == GameConstants.KEquipmentBlink)
				{
					if (platformer.CanUseBlinkFlag)
					{
						platformer.SetShowBlink();
						CtrlPackage(slot, false);
						itemCount = PlayerPrefs.GetInt("BlinkNum", 0);
						if (itemCount > 0)
						{
							PlayerPrefs.SetInt("BlinkNum", itemCount - 1);
						}
						Utils.PlaySfx("blink", 1f);
						gameLogic.PopupItem(9);
					}
				}
				else if (itemId == GameConstants.KEquipmentFuel)
				{
					if (platformer.CanUseFuelFlag)
					{
						platformer.SetFuel();
						this.CtrlPackage(slot, false);
						itemCount = PlayerPrefs.GetInt("FuelNum", 0);
						if (itemCount > 0)
						{
							PlayerPrefs.SetInt("FuelNum", itemCount - 1);
						}
					}
				}
				else if (itemId == GameConstants.KEquipmentSuction)
				{
					if (platformer.CanUseMagentFlag)
					{
						platformer.SetShowMagent(true);
						this.CtrlPackage(slot, false);
						itemCount = PlayerPrefs.GetInt("GoldMagnetNum", 0);
						if (itemCount > 0)
						{
							PlayerPrefs.SetInt("GoldMagnetNum", itemCount - 1);
						}
					}
				}
				else if (itemId == GameConstants.KEquipmentTime)
				{
					// The time tool goes through UseTimeTool, which reads its slot from
					// timeToolIndex.
					this.timeToolIndex = slot;
					this.UseTimeTool();
				}
				else if (itemId == GameConstants.KEquipmentRocket && platformer.CanUseRocketFlag)
				{
					gameLogic.BoxPickup(6);
					this.CtrlPackage(slot, false);
					itemCount = PlayerPrefs.GetInt("RocketNum", 0);
					if (itemCount > 0)
					{
						PlayerPrefs.SetInt("RocketNum", itemCount - 1);
					}
				}
				// This runs after any slot tap while started, whether or not an item was actually
				// used.
				platformer.CtrlControl(true);
			}
			else if (slot == packageOpenNum)
			{
				GameConstants.KMenuShopBackScene = 1;
				GameConstants.KMenuShopSelectElement = 1;
				gameLogic.GotoScene(GameConstants.KScreenShop);
				GameLogic.SaveCoin();
			}
			else
			{
				// Before the run starts, tapping a slot hands its item back.
				CtrlPackage(slot, false);
			}
		}
		// Every other id goes to the game logic; Next also switches this overlay into run mode.
		if (!handled)
		{
			this.gameLogic.OnMenuCommand(menuId);
			if (menuId == GameConstants.KMenuNext)
			{
				this.SetRun();
			}
		}
	}

	public virtual void Main()
	{
	}
}
