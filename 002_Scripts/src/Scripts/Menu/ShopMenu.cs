/*
 * Runs a shop screen with four AnimPlane buttons found by scene path, a back button and three
 * tabs, plus one content prefab instantiated for the chosen tab. Awake finds the buttons, sets
 * their hit rects and shows the initial tab. Update hit-tests the mouse against the button rects
 * and runs ExecuteMenu when a release lands on the pressed control. Tabs swap the content through
 * SetShow, which also swaps the tab textures. Leaving goes through GotoScene: a fade to black, a
 * Timer delay, then OnTimer starting the async scene load, so a Timer component must sit on the
 * same object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShopMenu : MonoBehaviour{
	public	GameLevelManager 	gameLevelManager;
	public	GameSettingManager 	gameSettingManager;
	public	ScreenEffect		screenEffect;	

	/// <summary>
	/// Order matters: 0 is back, 1 to 3 are the item, dress and gold tabs, matching SetShow's i+1
	/// mapping.
	/// </summary>
	private	AnimPlane[]			commands;
	private	float				screenResScale; 
	
	private	Timer				timer; 
	
	/// <summary>
	/// -1 means no press is in progress.
	/// </summary>
	private	int					lastPressedControl = -1;
	
	/// <summary>
	/// -1 means no scene change is pending; once set, GotoScene ignores further requests.
	/// </summary>
	private	int					nextScene = -1;

	public GameObject[] 		shopElement;
	private	Vector3 			StartPosition = Vector3.zero;
	public GameObject			eleMentParent;
	/// <summary>
	/// Two textures per tab, [2i] plain and [2i+1] highlighted, so six are needed.
	/// </summary>
	public Texture2D[] 			texBtn;
	private int 				scrollBarBtnState = -1;	
	
	private	float				dragDelta;
	private float				scrollBarBtnBegnY;
	private bool				btnEnable = true;
	private int					elementNum;
	
	private GameObject			shownElement;
	private int					shownElementIndex;

	private int					backScene;
	
	public void Awake(){
		timer = (this.GetComponent(typeof (Timer))) as Timer;
		AndroidPlugin.ShowHideAdBanner(false);
		// The 320x480 profile halves every hit rect size below.
		screenResScale = Utils.GetScreenResProfile() == GameConstants.KScreenRes320480 ? 0.5f : 1;
		
		commands = new AnimPlane[4];
		commands[0] = (GameObject.Find("/Animation Planes/GoldEleBack").GetComponent(typeof (AnimPlane))) as AnimPlane;
		commands[0].SetId(GameConstants.KMenuShopBack);
		commands[0].SetHitRect(Utils.Map3DPlaneTo2D(commands[0].gameObject, 84*screenResScale, 70*screenResScale));
		commands[1] = (GameObject.Find("/Animation Planes/Item").GetComponent(typeof (AnimPlane))) as AnimPlane;
		commands[1].SetId(GameConstants.KMenuShopItem);
		commands[1].SetHitRect(Utils.Map3DPlaneTo2D(commands[1].gameObject, 220*screenResScale, 80*screenResScale));
		commands[2] = (GameObject.Find("/Animation Planes/Dress").GetComponent(typeof (AnimPlane))) as AnimPlane;
		commands[2].SetId(GameConstants.KMenuShopDress);
		commands[2].SetHitRect(Utils.Map3DPlaneTo2D(commands[2].gameObject, 220*screenResScale, 80*screenResScale));
		commands[3] = (GameObject.Find("/Animation Planes/Gold").GetComponent(typeof (AnimPlane))) as AnimPlane;
		commands[3].SetId(GameConstants.KMenuShopGold);
		commands[3].SetHitRect(Utils.Map3DPlaneTo2D(commands[3].gameObject, 220*screenResScale, 80*screenResScale));
		// This one value picks both the opening tab in InitShow and the destination in BackScene.
		backScene = GameConstants.KMenuShopBackScene;
		this.InitShow();
	}
	
	
	public void Start() {
		if (timer != null)
			timer.Reset();
		nextScene = -1;
		screenEffect.FlashOff("black", 0.5f);
	}
	
	public void Update() {
		
		// While buttons are disabled, touches are ignored and any half-finished press is dropped;
		// Escape still works.
		if( btnEnable ){
			// check for touch/click activity in presses or in drag
			Vector2 	pos = Input.mousePosition;
			pos.y = Screen.height - pos.y;
			
			int		i;
			
			// gather command hit rect
			Rect[]		rect = new Rect[commands.Length];
			for (i=0; i<rect.Length; i++)
				rect[i] = commands[i].GetHitRect();
			
			
			// detect press
			if (Input.GetMouseButtonDown(0)) {
				lastPressedControl = -1;
				int ctrl = Utils.HitTest(pos, rect);
				lastPressedControl = ctrl;
				// Only the back button plays its click animation and sound on press; tabs react on
				// release alone.
				if(ctrl == 0 ){
					commands[lastPressedControl].Click();
					Utils.PlaySfx("click", 1);
				}
			}
			// detect release
			else if (Input.GetMouseButtonUp(0)) {
				if (lastPressedControl >= 0) {
					// check for intersection
					int ctrl = Utils.HitTest(pos, rect);
					// Release has to land on the same control as the press, so sliding off a
					// button cancels it.
					if (ctrl == lastPressedControl) {
						ExecuteMenu(lastPressedControl);
					}
				}
				
				lastPressedControl = -1;
			}
		}else{
			lastPressedControl = -1;
		}
		// check back button
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Utils.PlaySfx("click", 1);
			BackScene();
		}
	}
	
	private void InitShow(){
		// The static flag is consumed once and reset, so the next visit falls back to the
		// backScene rule.
		if( GameConstants.KMenuComeFromFreeCoins == 1 ){
			GameConstants.KMenuComeFromFreeCoins = 0;
			SetShow(2);
		}else if( backScene == 2 ){
			SetShow(1);
		}else if( backScene == 3 || backScene == 4 || backScene == 5 ){
			SetShow(2);
		}else{
			SetShow(0);
		}
	}
	
	/// <summary>
	/// Mapping: 0 home, 1 to 3 game, 4 stage, 5 level; any other value leaves the screen as is.
	/// </summary>
	private	void BackScene() {
		if (backScene == 0) 
			GotoScene(GameConstants.KScreenHome);
		else if (backScene >= 1 && backScene <= 3) 
			GotoScene(GameConstants.KScreenGame); 
		else if (backScene == 4) 
			GotoScene(GameConstants.KScreenStage); 
		else if (backScene == 5) 
			GotoScene (GameConstants.KScreenLevel); 
	}
	
	private void ExecuteMenu(int idx) {
		
		int		id = commands[idx].GetId();
		if (id == GameConstants.KMenuShopBack) {
			BackScene();
		}
		else if( id == GameConstants.KMenuShopItem ){
			SetShow(0);
		}else if( id == GameConstants.KMenuShopDress ){
			SetShow(1);
		}else if( id == GameConstants.KMenuShopGold ){
			SetShow(2);
		}
	}
	
	public void GotoScene(int scene)
	{
		// A second request during a pending transition, e.g. Escape during the fade, does nothing.
		if (nextScene >= 0)
			return;
		
		screenEffect.FlashOn("black", 0.3f);	
		nextScene = scene;
		
		// The 0.4 s delay outlasts the 0.3 s fade, so the load starts once the screen is black.
		timer.AddTimer(TimerId.KScreenTransitionDelay, 0.4f);
	}
	
	// process message for timer
	public void OnTimer(TimerId id) {
		if (id == TimerId.KScreenTransitionDelay) {
			if (nextScene >= 0) {
				StartCoroutine(LoadScene(nextScene));
			}		
		}
	}
	
	private IEnumerator LoadScene(int scene) { 
		// The loading indicator shows only for scene ids from Stage to Game inclusive; the load
		// uses nextScene, the same value OnTimer passes in.
		if (scene >=GameConstants.KScreenStage && scene <= GameConstants.KScreenGame) { 
			screenEffect.ShowInfoLoading();				
		}
		AsyncOperation async = Application.LoadLevelAsync(nextScene);
		yield return async;
	}
	
	public void ClickItem(){
		SetShow(0);
	}
	
	public void ClickDress(){
		SetShow(1);
	}
	
	public void ClickGold(){
		SetShow(2);
	}
	
	/// <summary>
	/// Replaces the shown content with a fresh instance of shopElement[index] at this object's
	/// position, rotated and parented here; index has to be 0 to 2.
	/// </summary>
	public void SetShow( int index ) {
		Destroy(shownElement);
		shownElementIndex = index;
		
		shownElement = Instantiate(shopElement[index]) as GameObject;
		shownElement.transform.position = this.transform.position;
		shownElement.transform.Rotate(new Vector3(90, -180, 0));
		shownElement.transform.parent = this.transform;
		
		// Highlights the chosen tab and shows the others plain.
		for( int i = 0; i < 3; ++i ){
			// 0,2,4
			// 1,3,5
			if( i == index )
				commands[i+1].SetImage(texBtn[2*i+1]);
			else
				commands[i+1].SetImage(texBtn[2*i]);
		}
	}
	
	/// <summary>
	/// Turns input back on and highlights tab index without changing the shown content;
	/// DisableButton does the same highlight but blocks input.
	/// </summary>
	public void EnableButton( int index ){
		btnEnable = true;
		for( int i = 0; i < 3; ++i ){
			// 0,2,4
			// 1,3,5
			if( i == index )
				commands[i+1].SetImage(texBtn[2*i+1]);
			else
				commands[i+1].SetImage(texBtn[2*i]);
		}
	}
	
	public void DisableButton( int index ){
		btnEnable = false;
		for( int i = 0; i < 3; ++i ){
			// 0,2,4
			// 1,3,5
			if( i == index )
				commands[i+1].SetImage(texBtn[2*i+1]);
			else
				commands[i+1].SetImage(texBtn[2*i]);
		}
	}
}
