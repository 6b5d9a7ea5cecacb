/*
 * Drives a tip panel that shows level numbers as digit textures and sells level unlocks and world
 * entry for coins kept in PlayerPrefs under "TotalCoin". The Set*Num methods fill digit slots and
 * then switch the world art and buttons. The Buy methods compare coins with a price chosen by
 * bigLevel. They either hide the panel and turn DialogCtrl into a shop prompt, or call
 * SetBuySuccess, deduct the coins and report an AndroidPlugin event. The panel is hidden by moving
 * it to (0, 40, 0), and levelNum, set only by SetLittleLevelNum, tells SetBuySuccess which level
 * to unlock.
 */
using UnityEngine;

[System.Serializable]
public class DifficultTipLevelCtrl : MonoBehaviour
{
    public GameLevelManager gameLevelManager;
    public LevelSelector levelSelector;
    public GameLogic gameLogic;
    public ScreenControl screenControl;
    public GameObject DialogGameObject;
    public Texture[] numTexture;
    /// <summary>
    /// Handed to DialogCtrl when the world price cannot be paid, and re-enabled for touch in Back,
    /// which checks it for null first.
    /// </summary>
    public CircularMenuLayout layout;
    /// <summary>
    /// Starts at 1; a value of 2 selects the KLittleLevel3, KAllLevel3 and KEnterBigLevel3 prices,
    /// the Level3Enter unlock and the ice-age art in EnterBigLevelChangeBigLevelTip.
    /// </summary>
    public int bigLevel;
    /// <summary>
    /// Zero-based level index from SetLittleLevelNum, or -1 when none was set; SetBuySuccess reads
    /// -1 as completing the current level rather than unlocking an index.
    /// </summary>
    private int levelNum;

