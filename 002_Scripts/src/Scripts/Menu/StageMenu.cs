/*
 * Drives a stage selection screen built on a CircularMenuLayout in the same object. This component
 * receives the layout's SendMessage callbacks to swap the title and sky images, turn the selector
 * with the items, and either enter a stage or show a locked-stage tip. Which of stages 2 and 3 are
 * open comes from PlayerPrefs: the star total against each lock threshold, or an earlier-entry
 * flag. The back button and Escape go home. Every scene change fades to black, waits on a Timer,
 * then loads asynchronously.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Images for one stage, indexed by the layout's selection, so stageRes needs an entry for each
/// selectable item.
/// </summary>
[System.Serializable]
public class StageResBundle{
	public	Texture2D texTitle;
	public	Texture2D texSky;
}

[System.Serializable]
public class StageMenu : MonoBehaviour{
	public	GameLevelManager 	gameLevelManager;
	public	GameSettingManager 	gameSettingManager;
	public	ScreenEffect		screenEffect;	
	public	StarCtrl 			starCtrl;
	
	public	StageResBundle[]	stageRes;
	
	private	CircularMenuLayout	layout;
	
	private	AnimPlane			selector;
	private	AnimPlane			title;
	private AnimPlane			sky;
	private AnimPlane[]			layers;
	
	private	float				screenResScale; 
	
	private	Timer				timer; 
	
	private	int					lastPressedControl = -1;
	
	private	int					nextScene = -1;
	
	private	AudioSource			bgMusic;
	
	/// <summary>
	/// Static so the locked tip appears at most once until Start resets it.
	/// </summary>
	public	static bool 		haveSetTip = false;
	
	/// <summary>
	/// Highest open stage, 1 to 3; CanToWhichBigLevel can raise it but never lowers it.
	/// </summary>
	private	int					canToWhichBigLevel = 1;
	private	bool 				canToBigLevel2;
	private bool 				canToBigLevel3;
	
	/// <summary>
	/// Zero-based stage that ChangeBg applies to images and selection; Start sets it from the
	/// highest open stage.
	/// </summary>
	public	int					changeBgIdx;
	
	public void Awake(){
		layout = (this.GetComponent(typeof (CircularMenuLayout))) as CircularMenuLayout;
		timer = (this.GetComponent(typeof (Timer))) as Timer;
		bgMusic = (this.GetComponent(typeof(AudioSource))) as AudioSource;
		screenResScale = Utils.GetScreenResProfile() == GameConstants.KScreenRes320480 ? 0.5f : 1;
		
		GameObject back = GameObject.Find("/Animation Planes/Back");
		float backPosX = GameConstants.KUIBackPosX[Utils.GetScreenResProfile()];
		// Subtracting (x - backPosX) sets the back button's local x to the per-resolution value
		// while keeping y and z.
		back.transform.localPosition -= new Vector3(back.transform.localPosition.x - backPosX, 0, 0);
		
		layers = new AnimPlane[1];
		selector = (GameObject.Find("/Animation Planes/Selector").GetComponent(typeof (AnimPlane))) as AnimPlane;
		title = (GameObject.Find("/Animation Planes/Title/Label").GetComponent(typeof (AnimPlane))) as AnimPlane;
		sky = (GameObject.Find("/Animation Planes/Sky").GetComponent(typeof (AnimPlane))) as AnimPlane;
		layers[0] = (GameObject.Find("/Animation Planes/Back/Label").GetComponent(typeof (AnimPlane))) as AnimPlane;
		layers[0].SetId(GameConstants.KMenuBack);
		layers[0].SetHitRect(Utils.Map3DPlaneTo2D(layers[0].gameObject, GameObject.Find("/Animation Planes/Back"), 250*screenResScale, 250*screenResScale));
		
		// The layout gets a rectangle from 28% to 82% of screen height, a count of 4, and a point
		// and length both taken from 0.69 of screen height.
		layout.Init(new Rect(0, Screen.height*0.28f, Screen.width, Screen.height*0.54f), 
					4, 
					new Vector2(Screen.width*0.5f, (-0.69f*Screen.height)), 
					0.69f*Screen.height,
					true);
		// The ad banner shows unless the "AD" preference is exactly 1.
		if( PlayerPrefs.GetInt("AD") != 1 ){
			AndroidPlugin.ShowHideAdBanner(true);
		}else{
			AndroidPlugin.ShowHideAdBanner(false);
		}
	}
	
	
	public void Start() {
		Utils.AccumulateScreenEnter(GameConstants.KScreenStage);
		if( gameSettingManager.IsMusicEnabled() )
			bgMusic.Play();
		else
			bgMusic.Stop();
			
		if (timer != null)
			timer.Reset();
		nextScene = -1;
		haveSetTip = false;
		screenEffect.FlashOff("black", 0.5f);
		// Shake direction is a coin flip and its size random between 30 and 40.
		selector.Shake(PlaneAnimShakeType.Circular, 2, (Random.value < 0.5f ? -1 : 1) * UnityEngine.Random.Range(30f, 40f));
		
		// Unlock state has to be computed before ShowLock and before choosing the selector
		// animation.
		CanToWhichBigLevel();	
		
		ShowLock();
		LoadStar();
		
		// Example: with stage 3 open, changeBgIdx becomes 2 and the 1-to-3 selector animation
		// plays.
		if (canToWhichBigLevel == 3) {
			changeBgIdx = 2;
			PlayLevel1ToLevel3Animation();
		}else if(canToWhichBigLevel == 2) {
			changeBgIdx = 1;
			PlayLevel1ToLevel2Animation();	
		}else {
			changeBgIdx = 0;	
			PlayLevel3ToLevel1Animation();
		}
	}
	
	private void CanToWhichBigLevel() {
		// Stage 3 is checked second, so when both thresholds are met the result is 3.
		if (PlayerPrefs.GetInt("LevelStar") >= GameConstants.Level2LockNum ||
		PlayerPrefs.GetInt("Level2Enter") >= 1) {
			canToWhichBigLevel = 2;
			canToBigLevel2 = true;
		}else {
			canToBigLevel2 = false;
		}
		
		if (PlayerPrefs.GetInt("LevelStar") >= GameConstants.Level3LockNum ||
		PlayerPrefs.GetInt("Level3Enter") >= 1) {
			canToWhichBigLevel = 3;	
			canToBigLevel3 = true;
		}else {
			canToBigLevel3 = false;
		}
	}
	
	public void ShowLock() {
		if (canToBigLevel2)	
			GameObject.Find("Animation Planes").transform.FindChild("Selector").FindChild("Lock1").renderer.enabled = false;
		if (canToBigLevel3)
			GameObject.Find("Animation Planes").transform.FindChild("Selector").FindChild("Lock2").renderer.enabled = false;
	}
	
	public void LoadStar() {
		int star = PlayerPrefs.GetInt("LevelStar");
		starCtrl.SetStar(star);
	}
	
	public void ChangeBg() {
		title.SetImage(stageRes[changeBgIdx].texTitle);
		sky.SetImage(stageRes[changeBgIdx].texSky);
		layout.SetCurSel(changeBgIdx);
	}
	
	public void PlayLevel2ToLevel1Animation() {
		GameObject.Find("/Animation Planes/Selector").animation.Play("SelectorAnimation1");
	}
	
	public void PlayLevel1ToLevel2Animation() {
		GameObject.Find("/Animation Planes/Selector").animation.Play("SelectorAnimation2");
	}
	
	public void PlayLevel3ToLevel1Animation() {
		GameObject.Find("/Animation Planes/Selector").animation.Play("SelectorAnimation3to1");	
	}
	
	public void PlayLevel1ToLevel3Animation() {
		GameObject.Find("/Animation Planes/Selector").animation.Play("SelectorAnimation1to3");		
	}
	
	public void Update() {
		// check for touch/click activity in presses or in drag
		Vector2 pos = Input.mousePosition;
		pos.y = Screen.height - pos.y;
		
		int		i;
		
		// gather command hit rect
		Rect[]		rect = new Rect[layers.Length];
		for (i=0; i<rect.Length; i++)
			rect[i] = layers[i].GetHitRect();
		
		
		
		
		// detect press
		if (Input.GetMouseButtonDown(0)) {
			lastPressedControl = -1;
			int ctrl = Utils.HitTest(pos, rect);
			if (ctrl >= 0) {
				lastPressedControl = ctrl;
				// Press feedback only; the action waits for a matching release.
				layers[lastPressedControl].Click(1.15f);
				Utils.PlaySfx("click", 1);
			}
		}
		// detect release
		else if (Input.GetMouseButtonUp(0)) {
			if (lastPressedControl >= 0) {
				// check for intersection
				int ctrl = Utils.HitTest(pos, rect);
				if (ctrl == lastPressedControl) {
					ExecuteMenu(layers[lastPressedControl].GetId());
				}
			}
			
			lastPressedControl = -1;
		}	
		
		// check back button
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Utils.PlaySfx("click", 1);
			GotoScene(GameConstants.KScreenHome);
		}
	}
	
	public void FixedUpdate() {
		// Follows the device between the two landscape orientations; any other device orientation
		// leaves the screen orientation unchanged.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
			Screen.orientation = ScreenOrientation.LandscapeRight;
	}
	
	
	// process message for timer
	public void OnTimer(TimerId id) {
		if (id == TimerId.KScreenTransitionDelay) {
			if (nextScene >= 0) {
				StartCoroutine(LoadScene(nextScene));	
			}		
		}
	}
	
	public void CircularMenuLayout_OnSelClicked() {
		
		// Unlock state is read again below, so stars gained since Start take effect.
		int cur = layout.GetCurSel();
		selector.Click(1.015f);
		Utils.PlaySfx("click", 1);
		
		CanToWhichBigLevel();
		ShowLock();
		
		if (cur == 0) {
			// The static KBigLevel carries the chosen stage to the next scene.
			GameConstants.KBigLevel = cur;
			LevelSelector.isOtherComeInFlag = false;
			ExecuteMenu(GameConstants.KMenuStage);
		}else if ((cur == 1 || cur == 2)) {
			if ( (cur == 1 && canToBigLevel2) ||
				   (cur == 2 && canToBigLevel3) ) {
				GameConstants.KBigLevel = cur;
				LevelSelector.isOtherComeInFlag = false;
				ExecuteMenu(GameConstants.KMenuStage);
			}else if (!haveSetTip) {
				int starNum = 0;
				
				// Star requirement shown in the tip for the locked stage.
				if (cur == 1)
					starNum = GameConstants.Level2LockNum;
				else
					starNum = GameConstants.Level3LockNum;
				
				haveSetTip = true;
				AndroidPlugin.ShowHideAdBanner(false);
				GameObject go = (GameObject.Find ("DifficultTip"));
    			// Moves the tip object into view at the origin, at z -4.
    			go.transform.position = new Vector3(0, 0, -4);
				(go.transform.GetComponent(typeof(DifficultTipLevelCtrl)) as DifficultTipLevelCtrl).bigLevel = cur;
				(go.transform.GetComponent(typeof(DifficultTipLevelCtrl)) as DifficultTipLevelCtrl).SetStarNum(starNum);
				(go.transform.GetComponent(typeof(DifficultTipLevelCtrl)) as DifficultTipLevelCtrl).layout = layout;
    	
				
				// The back button and layout touches stay off while the tip is up; the tip
				// controller has been given the layout reference.
				layers[0].SetEnabled(false);
				layout.canTouch = false;
			}
		}else {
			// Any index other than 0 to 2 only shakes the selector, with a smaller random size
			// between 5 and 10.
			selector.Shake(PlaneAnimShakeType.Circular, 1.2f, (Random.value < 0.5f ? -1 : 1) * UnityEngine.Random.Range(5f, 10f));
		}
	}
	
	public void CircularMenuLayout_OnSelChanged() {
		int cur = layout.GetCurSel();
		// cur indexes stageRes directly, so a -1 or out-of-range selection would fail here.
		title.SetImage(stageRes[cur].texTitle);
		sky.SetImage(stageRes[cur].texSky);		
	}
	
	public void CircularMenuLayout_OnLayoutUpdate(object args) {
		CircularMenuLayoutItem[] items = (CircularMenuLayoutItem[])args;
		// The selector turns with item 0's angle.
		float angle = items[0].GetDegree();
		selector.SetRotate(angle);
	}
	
	private void ExecuteMenu(int id) {
		if (id == GameConstants.KMenuBack) {
			GotoScene(GameConstants.KScreenHome);
		}
		else if (id >= GameConstants.KMenuStage) {
			LevelSelector.isOtherComeInFlag = false;
			GotoScene(GameConstants.KScreenLevel);
		}
	}
	
	private	void GotoScene(int scene)
	{
		if (nextScene >= 0)
			return;
		
		screenEffect.FlashOn("black", 0.3f);	
		nextScene = scene;
		// Music stops when the fade begins, not at load.
		bgMusic.Stop();
		
		timer.AddTimer(TimerId.KScreenTransitionDelay, 0.4f);
	}
	
	private IEnumerator LoadScene(int scene) { 
		if (scene >=GameConstants.KScreenStage && scene <= GameConstants.KScreenGame) { 
			screenEffect.ShowInfoLoading();				
		}
		// Loads nextScene, the same value OnTimer passes in as scene.
		AsyncOperation async = Application.LoadLevelAsync(nextScene);
		yield return async;
	}
}
