using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ScreenControl:MonoBehaviour
{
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

	private int lastPressedControl = -1;

	public bool showGUI = true;

	private PlatformerController platformer;

	public float @is = 1f;

	public bool haveStartFlag;

	private int packageNum;

	private int packageOpenNum;

	private int[] EmptyPackageArray;

	private float roomValue;

	public SaveMeCtrl saveMeCtrl;

	private int timeToolIndex;

	public virtual void Reset()
	{
		layers[5] =  new TextureLayer
		(GameConstants.KMenuNext,  new Rect
		(Screen.width - ((Texture)texIconNext).width * @is, Screen.height - ((Texture)texIconNext).height * @is,
		 ((Texture)texIconNext).width * @is, ((Texture)texIconNext).height * @is), texIconNext);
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
			layers[1] =  new TextureLayer
			(GameConstants.KMenuClose,  new Rect
			(Screen.width * 0.5f - 341f * this.@is, Screen.height * 0.5f - 164f * this.@is,
			  682 * this.@is, 328 * this.@is), null);
			layers[1].SetImage(Resources.Load("Tutorial/" + text) as Texture2D);
			layers[2].SetVisible(true);

			layers[0].Fade((float)0, 0.6f, 0.5f, EaseMotionEffect.Linear,
			 (float)0, WrapMode.ClampForever);
		}
		haveStartFlag = false;
	}

	private void ShowPackageHelp()
	{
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
		layers[1] =  new TextureLayer
		(GameConstants.KMenuClose,  new Rect
		(Screen.width * 0.5f - 341f * this.@is, Screen.height * 0.5f - 240f * this.@is,
		  682 * this.@is, 480 * this.@is), null);
		layers[1].SetImage(Resources.Load("Tutorial/" + text) as Texture2D);
		layers[1].SetVisible(true);
		layers[2].SetVisible(true);
		layers[0].Fade((float)0, 0.6f, 0.5f, EaseMotionEffect.Linear,
		 (float)0, WrapMode.ClampForever);
	}

	public virtual bool IsShowingHelp()
	{
		return layers[1].IsVisible();
	}

	public virtual void Execute(int id)
	{
		ScreenControl screenControl = this;
		int num = -1;
		for (int i = 0; i < layers.Length; i++)
		{
			if (layers[i].GetId() == id)
			{
				num = i;
				break;
			}
		}
		if (num >= 0)
		{
			screenControl.ExecuteMenu(num);
		}
	}

	public virtual void Awake()
	{
		@is = Utils.GetScreenResProfile();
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
		layers = new TextureLayer[6 + packageNum] ;
		layers[0] = new TextureLayer(- 1, new Rect(0, 0, Screen.width, Screen.height), texDim);
		layers[1] = new TextureLayer(GameConstants.KMenuClose, new Rect(Screen.width * 0.5f - 341f * this.@is, Screen.height * 0.5f - 164f * this.@is, 682 * this.@is, 328 * this.@is), null);
		layers[2] = new TextureLayer(GameConstants.KMenuKnowAndClose, new Rect( Screen.width - 104 *this.@is - ((Texture)texIKnow).width * this.@is * 0.5f , 40 * this.@is - ((Texture)texIKnow).height * this.@is * 0.5f, ((Texture)texIKnow).width * this.@is, ((Texture)texIKnow).height * this.@is), texIKnow);
		layers[3] = new TextureLayer(GameConstants.KMenuPause, new Rect( Screen.width - 67.5f * this.@is - ((Texture)texIconPause).width * this.@is * 0.5f , 45 * this.@is - ((Texture)texIconPause).height * this.@is * 0.5f, ((Texture)texIconPause).width * this.@is, ((Texture)texIconPause).height * this.@is), texIconPause);
		layers[4] = new TextureLayer(GameConstants.KMenuLevelMenu, new Rect( Screen.width - 67.5f * this.@is - ((Texture)texIconMenu).width * this.@is * 0.5f , 45 * this.@is - ((Texture)texIconMenu).height * this.@is * 0.5f, ((Texture)texIconMenu).width * this.@is, ((Texture)texIconMenu).height * this.@is), texIconMenu);
		layers[5] = new TextureLayer(GameConstants.KMenuNext, new Rect(Screen.width - ((Texture)texIconNext).width * this.@is, Screen.height - ((Texture)texIconNext).height * this.@is, ((Texture)texIconNext).width * this.@is, ((Texture)texIconNext).height * this.@is), texIconNext);

		InitPackage();
		platformer = (PlatformerController) this.character.GetComponent(typeof(PlatformerController));
	}


	public virtual void InitPackage()
	{
		this.packageOpenNum = PlayerPrefs.GetInt("PackLevel", 2);
		int num = 0;
		num = 0;
		while (num < packageNum)
		{
			this.layers[6 + num] = new TextureLayer(GameConstants.KMenuPackage + num, new Rect((texIconOpen.width + this.roomValue) * (this.@is * num) + this.roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconOpen);
			num++;
		}
	}

	public virtual void SetPackage()
	{
		int num = 0;
		this.EmptyPackageArray = new int[packageOpenNum];
		num = 0;
		while (num < packageOpenNum)
		{
			this.EmptyPackageArray[num] = 0;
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
			this.layers[6 + packageOpenNum] = new TextureLayer(GameConstants.KMenuPackage + packageOpenNum, new Rect((texIconOpen.width + this.roomValue) * (this.@is * num) + this.roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconClose);
			this.layers[6 + packageOpenNum].SetVisible(true);
		}
		ShowPackage(true);
	}

	public virtual void InitItemInPackage()
	{
		int itemOrder = 0;
		int i = 0;
		while (i < packageOpenNum)
		{
			itemOrder = PlayerPrefs.GetInt("PackageNum" + i, 0);
			if (itemOrder > 0)
			{
				EmptyPackageArray[i] = itemOrder;
				this.layers[6 + i] = new TextureLayer(GameConstants.KMenuPackage + i, new Rect((texIconOpen.width + this.roomValue) * (this.@is * i) + this.roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconItem[itemOrder - 1]);
			}
			else
			{
				EmptyPackageArray[i] = 0;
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

	public virtual void ShowPackage(bool enable)
	{
		for (int i = 0; i < packageNum; i++)
		{
			layers[6 + i].SetEnabled(enable);
		}
	}

	public virtual bool CtrlPackage(int id, bool enable)
	{
		int itemIndex = 0;
		bool result;
		if (enable)
		{
			if (id > 0)
			{
				for (itemIndex = 0; itemIndex < EmptyPackageArray.Length; itemIndex++)
				{
					if (EmptyPackageArray[itemIndex] == 0)
					{
						if (this.gameLogic.SetItemNum(id, false))
						{
							this.layers[6 + itemIndex] = new TextureLayer(GameConstants.KMenuPackage + itemIndex, new Rect((texIconOpen.width + roomValue) * (this.@is * itemIndex) + roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconItem[id - 1]);
							EmptyPackageArray[itemIndex] = id;
							PlayerPrefs.SetInt("PackageNum" + itemIndex, id);
							result = true;
							return result;
						}
						result = false;
						return result;
					}
				}
			}
		}
		else if (haveStartFlag)
		{
			itemIndex = id;
			layers[6 + itemIndex] = new TextureLayer(-1, new Rect((texIconOpen.width + roomValue) * (this.@is * itemIndex) + roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconOpen);
			EmptyPackageArray[itemIndex] = 0;
			PlayerPrefs.SetInt("PackageNum" + itemIndex, 0);
		}
		else if (gameLogic.SetItemNum(EmptyPackageArray[id], true))
		{
			itemIndex = id;
			layers[6 + itemIndex] = new TextureLayer(-1, new Rect((texIconOpen.width + roomValue) * (@is * itemIndex) + roomValue, Screen.height - texIconOpen.height * this.@is, texIconOpen.width * this.@is, texIconOpen.height * this.@is), this.texIconOpen);
			EmptyPackageArray[itemIndex] = 0;
			PlayerPrefs.SetInt("PackageNum" + itemIndex, 0);
		}
		result = false;
		return result;
	}

	private int CheckPackageTool(int id)
	{
		int num = 0;
		int result;
		while (num < EmptyPackageArray.Length)
		{
			if (EmptyPackageArray[num] == id)
			{
				result = num + 1;
				return result;
			}
			num++;
		}
		result = 0;
		return result;
	}

	public virtual void ShowUseTimeTool()
	{
		ScreenControl screenControl = this;
		this.timeToolIndex = screenControl.CheckPackageTool(5);
		if (this.timeToolIndex > 0)
		{
			this.timeToolIndex--;
			this.saveMeCtrl.SetType(1);
		}
	}

	public virtual void UseTimeTool()
	{
		this.saveMeCtrl.DisableShow();
		if (platformer.CanUseTimeFlag)
		{
			platformer.SetShowTime();
			CtrlPackage(timeToolIndex, false);
			int num1 = PlayerPrefs.GetInt("TimeSandNum", 0);
			if (num1 > 0)
			{
				PlayerPrefs.SetInt("TimeSandNum", num1 - 1);
			}
			Utils.PlaySfx("time", 1f);
		}
	}
	public virtual void UseTimeToolWithCoin()
	{
		this.saveMeCtrl.DisableShow();
		if (platformer.CanUseTimeFlag)
		{
			int num = PlayerPrefs.GetInt("TotalCoin", 0);
			if (num >= GameConstants.KTimeToolPrice)
			{
				platformer.SetShowTime();
				PlayerPrefs.SetInt("TotalCoin", num - GameConstants.KTimeToolPrice);
				Utils.PlaySfx("time", 1f);
			}
		}
	}
	public virtual void SetRun()
	{
		ScreenControl screenControl = this;
		this.layers[5] = new TextureLayer(GameConstants.KMenuRun, new Rect(Screen.width - ((Texture)this.texIconRun).width * this.@is, Screen.height - ((Texture)this.texIconRun).height * this.@is, ((Texture)this.texIconRun).width * this.@is, ((Texture)this.texIconRun).height * this.@is), this.texIconRun);
		this.SetPackage();
		screenControl.ShowPackageHelp();
	}

	public virtual void Update()
	{
		ScreenControl screenControl = this;
		if (!showGUI)
		{
			return;
		}

		Vector2 vector = Input.mousePosition;
		vector.y = (float)Screen.height - vector.y;
		int num;
		 num = 0;
		int hit = 0;
		Rect[] array = new Rect[layers.Length];
		
		for (num = 0; num < array.Length; num++)
		{
			if (layers[num].IsEnabled() && layers[num].IsVisible() && layers[num].GetId() >= 0)
			{
				array[num] = layers[num].GetHitRect();
			}
			else
			{
				array[num] = new Rect(0, 0, 0, 0);
			}
		}
		if (Input.GetMouseButtonDown(0))
		{
			lastPressedControl = -1;
			hit = Utils.HitTest(vector, array);
			if (hit >= 0)
			{
				lastPressedControl = hit;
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
				hit = Utils.HitTest(vector, array);
				if (hit == lastPressedControl)
				{
					screenControl.ExecuteMenu(lastPressedControl);
				}
			}
			lastPressedControl = -1;
		}
		Status status;
		if (!layers[1].IsVisible())
		{
			status = gameLogic.GetStatus();
			layers[3].SetVisible(status == Status.Start);
			layers[4].SetVisible(status == Status.MainMenu || status == Status.Renew);
			layers[5].SetVisible(status == Status.MainMenu || status == Status.Renew);
		}
		TextureLayer[] array2 = layers;
		int j = 0;
		int length = array2.Length;
		while (j < length)
		{
			TextureLayer layer = array2[j];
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
		TextureLayer[] array = layers;
		int i = 0;
		int length = array.Length;
		while (i < length)
		{
			TextureLayer layer = array[i];
			if (layer.IsVisible() && layer.IsEnabled())
			{
				layer.Draw();
			}
			i++;
		}
	}

	private void ExecuteMenu(int index)
	{
		bool flag = false;
		int num = layers[index].GetId();
		if (num == GameConstants.KMenuClose || num == GameConstants.KMenuKnowAndClose)
		{
			layers[1].SetVisible(false);
			layers[2].SetVisible(false);
			layers[0].Fade(0.6f, (float)0, 0.5f, EaseMotionEffect.Linear, (float)0, WrapMode.ClampForever);
			if (num == GameConstants.KMenuKnowAndClose)
			{
				gameSettingManager.TurnOffHelpControl();
				gameSettingManager.Save();
			}
			flag = true;
		}
		else if (num >= GameConstants.KMenuPackage && num < (GameConstants.KMenuPackage + GameConstants.KDressCount))
		{
			flag = true;
			int num2 = num - GameConstants.KMenuPackage;
			if (haveStartFlag)
			{
				int num3 = 0;
				int num4 = this.EmptyPackageArray[num2];
				if (num4 == GameConstants.KEquipmentWing)
				{
					if (platformer.CanUseWingFlag)
					{
						platformer.SetShowWing(true);
						CtrlPackage(num2, false);
						num3 = PlayerPrefs.GetInt("AngelWingsNum", 0);
						if (num3 > 0)
						{
							PlayerPrefs.SetInt("AngelWingsNum", num3 - 1);
						}
						Utils.PlaySfx("wing", 1f);
					}
				}
				else if (num4 == GameConstants.KEquipmentBlink)
				{
					if (platformer.CanUseBlinkFlag)
					{
						platformer.SetShowBlink();
						CtrlPackage(num2, false);
						num3 = PlayerPrefs.GetInt("BlinkNum", 0);
						if (num3 > 0)
						{
							PlayerPrefs.SetInt("BlinkNum", num3 - 1);
						}
						Utils.PlaySfx("blink", 1f);
						gameLogic.PopupItem(9);
					}
				}
				else if (num4 == GameConstants.KEquipmentFuel)
				{
					if (platformer.CanUseFuelFlag)
					{
						platformer.SetFuel();
						this.CtrlPackage(num2, false);
						num3 = PlayerPrefs.GetInt("FuelNum", 0);
						if (num3 > 0)
						{
							PlayerPrefs.SetInt("FuelNum", num3 - 1);
						}
					}
				}
				else if (num4 == GameConstants.KEquipmentSuction)
				{
					if (platformer.CanUseMagentFlag)
					{
						platformer.SetShowMagent(true);
						this.CtrlPackage(num2, false);
						num3 = PlayerPrefs.GetInt("GoldMagnetNum", 0);
						if (num3 > 0)
						{
							PlayerPrefs.SetInt("GoldMagnetNum", num3 - 1);
						}
					}
				}
				else if (num4 == GameConstants.KEquipmentTime)
				{
					this.timeToolIndex = num2;
					this.UseTimeTool();
				}
				else if (num4 == GameConstants.KEquipmentRocket && platformer.CanUseRocketFlag)
				{
					gameLogic.BoxPickup(6);
					this.CtrlPackage(num2, false);
					num3 = PlayerPrefs.GetInt("RocketNum", 0);
					if (num3 > 0)
					{
						PlayerPrefs.SetInt("RocketNum", num3 - 1);
					}
				}
				platformer.CtrlControl(true);
			}
			else if (num2 == packageOpenNum)
			{
				GameConstants.KMenuShopBackScene = 1;
				GameConstants.KMenuShopSelectElement = 1;
				gameLogic.GotoScene(GameConstants.KScreenShop);
				GameLogic.SaveCoin();
			}
			else
			{
				CtrlPackage(num2, false);
			}
		}
		if (!flag)
		{
			this.gameLogic.OnMenuCommand(num);
			if (num == GameConstants.KMenuNext)
			{
				this.SetRun();
			}
		}
	}

	public virtual void Main()
	{
	}
}