    public DifficultTipLevelCtrl()
    {
        bigLevel = 1;
        levelNum = -1;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Returns to play: re-enables input and game logic with its GUI, resets the game, hides this
    /// panel and zeroes the DifficultTipTimes counter.
    /// </summary>
    public virtual void Replay()
    {
        screenControl.active = true;
        gameLogic.active = true;
        gameLogic.showGUI = true;
        gameLogic.Reset();
        transform.position = new Vector3(0, 40, 0);
        GameConstants.DifficultTipTimes = 0;
    }

    /// <summary>
    /// Shows num in up to three digit slots, "1" for hundreds, "2" for tens and "3" for units,
    /// hiding leading slots; for example 125 shows 1, 2, 5 and 47 hides "1" and shows 4, 7. Each
    /// digit indexes numTexture, so num must stay within 0 to 999 and the array needs ten entries.
    /// </summary>
    public virtual void SetStarNum(int num)
    {
        if (num > 99)
        {
            transform.FindChild("1")
                .renderer.enabled = true;
            transform.FindChild("2")
                .renderer.enabled = true;
            transform.FindChild("3")
                .renderer.enabled = true;
            transform.FindChild("1")
                .renderer
                .material
                .mainTexture = numTexture[num / 100];
            transform.FindChild("2")
                .renderer
                .material
                .mainTexture = numTexture[(num / 10) % 10];
            transform.FindChild("3")
                .renderer
                .material
                .mainTexture = numTexture[num % 10];
        }
        else
        {
            if (num > 9)
            {
                transform.FindChild("1")
                    .renderer.enabled = false;
                transform.FindChild("2")
                    .renderer.enabled = true;
                transform.FindChild("3")
                    .renderer.enabled = true;
                transform.FindChild("2")
                    .renderer
                    .material
                    .mainTexture = numTexture[num / 10];
                transform.FindChild("3")
                    .renderer
                    .material
                    .mainTexture = numTexture[num % 10];
            }
            else
            {
                transform.FindChild("1")
                    .renderer.enabled = false;
                transform.FindChild("2")
                    .renderer.enabled = false;
                transform.FindChild("3")
                    .renderer.enabled = true;
                transform.FindChild("3")
                    .renderer
                    .material
                    .mainTexture = numTexture[num];
            }
        }
        // Uses the bigLevel field, not GameConstants.KBigLevel, to choose the world art.
        EnterBigLevelChangeBigLevelTip(bigLevel);
    }

    /// <summary>
    /// Stores the zero-based index but displays it one-based: 12 is stored and shown as 13, with
    /// tens in "Number31" and units in "Number32"; 3 is shown as 4 in "Number31" with "Number32"
    /// hidden.
    /// </summary>
    public virtual void SetLittleLevelNum(int num)
    {
        levelNum = num;
        num = (num + 1);
        if (num > 9)
        {
            transform.FindChild("Number31")
                .renderer
                .material
                .mainTexture = numTexture[num / 10];
            transform.FindChild("Number32")
                .renderer.enabled = true;
            transform.FindChild("Number32")
                .renderer
                .material
                .mainTexture = numTexture[num % 10];
        }
        else
        {
            transform.FindChild("Number31")
                .renderer
                .material
                .mainTexture = numTexture[num];
            transform.FindChild("Number32")
                .renderer.enabled = false;
        }
        ChangeBigLevelTip();
    }

    /// <summary>
    /// Shows the current and next level one-based in the "Number1x" and "Number2x" slot pairs by
    /// the same two-digit rule, e.g. 8 and 9 display as 9 and 10; levelNum is left unchanged.
    /// </summary>
    public virtual void SetLittleLevelGameNum(int level, int nextLevel)
    {
        level = (level + 1);
        nextLevel = (nextLevel + 1);
        if (level > 9)
        {
            transform.FindChild("Number11")
                .renderer
                .material
                .mainTexture = numTexture[level / 10];
            transform.FindChild("Number12")
                .renderer.enabled = true;
            transform.FindChild("Number12")
                .renderer
                .material
                .mainTexture = numTexture[level % 10];
        }
        else
        {
            transform.FindChild("Number11")
                .renderer
                .material
                .mainTexture = numTexture[level];
            transform.FindChild("Number12")
                .renderer.enabled = false;
        }
        if (nextLevel > 9)
        {
            transform.FindChild("Number21")
                .renderer
                .material
                .mainTexture = numTexture[nextLevel / 10];
            transform.FindChild("Number22")
                .renderer.enabled = true;
            transform.FindChild("Number22")
                .renderer
                .material
                .mainTexture = numTexture[nextLevel % 10];
        }
        else
        {
            transform.FindChild("Number21")
                .renderer
                .material
                .mainTexture = numTexture[nextLevel];
            transform.FindChild("Number22")
                .renderer.enabled = false;
        }
        ChangeBigLevelTip();
    }

    /// <summary>
    /// The parameter hides the field of the same name; values other than 1 or 2 leave every child
    /// as it was, and "FantasyWorld" is not touched here.
    /// </summary>
    private void EnterBigLevelChangeBigLevelTip(int bigLevel)
    {
        if (bigLevel == 1)
        {
            transform.FindChild("UnderSea")
                .renderer.enabled = true;
            transform.FindChild("IceAge")
                .renderer.enabled = false;
            transform.FindChild("ButtonLevel2").active = true;
            transform.FindChild("ButtonLevel3").active = false;
        }
        else
        {
            if (bigLevel == 2)
            {
                transform.FindChild("UnderSea")
                    .renderer.enabled = false;
                transform.FindChild("IceAge")
                    .renderer.enabled = true;
                transform.FindChild("ButtonLevel2").active = false;
                transform.FindChild("ButtonLevel3").active = true;
            }
        }
    }

    /// <summary>
    /// Reads GameConstants.KBigLevel rather than bigLevel, hides "FantasyWorld" in both branches,
    /// and leaves the children alone for any other value.
    /// </summary>
    private void ChangeBigLevelTip()
    {
        if (GameConstants.KBigLevel == 1)
        {
            transform.FindChild("FantasyWorld")
                .renderer.enabled = false;
            transform.FindChild("UnderSea")
                .renderer.enabled = true;
            transform.FindChild("IceAge")
                .renderer.enabled = false;
            transform.FindChild("ButtonLittlelevel2").active = true;
            transform.FindChild("ButtonLittlelevel3").active = false;
            transform.FindChild("ButtonBiglevel2").active = true;
            transform.FindChild("ButtonBiglevel3").active = false;
        }
        else
        {
            if (GameConstants.KBigLevel == 2)
            {
                transform.FindChild("FantasyWorld")
                    .renderer.enabled = false;
                transform.FindChild("UnderSea")
                    .renderer.enabled = false;
                transform.FindChild("IceAge")
                    .renderer.enabled = true;
                transform.FindChild("ButtonLittlelevel3").active = true;
                transform.FindChild("ButtonLittlelevel2").active = false;
                transform.FindChild("ButtonBiglevel3").active = true;
                transform.FindChild("ButtonBiglevel2").active = false;
            }
        }
    }

    /// <summary>
    /// Buys the level stored in levelNum from the level selector.
    /// </summary>
    private void Buyonelevel()
    {
        print("Buyoneleve:" + levelNum);
        // A missing key counts as zero coins; the purchase goes through when coins equal the
        // price, e.g. 50 coins against a price of 50 leaves 0.
        var TotalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
        int payNum = GameConstants.KLittleLevel;
        if (bigLevel == 2)
        {
            payNum = GameConstants.KLittleLevel3;
        }
        // Not enough coins: hide this panel and turn the shared dialog into a shop prompt of type
        // 2, with KMenuShopBackScene set to 5.
        if (TotalCoin < payNum)
        {
            transform.position = new Vector3(0, 40, 0);
            (DialogGameObject
                .GetComponent(typeof(DialogCtrl)) as DialogCtrl)
                .dialogType = 2;
            DialogGameObject.transform.position = new Vector3(0, 0, 1);
            DialogGameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
            (DialogGameObject.transform.FindChild("Word")
                .GetComponent(typeof(TextMesh)) as TextMesh)
                .text = "Would you want \nto get more \ngold coins ?";
            GameConstants.KMenuShopBackScene = 5;
        }
        else
        {
            // SetBuySuccess runs before the coins are deducted and unlocks levelNum; the
            // selector's ShowLittleLevel is then called with that index and its haveSetTip flag
            // cleared.
            SetBuySuccess("onelevel");
            PlayerPrefs.SetInt("TotalCoin", (TotalCoin - payNum));
            levelSelector.ShowLittleLevel(levelNum);
            LevelSelector.haveSetTip = false;
            AndroidPlugin.OnEvent("onelevel");
        }
    }

    /// <summary>
    /// In-game variant of Buyonelevel: the shortfall prompt is dialog type 3 at (10, 3, -4) with
    /// back scene 3, and the tip counter is reset.
    /// </summary>
    private void Buyonelevelgame()
    {
        print("Buyonelevelgame");
        var TotalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
        int payNum = GameConstants.KLittleLevel;
        if (bigLevel == 2)
        {
            payNum = GameConstants.KLittleLevel3;
        }
        if (TotalCoin < payNum)
        {
            transform.position = new Vector3(0, 40, 0);
            GameConstants.DifficultTipTimes = 0;
            (DialogGameObject
                .GetComponent(typeof(DialogCtrl)) as DialogCtrl)
                .dialogType = 3;
            DialogGameObject.transform.position = new Vector3(10, 3, -4);
            (DialogGameObject.transform.FindChild("Word")
                .GetComponent(typeof(TextMesh)) as TextMesh)
                .text = "Would you want \nto get more \ngold coins ?";
            GameConstants.KMenuShopBackScene = 3;
        }
        else
        {
            // Replay resets the game and hides the panel before SetBuySuccess, which for levelNum
            // -1 completes the current level and issues the level-menu command.
            Replay();
            SetBuySuccess("onelevel");
            PlayerPrefs.SetInt("TotalCoin", (TotalCoin - payNum));
            AndroidPlugin.OnEvent("onelevel");
        }
    }

    /// <summary>
    /// Same flow as Buyonelevel at the all-level price; on success SetBuySuccess handles the whole
    /// big level and the selector is shown at the fixed index 17.
    /// </summary>
    private void Buyalllevel()
    {
        print("Buyalllevel");
        var TotalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
        int payNum = GameConstants.KAllLevel;
        if (bigLevel == 2)
        {
            payNum = GameConstants.KAllLevel3;
        }
        if (TotalCoin < payNum)
        {
            transform.position = new Vector3(0, 40, 0);
            (DialogGameObject
                .GetComponent(typeof(DialogCtrl)) as DialogCtrl)
                .dialogType = 2;
            DialogGameObject.transform.position = new Vector3(0, 0, 1);
            DialogGameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
            (DialogGameObject.transform.FindChild("Word")
                .GetComponent(typeof(TextMesh)) as TextMesh)
                .text = "Would you want \nto get more \ngold coins ?";
            GameConstants.KMenuShopBackScene = 5;
        }
        else
        {
            SetBuySuccess("alllevel");
            PlayerPrefs.SetInt("TotalCoin", (TotalCoin - payNum));
            levelSelector.ShowLittleLevel(17);
            AndroidPlugin.OnEvent("alllevel");
        }
    }

    /// <summary>
    /// Like Buyonelevelgame at the all-level price, but the shortfall path also reactivates the
    /// game logic and its GUI before opening the shop prompt.
    /// </summary>
    private void Buyalllevelgame()
    {
        print("Buyalllevelgame");
        var TotalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
        int payNum = GameConstants.KAllLevel;
        if (bigLevel == 2)
        {
            payNum = GameConstants.KAllLevel3;
        }
        if (TotalCoin < payNum)
        {
            gameLogic.active = true;
            gameLogic.showGUI = true;
            transform.position = new Vector3(0, 40, 0);
            GameConstants.DifficultTipTimes = 0;
            (DialogGameObject
                .GetComponent(typeof(DialogCtrl)) as DialogCtrl)
                .dialogType = 3;
            DialogGameObject.transform.position = new Vector3(10, 3, -4);
            (DialogGameObject.transform.FindChild("Word")
                .GetComponent(typeof(TextMesh)) as TextMesh)
                .text = "Would you want \nto get more \ngold coins ?";
            GameConstants.KMenuShopBackScene = 3;
        }
        else
        {
            Replay();
            SetBuySuccess("alllevel");
            PlayerPrefs.SetInt("TotalCoin", (TotalCoin - payNum));
            AndroidPlugin.OnEvent("alllevel");
        }
    }

    /// <summary>
    /// Buys entry to the next world at the KEnterBigLevel2 or KEnterBigLevel3 price.
    /// </summary>
    private void Buynextscene()
    {
        var self_ = this;
        print("Buynextscene");
        var TotalCoin = PlayerPrefs.GetInt("TotalCoin", 0);
        int payNum = GameConstants.KEnterBigLevel2;
        if (bigLevel == 2)
        {
            payNum = GameConstants.KEnterBigLevel3;
        }
        if (TotalCoin < payNum)
        {
            // The shortfall dialog is also given the layout and uses type 1 with back scene 4.
            transform.position = new Vector3(0, 40, 0);
            (DialogGameObject
                .GetComponent(typeof(DialogCtrl)) as DialogCtrl)
                .layout = layout;
            (DialogGameObject
                .GetComponent(typeof(DialogCtrl)) as DialogCtrl)
                .dialogType = 1;
            DialogGameObject.transform.position = new Vector3(0, 0, 1);
            DialogGameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
            (DialogGameObject.transform.FindChild("Word")
                .GetComponent(typeof(TextMesh)) as TextMesh)
                .text = "Would you want \nto get more \ngold coins ?";
            GameConstants.KMenuShopBackScene = 4;
        }
        else
        {
            // SetBuySuccess records Level2Enter or Level3Enter and hides the matching lock; the
            // reported event is "nextscene" for bigLevel 1 and "snowscene" for 2, and Back then
            // closes the panel.
            SetBuySuccess("nextscene");
            PlayerPrefs.SetInt("TotalCoin", (TotalCoin - payNum));
            if (bigLevel == 1)
            {
                AndroidPlugin.OnEvent("nextscene");
            }
            else
            {
                if (bigLevel == 2)
                {
                    AndroidPlugin.OnEvent("snowscene");
                }
            }
            self_.Back();
        }
    }

    /// <summary>
    /// Closes the panel and restores the menu: the banner is shown unless "AD" is 1, which
    /// SetBuySuccess("removead") stores; the Back label animation is re-enabled,
    /// StageMenu.haveSetTip is cleared and menu touch is restored.
    /// </summary>
    private void Back()
    {
        print("Back");
        if (PlayerPrefs.GetInt("AD") != 1)
        {
            AndroidPlugin.ShowHideAdBanner(true);
        }
        transform.position = new Vector3(0, 40, 0);
        (GameObject
            .Find("/Animation Planes/Back/Label")
            .GetComponent(typeof(AnimPlane)) as AnimPlane)
            .SetEnabled(true);
        StageMenu.haveSetTip = false;
        if (layout != null) layout.canTouch = true;
    }

    /// <summary>
    /// Both AD handlers show little level 1 on the scene's "Level Selector" and then destroy this
    /// panel; ADYes first starts the "removead" purchase, a name SetBuySuccess handles.
    /// </summary>
    private void ADNo()
    {
        (GameObject
            .Find("Level Selector")
            .GetComponent(typeof(LevelSelector)) as LevelSelector)
            .ShowLittleLevel(1);
        KillMe();
    }

    private void ADYes()
    {
        var self_ = this;
        AndroidPlugin.Purchase("removead");
        (GameObject
            .Find("Level Selector")
            .GetComponent(typeof(LevelSelector)) as LevelSelector)
            .ShowLittleLevel(1);
        self_.KillMe();
    }

    /// <summary>
    /// Applies a bought item by name; names other than the four checked below change nothing.
    /// </summary>
    public virtual void SetBuySuccess(string name)
    {
        if (name == "onelevel")
        {
            // -1 means no level index was stored, so the current level is completed and the level
            // menu opened; otherwise that index is unlocked within GameConstants.KBigLevel and the
            // selector's difficulty view refreshed.
            if (levelNum == -1)
            {
                gameLevelManager.OnCurrentLevelComplete();
                gameLogic.OnMenuCommand(GameConstants.KMenuLevelMenu);
            }
            else
            {
                gameLevelManager.UnlockNumLevel(GameConstants.KBigLevel, levelNum);
                levelSelector.SetDifficulty((GameDifficulty)GameConstants.KBigLevel, levelNum, false);
            }
            print("SetBuySuccess: " + name);
        }
        if (name == "alllevel")
        {
            // Hands the whole big level to SetLevelComplete before the same -1 branching as for
            // one level, without a separate unlock call.
            gameLevelManager.SetLevelComplete((GameDifficulty)GameConstants.KBigLevel);
            if (levelNum == -1)
            {
                gameLogic.OnMenuCommand(GameConstants.KMenuLevelMenu);
            }
            else
            {
                levelSelector.SetDifficulty((GameDifficulty)GameConstants.KBigLevel, levelNum, false);
            }
            print("SetBuySuccess: " + name);
        }
        if (name == "nextscene")
        {
            // This branch uses the bigLevel field to choose the saved flag and the lock child
            // under "Animation Planes/Selector".
            if (bigLevel == 1)
            {
                PlayerPrefs.SetInt("Level2Enter", 1);
                GameObject
                    .Find("Animation Planes").transform
                    .FindChild("Selector").FindChild("Lock1").renderer.enabled = false;
            }
            else
            {
                if (bigLevel == 2)
                {
                    PlayerPrefs.SetInt("Level3Enter", 1);
                    GameObject
                        .Find("Animation Planes").transform
                        .FindChild("Selector").FindChild("Lock2").renderer.enabled = false;
                }
            }
            print("SetBuySuccess: " + name);
        }
        // Hides the banner and saves "AD" as 1, which Back checks before showing the banner again.
        if (name == "removead")
        {
            AndroidPlugin.ShowHideAdBanner(false);
            PlayerPrefs.SetInt("AD", 1);
            print("SetBuySuccess: " + name);
        }
    }

    /// <summary>
    /// Logs only; coins and unlocks are untouched on a failed purchase.
    /// </summary>
    public virtual void SetBuyFail(string name)
    {
        print("SetBuyFail: " + name);
    }

    /// <summary>
    /// Destroys the whole GameObject, not just this component.
    /// </summary>
    private void KillMe()
    {
        Destroy(gameObject);
    }
}
