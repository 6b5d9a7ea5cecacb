/*
 * Drives the free-coins menu. Awake hides the ad banner and wires a Back plane plus four offer
 * planes with scaled hit rects. Update turns a press and release on the same plane into either a
 * scene change or an offer choice; an offer choice highlights its row and asks the GetCoin object
 * named "GetFreeCoins" for that amount. Scene changes go through GotoScene, which flashes to black
 * and arms a timer, and OnTimer then loads the stored scene asynchronously.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class MenuFreeCoins : MonoBehaviour
{
    public ScreenEffect screenEffect;
    private AnimPlane[]	commands;
    private float	menuScale;
    private Timer timer;

    /// <summary>
    /// -1 means no control is held; between mouse down and up it holds the pressed plane index.
    /// </summary>
    private int	lastPressedControl = -1;
    /// <summary>
    /// Scene waiting for the transition timer; -1 means none is pending, and any other value makes
    /// GotoScene ignore later requests.
    /// </summary>
    private int	nextScene = -1;
    private bool	btnEnable = true;
    private int	backScene;
    /// <summary>
    /// Highlighted and requested offer row, 0 to 3; it starts at -1 so SetSelectBg hides every
    /// highlight at first.
    /// </summary>
    private int selectIndex = -1;
    public GameObject[]	elementArray;
    public GameObject[]	elementSelect;

    public virtual void Awake()
    {
        this.timer = this.GetComponent(typeof(Timer)) as Timer;

        AndroidPlugin.ShowHideAdBanner(false);

        this.menuScale = (Utils.GetScreenResProfile() != GameConstants.KScreenRes320480) ? 1.0f : 0.5f;
        this.commands	= new AnimPlane[5];
        this.commands[0]	= GameObject.Find("/Animation Planes/Back").GetComponent(typeof(AnimPlane)) as AnimPlane;
        this.commands[0].SetId(GameConstants.KMenuShopBack);
        this.commands[0].SetHitRect(Utils.Map3DPlaneTo2D(this.commands[0].gameObject, 84 * this.menuScale, 70 * this.menuScale));

        // Planes 1 to 4 come from elementArray 0 to 3, so plane i stands for offer i - 1.
        for (int i = 1; i < 5; i++) {
            this.commands[i]	= this.elementArray[i - 1].GetComponent(typeof(AnimPlane)) as AnimPlane;
            this.commands[i].SetId(GameConstants.KMenuShopSelect);
            // Offer hit rects are 588x76, or 294x38 on the 320x480 profile.
            this.commands[i].SetHitRect(Utils.Map3DPlaneTo2D(this.commands[i].gameObject, 588 * this.menuScale, 76 * this.menuScale));
        }
        
        this.backScene	= GameConstants.KMenuFreeCoinsBackScene;
        this.SetSelectBg();
    }

    public virtual void Start()
    {
        if (this.timer != null) {
            this.timer.Reset();
        }

        nextScene	= -1;
        screenEffect.FlashOff("black",0.5f);
    }

    public virtual void Update()
    {
        if (this.btnEnable) {
            Vector2 tempLocation = Input.mousePosition;
            tempLocation.y	= Screen.height - tempLocation.y;

            int	i;
            Rect[]	hitRects	= new Rect[this.commands.Length];
            for (i = 0; i < hitRects.Length; i++) {
                hitRects[i]	= this.commands[i].GetHitRect();
            }

            if (Input.GetMouseButtonDown(0)) {
                lastPressedControl	= -1;
                i		= Utils.HitTest(tempLocation, hitRects);
                // The hit index is kept even when it is -1, and the release branch then skips it.
                lastPressedControl	= i;

                // Only Back plays a press animation and sound; offers react on release.
                if (i == 0) {
                    this.commands[lastPressedControl].Click();
                    Utils.PlaySfx("click", 1.0f);
                } 
            } else if (Input.GetMouseButtonUp(0)) {
                if (lastPressedControl >= 0) {
                    i		= Utils.HitTest(tempLocation, hitRects);

                    if (i == lastPressedControl) {
                        if (i == 0) {
                            // backScene 0 returns to the shop and sets KMenuComeFromFreeCoins,
                            // while 1 returns home.
                            if (this.backScene == 0) {
                                this.GotoScene(GameConstants.KScreenShop);
                                GameConstants.KMenuComeFromFreeCoins = 1;
                            } else if (this.backScene == 1) {
                                this.GotoScene(GameConstants.KScreenHome);
                            }				
                        } else {
                            // Releasing on plane 3 selects offer 2, which GetFreeCoins turns into
                            // "2000".
                            this.selectIndex = i - 1;
                            this.SetSelectBg();
                            this.GetFreeCoins();
                        }
                    }
                }
                lastPressedControl	= -1;
            }
		} else {
			// With buttons off, no press is carried over to a later release.
			lastPressedControl	= -1;
		}

        // Escape requests the home scene whether or not buttons are enabled.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Utils.PlaySfx("click", 1.0f);
            this.GotoScene(GameConstants.KScreenHome);
        }
    }

    private void GetFreeCoins(){
        string name = null;
        // These names match the cases GetCoin.GetFreeCoinsSuccess grants; index 3, for example,
        // requests 5500 coins.
        switch (this.selectIndex) {
            case 0 :
                name = "500";
                break;
            case 1 :
                name = "1000";
                break;
            case 2 :
                name = "2000";
                break;
            case 3 :
                name = "5500";
                break;
        }

        (GameObject.Find("GetFreeCoins").transform.GetComponent(typeof(GetCoin)) as GetCoin).Get(name);
    }

    public virtual void GotoScene(int scene) {
        if (nextScene >= 0) {
            return;
        }
        
        screenEffect.FlashOn("black",0.3f);
        nextScene = scene;
        // A 0.4 s delay lets the 0.3 s flash finish before OnTimer loads the scene.
        timer.AddTimer(TimerId.KScreenTransitionDelay, 0.4f);
    }

    private void SetSelectBg(){
        for (int i = 0; i < this.elementSelect.Length; i++) {
            if (i == this.selectIndex) {
                this.elementSelect[i].transform.renderer.enabled = true;
            } else {
                this.elementSelect[i].transform.renderer.enabled = false;
            }
        }
    }

    public virtual void OnTimer(TimerId id) {
        // Other timer ids are ignored, and loading starts only while a transition is pending.
        if (id == TimerId.KScreenTransitionDelay && nextScene >= 0) {
            StartCoroutine(LoadScene(nextScene));
        }
    }
    private IEnumerator	LoadScene(int scene)	{
        // Scenes from KScreenStage to KScreenGame show the loading info first.
        if (scene >= GameConstants.KScreenStage && scene <= GameConstants.KScreenGame)
            screenEffect.ShowInfoLoading();

        AsyncOperation	async = Application.LoadLevelAsync(this.nextScene);

        yield return	async;
    }
}
