/*
 * Runs a menu screen of five animated 3D buttons. Awake finds the buttons in the scene and gives
 * each one an id and a screen hit rectangle. Update turns a touch into a press, and ExecuteMenu
 * acts when the press is completed. The back button goes home through GotoScene, which fades to
 * black and sets a 0.4 s timer, and OnTimer then loads the scene asynchronously. The leaderboard
 * and achievements buttons stay dimmed and cannot be pressed until GameCenterManager reports a
 * login. OnAdShow and OnAdHide slide button 1 aside and back, except on the KScreenRes7681024
 * profile.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OnlineMenu : MonoBehaviour
{
	public GameLevelManager gameLevelManager;
	public GameSettingManager gameSettingManager;
	public ScreenEffect screenEffect;

	/// <summary>
	/// Index 0 is back, 1 and 2 are the share buttons, 3 is leaderboard and 4 is achievements.
	/// Update treats indices 3 and 4 as the buttons that need a login.
	/// </summary>
	private AnimPlane[] commands;
	
	private float scale;
	private Timer timer;
	/// <summary>
	/// Holds the index of the button the current press started on, or -1. A release runs a command
	/// only when it lands on this same button.
	/// </summary>
	private int lastPressedControl              = -1;
	/// <summary>
	/// Holds the scene queued by GotoScene, or -1 while no transition is pending. OnTimer loads a
	/// scene only when this value is 0 or more.
	/// </summary>
	private int nextScene                       = -1;
	
	/// <summary>
	/// While this is false, Update blanks the hit rects of buttons 3 and 4.
	/// </summary>
	private bool enableCommand;
	private AudioSource bgMusic;
	private bool ipad;

	public void Awake()
	{

		timer = GetComponent<Timer>();

		bgMusic = GetComponent<AudioSource>();
		ipad = Utils.GetScreenResProfile() == GameConstants.KScreenRes7681024 ? true : false;

		commands                                = new AnimPlane[5];

		commands[0]                             = GameObject.Find("/Animation Planes/Back").GetComponent<AnimPlane>();
		commands[1]                             = GameObject.Find("/Animation Planes/Facebook").GetComponent<AnimPlane>();
		commands[2]                             = GameObject.Find("/Animation Planes/Twitter").GetComponent<AnimPlane>();
		commands[3]                             = GameObject.Find("/Animation Planes/Leaderboard").GetComponent<AnimPlane>();
		commands[4]                             = GameObject.Find("/Animation Planes/Achievements").GetComponent<AnimPlane>();


		// Hit sizes are halved on KScreenRes320480. For example, the back button's 160x80 becomes
		// 80x40.
		scale                                   = (Utils.GetScreenResProfile() != GameConstants.KScreenRes320480) ? 1.0f : 0.5f;
		commands[0].SetId(GameConstants.KMenuBack);
		commands[0].SetHitRect(Utils.Map3DPlaneTo2D(commands[0].gameObject, 160 * scale, 80 * scale));

		commands[1].SetId(GameConstants.KMenuShareFacebook);
		commands[1].SetHitRect(Utils.Map3DPlaneTo2D(commands[1].gameObject, 101 * scale, 104 * scale));

		commands[2].SetId(GameConstants.KMenuShareTwitter);
		commands[2].SetHitRect(Utils.Map3DPlaneTo2D(commands[2].gameObject, 101 * scale, 104 * scale));

		commands[3].SetId(GameConstants.KMenuLeaderboard);
		commands[3].SetHitRect(Utils.Map3DPlaneTo2D(commands[3].gameObject, 500 * scale, 100 * scale));

		commands[4].SetId(GameConstants.KMenuAchievements);
		commands[4].SetHitRect(Utils.Map3DPlaneTo2D(commands[4].gameObject, 500 * scale, 100 * scale));
	}
	
	public void Start()
	{
		if(gameSettingManager.IsMusicEnabled()) bgMusic.Play(); else bgMusic.Stop();
		if(timer != null) 		timer.Reset();
		nextScene                               = -1;
		screenEffect.FlashOff("black", 0.5f);
		
		// When not logged in, the two gated buttons are drawn at 30% alpha and a login is
		// requested if GameCenterManager reports it available. When already logged in, scores are
		// refreshed at once.
		enableCommand                           = GameCenterManager.IsLoggedIn();
		if(!enableCommand) {
			commands[3].SetAlpha(0.3f);
			commands[4].SetAlpha(0.3f);
			enableCommand                       = false;
			if(GameCenterManager.IsAvailable()) GameCenterManager.Login();
		} else gameLevelManager.UpdateAllScores(true);
	}
	
	public void Update()
	{
		Vector2 mousePos                        = Input.mousePosition;
		// Input.mousePosition counts y up from the bottom, so this line measures it down from the
		// top. For example, y=700 on a screen 768 pixels high becomes 68.
		mousePos.y                              = Screen.height - mousePos.y;
		
		int i;
		int j;
		Rect[] hitRect                          = new Rect[commands.Length];
		
		// Indices 0 to 2 always keep their rects. Indices 3 and 4 get a zero-size Rect while
		// disabled, which leaves no area to press.
		for(i = 0; i < hitRect.Length; i++)
			hitRect[i]                          = (i < 3 || enableCommand) ? commands[i].GetHitRect() : new Rect();
		
		// A command fires only when the press and the release land on the same button. Sliding off
		// before release cancels it, and every release clears lastPressedControl.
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
		
		// Runs once per login because it sets enableCommand, and it undoes the dimming applied in
		// Start.
		if(!enableCommand && GameCenterManager.IsLoggedIn()) {
			enableCommand                   = true;
			commands[3].SetAlpha(1.0f);
			commands[4].SetAlpha(1.0f);
			gameLevelManager.UpdateAllScores(true);
		}
	}
	

	public void FixedUpdate()
	{
		// Only the two landscape device orientations are followed. Portrait, face-up and unknown
		// readings leave the screen orientation unchanged.
		if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) Screen.orientation = ScreenOrientation.LandscapeLeft;
		if(Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) Screen.orientation = ScreenOrientation.LandscapeRight;
	}
	
	
	public void OnTimer(TimerId id)
	{
		if(id == TimerId.KScreenTransitionDelay && nextScene >= 0) StartCoroutine(LoadScene(nextScene));
	}
	
	
	public void OnAdShow()
	{
		if(ipad) return;
		// Slides the button from (-7.5, 7.5) to (-12.5, 3.5) over 0.2 s. The hit rect moves to the
		// end point at once instead of following the animation.
		commands[1].Move(new Vector2(-7.5f, 7.5f), new Vector2(-12.5f, 3.5f), 0.2f, EaseMotionEffect.Linear, new Vector2(), WrapMode.ClampForever);

		Vector2 p2                              = Utils.Map3DCoorTo2D(new Vector2(-12.5f, 3.5f));
		// The rect is centred on the mapped point. At scale 1 it spans 101x104, with its left edge
		// at p2.x - 50.5 and its top at p2.y - 52.
		commands[1].SetHitRect(new Rect(p2.x - 101 * scale * 0.5f, p2.y - 104 * scale * 0.5f, 101 * scale, 104 * scale));
	}

	
	public void OnAdHide()
	{
		if(ipad) return;
		// Reverses OnAdShow and returns the button and its hit rect to (-7.5, 7.5).
		commands[1].Move(new Vector2(-12.5f, 3.5f), new Vector2(-7.5f, 7.5f), 0.2f, EaseMotionEffect.Linear, new Vector2(), WrapMode.ClampForever);

		Vector2 p2                              = Utils.Map3DCoorTo2D(new Vector2(-7.5f, 7.5f));
		commands[1].SetHitRect(new Rect(p2.x - 101 * scale * 0.5f, p2.y - 104 * scale * 0.5f, 101 * scale, 104 * scale));
	}
	
	private void ExecuteMenu(int idx)
	{
		int id                                  = commands[idx].GetId();
		
		// Only these three ids lead to an action. A release on any other button gives only the
		// click feedback from Update.
		if(id == GameConstants.KMenuBack)   		GotoScene(GameConstants.KScreenHome);
        else if(id == GameConstants.KMenuLeaderboard)	GameCenterManager.ShowLeaderBoard();
        else if(id == GameConstants.KMenuAchievements) 	GameCenterManager.ShowAchievements();
 	}
	
	private void GotoScene(int scene)
	{
		// The 0.4 s timer set below outlasts this 0.3 s fade.
		screenEffect.FlashOn("black", 0.3f);
		nextScene                               = scene;
		bgMusic.Stop();
		timer.AddTimer(TimerId.KScreenTransitionDelay, 0.4f);
	}
	
	private IEnumerator LoadScene(int scene)
	{
		// Scene ids from KScreenStage to KScreenGame inclusive show the loading info before the
		// load starts.
		if(scene >= GameConstants.KScreenStage && scene <= GameConstants.KScreenGame) screenEffect.ShowInfoLoading();
		
		AsyncOperation async                    = Application.LoadLevelAsync(nextScene);
		yield return async;
	}
}
