/*
 * Runs the home menu screen. Awake finds the animation planes in the scene by path and gives each
 * of the seven menu planes an id and a screen hit rectangle. Start sets up music, the Continue
 * button and the intro animation. Update turns a press followed by a release on the same control
 * into a menu action. That action goes through GotoScene, which records nextScene, fades to black
 * and arms a 0.4 s timer; OnTimer then loads the scene asynchronously. While nextScene is
 * non-negative, no further selection is accepted.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class StartMenu : MonoBehaviour {
	public GameLevelManager gameLevelManager;
	public GameSettingManager gameSettingManager;
    public ScreenEffect screenEffect;
	
	AnimPlane title;
	AnimPlane legend;
	AnimPlane chicken;
	AnimPlane shadow;
	/// <summary>
	/// The array index is what Utils.HitTest returns and what ExecuteMenu receives; the id set on
	/// each plane decides the action.
	/// </summary>
	AnimPlane[] commands;
	
	/// <summary>
	/// Either 1.0 or 0.5; it scales every hit-rectangle size set in Awake.
	/// </summary>
	float menuScale;
	
	Timer timer;
	
	/// <summary>
	/// The index of the control pressed on mouse-down, or -1 when no press is pending.
	/// </summary>
	int lastPressedControl = -1;
	
	/// <summary>
	/// The scene requested by GotoScene; -1 means none is pending.
	/// </summary>
	int nextScene = -1;
	
	AudioSource bgMusic;
	
	bool ipad;
	
	public virtual void Awake () {
		timer = (Timer) GetComponent(typeof(Timer));
		bgMusic = (AudioSource) GetComponent(typeof(AudioSource));
		title = (AnimPlane)GameObject.Find("/Animation Planes/Title").GetComponent(typeof(AnimPlane));
		chicken = (AnimPlane)GameObject.Find("/Animation Planes/Chicken").GetComponent(typeof(AnimPlane));
		shadow = (AnimPlane)GameObject.Find("/Animation Planes/Chicken Shadow").GetComponent(typeof(AnimPlane));
		commands = new AnimPlane[7];
		commands[0] = (AnimPlane)GameObject.Find("/Animation Planes/Menu/Continue").GetComponent(typeof(AnimPlane));
		commands[1] = (AnimPlane)GameObject.Find("/Animation Planes/Menu/Play").GetComponent(typeof(AnimPlane));
		commands[2] = (AnimPlane)GameObject.Find("/Animation Planes/Menu/Option").GetComponent(typeof(AnimPlane));
		commands[3] = (AnimPlane)GameObject.Find("/Animation Planes/About").GetComponent(typeof(AnimPlane));
		commands[4] = (AnimPlane)GameObject.Find("/Animation Planes/Menu/Shop").GetComponent(typeof(AnimPlane));
		commands[5] = (AnimPlane)GameObject.Find("/Animation Planes/Online").GetComponent(typeof(AnimPlane));
		commands[6] = (AnimPlane)GameObject.Find("/Animation Planes/FreeCoins").GetComponent(typeof(AnimPlane));
		GameObject online=GameObject.Find("/Animation Planes/Online");
		online.renderer.active=false;
		// The legend is only looked up on iPad or the lite version; otherwise it stays null and
		// PlayStartupAnimation skips it.
		if (ipad || GameConstants.IsLiteVersion()) {
			legend = (AnimPlane )GameObject.Find("/Animation Planes/Title Legend").GetComponent(typeof(AnimPlane));
		}
		// On the 320x480 profile the factor is 0.5, so Continue's 208x60 rectangle becomes 104x30.
		menuScale = Utils.GetScreenResProfile() != GameConstants.KScreenRes320480 ? 1.0f : 0.5f;

		GameObject menu = GameObject.Find("/Animation Planes/Menu");
		commands[0].SetId(GameConstants.KMenuContinue);
		commands[0].SetHitRect(Utils.Map3DPlaneTo2D(commands[0].gameObject, menu, 208 * menuScale, 60 * menuScale));
		commands[1].SetId(GameConstants.KMenuPlay);
		commands[1].SetHitRect(Utils.Map3DPlaneTo2D(commands[1].gameObject, menu, 187 * menuScale, 69 * menuScale));
		commands[2].SetId(GameConstants.KMenuOption);
		commands[2].SetHitRect(Utils.Map3DPlaneTo2D(commands[2].gameObject, menu, 188 * menuScale, 59 * menuScale));
		commands[3].SetId(GameConstants.KMenuAbout);
		// About, Online and FreeCoins are not under the Menu object, so this overload takes no
		// menu argument.
		commands[3].SetHitRect(Utils.Map3DPlaneTo2D(commands[3].gameObject, 96 * menuScale, 96 * menuScale));
		commands[4].SetId(GameConstants.KMenuShop);
		commands[4].SetHitRect(Utils.Map3DPlaneTo2D(commands[4].gameObject, menu, 125 * menuScale, 43 * menuScale));
		
		commands[5].SetId(GameConstants.KMenuOnline);
		commands[5].SetHitRect(Utils.Map3DPlaneTo2D(commands[5].gameObject, 96 * menuScale, 96 * menuScale));
		
		commands[6].SetId(GameConstants.KMenuFreeCoins);
		commands[6].SetHitRect(Utils.Map3DPlaneTo2D(commands[6].gameObject, 72 * menuScale, 72 * menuScale));
		
		
		AndroidPlugin.ShowHideAdBanner(false);
		
		GameConstants.IsSupportBilling = AndroidPlugin.IsSupportBilling();
		// With billing the lock count is 54; without it the count is 30.
		GameConstants.Level2LockNum = GameConstants.IsSupportBilling?54:30;
	}
	
	public virtual void Start () {
		Utils.AccumulateScreenEnter(GameConstants.KScreenHome);
		
		if (gameSettingManager.IsMusicEnabled()) bgMusic.Play();
		else bgMusic.Stop();

		// A player who has never played gets a dimmed, disabled Continue button.
		if (gameLevelManager.IsNeverPlayed()) {
			commands[0].SetAlpha(0.3f);
			commands[0].SetEnabled(false);
		}
		
		timer.Reset();
		StartCoroutine(PlayStartupAnimation());
		
		// Clearing nextScene lets GotoScene accept the first selection on this screen.
		nextScene = -1;
		
		screenEffect.FlashOff("black", 0.5f);
		
		InitPlayerPrefabData();
	}
	
	public virtual void InitPlayerPrefabData() {
		// The flag makes this a one-time grant of one of each item, added to whatever count is
		// already stored.
		if (PlayerPrefs.GetInt("InitPlayerPrefabData",0)!=1) {
			PlayerPrefs.SetInt("AngelWingsNum",PlayerPrefs.GetInt("AngelWingsNum",0)+1);
			PlayerPrefs.SetInt("GoldMagnetNum",PlayerPrefs.GetInt("GoldMagnetNum",0)+1);
			PlayerPrefs.SetInt("RocketNum",PlayerPrefs.GetInt("RocketNum",0)+1);
			PlayerPrefs.SetInt("InitPlayerPrefabData",1);
		}
	}
	
	public virtual void Update () {
		Vector2 mousePos = Input.mousePosition;
		// Input.mousePosition has its origin at the bottom left, so y is flipped to a top-left
		// origin. For example, with a screen height of 480, y 400 becomes 80.
		mousePos.y = Screen.height - mousePos.y;
			
		int i;
		// Rectangles are read again every frame, so changes to a plane's hit rectangle take effect
		// at once.
		Rect[] hitRect = new Rect[commands.Length];
		for(i = 0; i < hitRect.Length; i++) hitRect[i] = commands[i].GetHitRect();

		if (Input.GetMouseButtonDown(0)) {
			lastPressedControl = -1;
			int hit = Utils.HitTest(mousePos, hitRect);
			if (hit >= 0) {
				lastPressedControl = hit;
				commands[lastPressedControl].Click();
				Utils.PlaySfx("click", 1f);
			}
		}
		else if (Input.GetMouseButtonUp(0)) {
			// A menu runs only if the release lands on the control that was pressed; dragging off
			// the control cancels it.
			if (lastPressedControl >= 0) {
				int hit = Utils.HitTest(mousePos, hitRect);
				if (hit == lastPressedControl) ExecuteMenu(lastPressedControl);
			}
			lastPressedControl = -1;
		}
		
		// The chicken's id marks which flight leg PlayAnimChickenFly is on. Halfway through each
		// leg its depth is changed, and on leg 3 the shadow appears.
		if (chicken.IsAnimating()) {
			float t = chicken.GetAnimProgress();
			if (chicken.GetId() == 1 && t >= 0.5f) chicken.SetDepth(-8.5f);
			else if (chicken.GetId() == 2 && t >= 0.5f) chicken.SetDepth(-7.5f);
			else if (chicken.GetId() == 3 && t >= 0.5f) {
				chicken.SetDepth(-5);
				shadow.SetVisible(true);
			}
		}
		
		// Unity reports the Android back button as Escape, so back quits the app.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
	public virtual void FixedUpdate()
    {
        // Screen orientation follows the device between the two landscape orientations only.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft &&
            Screen.orientation != ScreenOrientation.LandscapeLeft) {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
	                
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight &&
            Screen.orientation != ScreenOrientation.LandscapeRight) {
            Screen.orientation = ScreenOrientation.LandscapeRight;
        }

    }	
	
	public virtual void OnTimer(TimerId id) {
		// A plain transition loads only if a scene is pending. The video transition goes through
		// OnVideoDismiss, which applies the same check.
		if (id == TimerId.KScreenTransitionDelay && nextScene >= 0) {
			StartCoroutine(LoadScene(nextScene));
		}
		else if (id == TimerId.KScreenTransitionVideoDelay) {
			OnVideoDismiss();
		}
	}
	
	public virtual void OnVideoDismiss() {
		if (nextScene >= 0) {
			StartCoroutine(LoadScene(nextScene));
		}
	}
	
	IEnumerator PlayStartupAnimation() {
		// The full intro plays only on the first entry to this screen; later entries go straight
		// to floating after 0.2 s.
		if (Utils.GetScreenEnter(GameConstants.KScreenHome) <= 1) {
			chicken.SetFlip(PlaneFlipType.None);
			chicken.ClearAnimation();
			chicken.SetId(0);
			chicken.SetDepth(-9.5f);
			chicken.SetPos(!ipad ? new Vector2(11.4f, 2.2f) : new Vector2(11.4f, 3f));
            chicken.SetScale(0.15f);
			shadow.ClearAnimation();
			shadow.SetVisible(false);
			// The title drops from y -14 to -6.28 (iPad: -13 to -6.6) over 1.4 s with a bounce.
			title.Move(!ipad ? new Vector2(0, -14) : new Vector2(0, -13), !ipad ? new Vector2(0, -6.28f) : new Vector2(0, -6.6f), 1.4f, EaseMotionEffect.Bounce, default(Vector2), WrapMode.PingPong);
			if (legend != null) {
				legend.SetVisible(false);
				// The legend appears 1.5 s after the title starts, zooming from 2.5 to 1 while
				// fading in over 0.5 s.
				yield return new WaitForSeconds(1.5f);
				legend.Zoom(2.5f, 1.0f, 1.2f, EaseMotionEffect.Bounce, 0f, WrapMode.Default);
				legend.Fade(0, 1.0f, 0.5f, EaseMotionEffect.Linear, 0f, WrapMode.Default);
				legend.SetVisible(true);
			}
			yield return new WaitForSeconds(1.5f);
			StartCoroutine(PlayAnimChickenFly());
		}
		else {
			StartCoroutine(PlayAnimChickenFloating(0.2f));
		}
	}
	
	/// <summary>
	/// The chicken bobs between y 2 and 3 (iPad: 2.5 and 3.5) every 2 s while the shadow pulses
	/// between scale 1 and 1.1, both looping.
	/// </summary>
	IEnumerator PlayAnimChickenFloating(float wait) {
		chicken.SetId(3);
		chicken.SetFlip(PlaneFlipType.None);
		chicken.SetPos(!ipad ? new Vector2(5.6f, 2f) : new Vector2(5.6f, 2.5f));
		shadow.SetPos(new Vector2(4.7f, 8.2f));

		if (wait > 0) yield return new WaitForSeconds(wait);
		
		if (ipad) chicken.Move(new Vector2(5.6f, 2.5f), new Vector2(5.6f, 3.5f), 2f, EaseMotionEffect.BackAndForth, default(Vector2), WrapMode.Loop);
		else chicken.Move(new Vector2(5.6f, 2f), new Vector2(5.6f, 3f), 2f, EaseMotionEffect.BackAndForth, default(Vector2), WrapMode.Loop);
		shadow.Zoom(1, 1.1f, 2f, EaseMotionEffect.BackAndForth, 0f, WrapMode.Loop);
	}
	
	/// <summary>
	/// The flight has three 1 s legs, each followed by a 1.2 s wait, with ids 1, 2 and 3 read by
	/// Update. The last leg ends at the position where floating starts, so the loop picks up
	/// without a jump.
	/// </summary>
	IEnumerator PlayAnimChickenFly() {
		if (ipad) chicken.Move(new Vector2(11.4f, 3f), new Vector2(4f, 4f), 1f, EaseMotionEffect.Bilinear, new Vector2(0, -15), WrapMode.PingPong);
		else chicken.Move(new Vector2(11.4f, 2.2f), new Vector2(4f, 3f), 1f, EaseMotionEffect.Bilinear, new Vector2(0, -20), WrapMode.PingPong);
		chicken.Zoom(0.15f, 0.3f, 1f, EaseMotionEffect.Linear, 0f, WrapMode.PingPong);
		chicken.SetId(1);
		yield return new WaitForSeconds(1.2f);
		// On the second leg the chicken flies leftward, so it is mirrored, and the mirror is
		// cleared again for the third leg.
		chicken.SetFlip(PlaneFlipType.Horizontal);
		if (ipad) chicken.Move(new Vector2(-2.3f, 4.26f), new Vector2(4.2f, 6.5f), 1f, EaseMotionEffect.Bilinear, new Vector2(0, -13), WrapMode.PingPong);
		else chicken.Move(new Vector2(-2.3f, 3.26f), new Vector2(4.2f, 5.5f), 1f, EaseMotionEffect.Bilinear, new Vector2(0, -13), WrapMode.PingPong);
		chicken.Zoom(0.4f, 0.6f, 1f, EaseMotionEffect.Linear, 0f, WrapMode.PingPong);
		chicken.SetId(2);
		yield return new WaitForSeconds(1.2f);
		chicken.SetFlip(PlaneFlipType.None);
		if (ipad) {
			chicken.Move(new Vector2(11.4f, 6.8f), new Vector2(5.6f, 2.5f), 1f, EaseMotionEffect.Bilinear, new Vector2(0, 8), WrapMode.PingPong);
			shadow.Move(new Vector2(12f, 13f), new Vector2(4.7f, 8.2f), 1f, EaseMotionEffect.Bilinear, new Vector2(0, 8), WrapMode.PingPong);
		}
		else {
			chicken.Move(new Vector2(11.4f, 5.8f), new Vector2(5.6f, 2f), 1f, EaseMotionEffect.Bilinear, new Vector2(0, 10), WrapMode.PingPong);
			shadow.Move(new Vector2(12f, 12f), new Vector2(4.7f, 8.2f), 1f, EaseMotionEffect.Bilinear, new Vector2(0, 10), WrapMode.PingPong);
		}
		chicken.Zoom(0.6f, 1f, 1f, EaseMotionEffect.Linear, 0f, WrapMode.PingPong);
		chicken.SetId(3);
		shadow.Zoom(0.6f, 1f, 1f, EaseMotionEffect.Linear, 0f, WrapMode.PingPong);
		yield return new WaitForSeconds(1.2f);
		StartCoroutine(PlayAnimChickenFloating(0));
	}
	
	void ExecuteMenu(int idx) {
		// The action is chosen by the plane's id, not its array position.
		int menuCode = commands[idx].GetId();
		if (menuCode == GameConstants.KMenuContinue) {
			gameLevelManager.SetCurGameLevel(gameLevelManager.GetContinueGameLevel());
			// KBigLevel is set from the continued level's difficulty before the game scene loads.
			GameConstants.KBigLevel = (int)gameLevelManager.GetCurGameLevel().difficulty;
			GotoScene(GameConstants.KScreenGame);
		}
		else if (menuCode == GameConstants.KMenuPlay) GotoScene(GameConstants.KScreenStage);
		else if (menuCode == GameConstants.KMenuOption) GotoScene(GameConstants.KScreenOption);
		else if (menuCode == GameConstants.KMenuAbout) GotoScene(GameConstants.KScreenAbout);
		else if (menuCode == GameConstants.KMenuShop) {
			// The shop and free-coins screens are given a back-scene value before the transition
			// starts.
			GameConstants.KMenuShopBackScene=0;
			GotoScene(GameConstants.KScreenShop);
		}
		else if (menuCode == GameConstants.KMenuFreeCoins) {
			GameConstants.KMenuFreeCoinsBackScene = 1;
			GotoScene(GameConstants.KScreenFreeCoins);
		}
	}
	
	void GotoScene(int scene) {
		// Repeated clicks during a transition are ignored once a scene is pending.
		if (nextScene >= 0) return;
        screenEffect.FlashOn("black", 0.3f);
		nextScene = scene;
		bgMusic.Stop();
		// The stage screen uses the video-delay timer id; every other screen uses the plain delay.
		// Both fire after 0.4 s.
		timer.AddTimer(scene == GameConstants.KScreenStage ? TimerId.KScreenTransitionVideoDelay : TimerId.KScreenTransitionDelay, 0.4f);
	}

	IEnumerator LoadScene(int scene) {
		// The loading indicator is shown only for scene numbers from KScreenStage to KScreenGame
		// inclusive.
		if (scene >= GameConstants.KScreenStage && scene <= GameConstants.KScreenGame) screenEffect.ShowInfoLoading();
		AsyncOperation async = Application.LoadLevelAsync(nextScene);
		yield return async;
	}
}
