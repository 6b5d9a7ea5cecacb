/*
 * Runs the options screen, which has a back button, a music toggle, a sound-effect toggle and an
 * erase-data button. Each button is a 3D plane with an id and a screen hit rectangle set in Awake.
 * Update turns a press and release on the same button, or the Escape key, into a command. Each
 * toggle stores its next action in its button id and swaps both id and texture on every press,
 * while the settings manager records the new state. Leaving goes through GotoScene, which fades
 * out, sets a 0.4 s timer and ignores further calls once a scene is queued; OnTimer then loads
 * that scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OptionMenu : MonoBehaviour
{
	public GameLevelManager gameLevelManager;
	public GameSettingManager gameSettingManager;
	public ScreenEffect screenEffect;
	
	/// <summary>
	/// Index 0 is shown while the toggle's feature is off and index 1 while it is on. Both Awake
	/// and ExecuteMenu depend on this order.
	/// </summary>
	public Texture2D[] texOnOff;

	private AnimPlane[] commands;
	
	private float scale;
	private Timer timer;
	private int lastPressedControl              = -1;
	private int nextScene                       = -1;
	private AudioSource bgMusic;

	public void Awake()
	{

		timer = GetComponent<Timer>();
		
		bgMusic = GetComponent<AudioSource>();
		
		commands                                 	= new AnimPlane[4];
		
		// The back button's hit plane is its Label child, while the parent Back object is the one
		// repositioned below.
		commands[0]                             	= GameObject.Find("/Animation Planes/Back/Label").GetComponent<AnimPlane>();
		commands[1]                             	= GameObject.Find("/Animation Planes/Onoff Music").GetComponent<AnimPlane>();
		commands[2]                             	= GameObject.Find("/Animation Planes/Onoff Sfx").GetComponent<AnimPlane>();
		commands[3]                             	= GameObject.Find("/Animation Planes/Label Erase").GetComponent<AnimPlane>();
		
		scale                                   	= (Utils.GetScreenResProfile() != GameConstants.KScreenRes320480) ? 1.0f : 0.5f;
		
		GameObject back									= GameObject.Find("/Animation Planes/Back");
		// KUIBackPosX is indexed by the resolution profile, so it needs an entry for every value
		// that profile can take.
		float posx										= GameConstants.KUIBackPosX[Utils.GetScreenResProfile()];
		Vector3 pos										= back.transform.localPosition;
		pos.x                                           = posx;
		back.transform.localPosition 					= pos;
		
		commands[0].SetId(GameConstants.KMenuBack);
		commands[0].SetHitRect(Utils.Map3DPlaneTo2D(commands[0].gameObject, GameObject.Find("/Animation Planes/Back"), 160 * scale, 80 * scale));
		
		// The id holds what the next press will do. With music disabled, the id is KMenuMusicOn
		// and the off texture (index 0) shows.
		commands[1].SetId(!gameSettingManager.IsMusicEnabled() ? GameConstants.KMenuMusicOn : GameConstants.KMenuMusicOff);
		commands[1].SetHitRect(Utils.Map3DPlaneTo2D(commands[1].gameObject, 100 * scale, 54 * scale));
		commands[1].SetImage(texOnOff[!gameSettingManager.IsMusicEnabled() ? 0 : 1]);
		
		commands[2].SetId(!gameSettingManager.IsSfxEnabled() ? GameConstants.KMenuSfxOn : GameConstants.KMenuSfxOff);
		commands[2].SetHitRect(Utils.Map3DPlaneTo2D(commands[2].gameObject, 100 * scale, 54 * scale));
		commands[2].SetImage(texOnOff[!gameSettingManager.IsSfxEnabled() ? 0 : 1]);
		
		commands[3].SetId(GameConstants.KMenuEraseData);
		// At scale 0.5 this 318x54 rect becomes 159x27.
		commands[3].SetHitRect(Utils.Map3DPlaneTo2D(commands[3].gameObject, 318 * scale, 54 * scale));
		
		// Requests the ad banner hidden while this screen is open.
		AndroidPlugin.ShowHideAdBanner(false);
	}
	
	public void Start()
	{
		Utils.AccumulateScreenEnter(GameConstants.KScreenOption);
		if(gameSettingManager.IsMusicEnabled()) bgMusic.Play(); else bgMusic.Stop();
		if(timer != null) 		timer.Reset();
		nextScene                               = -1;
		screenEffect.FlashOff("black", 0.5f);
	}
	
	public void Update()
	{
		Vector2 mousePos                        = Input.mousePosition;
		// Flips y so it counts down from the top edge, as in the other menu.
		mousePos.y                              = Screen.height - mousePos.y;
		
		int i;
		int j;
		Rect[] hitRect                          = new Rect[commands.Length];
		
		for(i = 0; i < hitRect.Length; i++)
			hitRect[i]                          = commands[i].GetHitRect();
			
		// A command runs only when the release lands on the button that was pressed.
		if(Input.GetMouseButtonDown(0)) {
			lastPressedControl                  = -1;
			j                                   = Utils.HitTest(mousePos, hitRect);
			if(j >= 0) {
				lastPressedControl              = j;
				commands[lastPressedControl].Click();
				Utils.PlaySfx("click", 1.0f);
			}
		} else if(Input.GetMouseButtonUp(0)) {
			if(lastPressedControl >= 0) {
				j                               = Utils.HitTest(mousePos, hitRect);
				if(j == lastPressedControl)     ExecuteMenu(lastPressedControl);
			}
			lastPressedControl                  = -1;
		}
		
		// Escape goes home through the same GotoScene. Its guard stops repeated presses during the
		// fade from queuing a second transition.
		if(Input.GetKeyDown(KeyCode.Escape))	{
			Utils.PlaySfx("click", 1.0f);
			GotoScene(GameConstants.KScreenHome);
		}
	}
	
	public void FixedUpdate()
	{
		if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) Screen.orientation = ScreenOrientation.LandscapeLeft;
		if(Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) Screen.orientation = ScreenOrientation.LandscapeRight;
	}
	
	
	public void OnTimer(TimerId id)
	{
		if(id == TimerId.KScreenTransitionDelay && nextScene >= 0) StartCoroutine(LoadScene(nextScene));
	}
	
	
	public void OnDialogConfirm(string arg)
	{
		// int.Parse throws if the argument is not a whole number. Only the erase confirmation id
		// acts here, and it wipes the data of both managers.
		int cid                                 = int.Parse(arg);
		if(cid == GameConstants.KMsgConfirmEraseData) {
			Debug.Log("Erase Data");
			gameLevelManager.EraseData();
			gameSettingManager.EraseData();
		}
	}

	private void ExecuteMenu(int idx)
	{
		int id                                  = commands[idx].GetId();
		
		if(id == GameConstants.KMenuBack)   		{
			// The settings changed by the toggles are saved here, before leaving.
			gameSettingManager.Save();
			GotoScene(GameConstants.KScreenHome);
		} else if(id == GameConstants.KMenuMusicOn) {
			gameSettingManager.EnableMusic(true);
			commands[1].SetId(GameConstants.KMenuMusicOff);
			commands[1].SetImage(texOnOff[1]);
			bgMusic.Play();
		} else if(id == GameConstants.KMenuMusicOff) {
			gameSettingManager.EnableMusic(false);
			commands[1].SetId(GameConstants.KMenuMusicOn);
			commands[1].SetImage(texOnOff[0]);
			bgMusic.Stop();
		} else if(id == GameConstants.KMenuSfxOn) {
			gameSettingManager.EnableSfx(true);
			commands[2].SetId(GameConstants.KMenuSfxOff);
			commands[2].SetImage(texOnOff[1]);
		} else if(id == GameConstants.KMenuSfxOff) {
			gameSettingManager.EnableSfx(false);
			commands[2].SetId(GameConstants.KMenuSfxOn);
			commands[2].SetImage(texOnOff[0]);
		} else if(id == GameConstants.KMenuEraseData) {
			// This only opens the dialog. Erasing happens in OnDialogConfirm when this same
			// message id arrives as its argument.
			AndroidPlugin.ShowConfirmDialog(GameConstants.KMsgConfirmEraseData);
		}
   	}

	private void GotoScene(int scene)
	{
		// Once a scene is queued, further transitions are blocked, so a double press cannot
		// restart the fade or the timer.
		if(nextScene >= 0) return;
		screenEffect.FlashOn("black", 0.3f);
		nextScene                               = scene;
		bgMusic.Stop();
		timer.AddTimer(TimerId.KScreenTransitionDelay, 0.4f);
	}
	
	private IEnumerator LoadScene(int scene)
	{
		// Scene ids from KScreenStage to KScreenGame inclusive show the loading info first.
		if(scene >= GameConstants.KScreenStage && scene <= GameConstants.KScreenGame) screenEffect.ShowInfoLoading();
		
		AsyncOperation async                    = Application.LoadLevelAsync(nextScene);
		yield return async;
	}
}
