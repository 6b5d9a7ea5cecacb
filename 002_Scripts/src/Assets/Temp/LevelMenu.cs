/*
 * Drives the level-selection screen. Awake places the back button and difficulty label for the
 * screen's resolution profile, registers the back label as the only clickable command and shows or
 * hides the ad banner; Start plays or stops music and fades in from black. Update turns a press
 * and release on the same control into a menu action, and Escape acts like back. Every scene
 * change goes through GotoScene, which fades to black and arms a transition timer; OnTimer then
 * starts the asynchronous load. Level panels live in the LevelSelector, and GotoMatch is the entry
 * point for starting a chosen level.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LevelMenu : MonoBehaviour
{
	public LevelSelector levelSelector;
	public GameLevelManager gameLevelManager;
	public GameSettingManager gameSettingManager;
	public ScreenEffect screenEffect;
	public Texture2D[] texDifficulty;
	private AnimPlane[] commands;
	private float scaleFactor;
	private Timer timer;
	private int lastPressedControl;
	private int nextScene;
	private AudioSource bgMusic;
	private ScreenOrientation orientation;

	public virtual void Awake()
	{
		timer = (Timer)GetComponent(typeof(Timer));
		bgMusic = (AudioSource)GetComponent(typeof(AudioSource));
		// The resolution profile maps to a UI scale: profiles at or above the 640x960 constant
		// give 1.3, exactly the 320x480 constant gives 0.5, and any other profile gives 1.
		scaleFactor = Utils.GetScreenResProfile();
		if (scaleFactor >= GameConstants.KScreenRes640960)
		{
			scaleFactor = 1.3f;
		}
		else
		{
			scaleFactor = ((scaleFactor != GameConstants.KScreenRes320480) ? 1f : 0.5f);
		}
		GameObject back = GameObject.Find("/Animation Planes/Back");
		GameObject difficulty = GameObject.Find("/Animation Planes/Difficulty");
		Vector3 localPosition = back.transform.localPosition;
		localPosition.x = GameConstants.KUIBackPosX[Utils.GetScreenResProfile()];
		back.transform.localPosition = localPosition;
		localPosition = difficulty.transform.localPosition;
		localPosition.x = GameConstants.KUIStageDifficultyPosX[Utils.GetScreenResProfile()];
		difficulty.transform.localPosition = localPosition;
		commands = new AnimPlane[1];
		commands[0] = (AnimPlane)GameObject.Find("/Animation Planes/Back/Label").GetComponent(typeof(AnimPlane));
		commands[0].SetId(GameConstants.KMenuBack);
		// The back label's touch area is a 200x200 box in unscaled units, so it is 260x260 on the
		// largest profile and 100x100 on the smallest.
		commands[0].SetHitRect(Utils.Map3DPlaneTo2D(commands[0].gameObject, GameObject.Find("/Animation Planes/Back"), 200 * scaleFactor, 200 * scaleFactor));
		// The banner stays hidden only when the "AD" preference is exactly 1; a missing key reads
		// as 0 and shows it.
		if (PlayerPrefs.GetInt("AD") != 1)
		{
			AndroidPlugin.ShowHideAdBanner(true);
		}
		else
		{
			AndroidPlugin.ShowHideAdBanner(false);
		}
	}

	public virtual void Start()
	{
		Utils.AccumulateScreenEnter(GameConstants.KScreenLevel);
		if (gameSettingManager.IsMusicEnabled())
		{
			bgMusic.Play();
		}
		else
		{
			bgMusic.Stop();
		}
		if (timer != null)
		{
			timer.Reset();
		}
		// Clearing nextScene re-enables GotoScene, which ignores requests while a transition is
		// pending.
		nextScene = -1;
		screenEffect.FlashOff("black", 0.5f);
	}

	public virtual void Update()
	{
		Vector2 mousePosition = Input.mousePosition;
		// Input.mousePosition counts y from the bottom of the screen, while the hit rects count
		// from the top, so y is flipped before hit testing.
		mousePosition.y = Screen.height - mousePosition.y;
		int hit = default(int);
		Rect[] hitRect = new Rect[commands.Length];
		for (int i = 0; i < hitRect.Length; i++)
		{
			hitRect[i] = commands[i].GetHitRect();
		}
		// A control acts only when the release lands on the control that was pressed, so dragging
		// off a button cancels it. The click effect and sound play on press.
		if (Input.GetMouseButtonDown(0))
		{
			lastPressedControl = -1;
			hit = Utils.HitTest(mousePosition, hitRect);
			if (hit >= 0)
			{
				lastPressedControl = hit;
				commands[lastPressedControl].Click();
				Utils.PlaySfx("click", 1f);
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (lastPressedControl >= 0)
			{
				hit = Utils.HitTest(mousePosition, hitRect);
				if (hit == lastPressedControl)
				{
					ExecuteMenu(lastPressedControl);
				}
			}
			lastPressedControl = -1;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Utils.PlaySfx("click", 1f);
			GotoScene(GameConstants.KScreenStage);
		}
	}

	public virtual void FixedUpdate()
	{
		// Only the two landscape orientations are followed; portrait and flat device readings
		// leave the screen orientation unchanged.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
	}

	public virtual void OnTimer(TimerId id)
	{
		// Other timer ids are ignored, and so is a transition delay that fires with no scene
		// requested.
		if (id == TimerId.KScreenTransitionDelay && nextScene >= 0)
		{
			StartCoroutine(LoadScene(nextScene));
		}
	}

	public virtual void GotoMatch(GameLevelInfo info)
	{
		gameLevelManager.SetCurGameLevel(info);
		GotoScene(GameConstants.KScreenGame);
	}

	private void ExecuteMenu(int idx)
	{
		int id = commands[idx].GetId();
		if (id == GameConstants.KMenuBack)
		{
			GotoScene(GameConstants.KScreenStage);
		}
	}

	private void SetDifficultyAndLevel(int diff, int level, bool anim)
	{
		levelSelector.SetDifficulty((GameDifficulty)diff, level, anim);
	}

	private void GotoScene(int scene)
	{
		// Only the first request is honoured until Start clears nextScene, so a double tap or Back
		// plus Escape cannot queue two loads. The 0.4 s delay lets the 0.3 s fade to black finish
		// before OnTimer starts the load.
		if (nextScene < 0)
		{
			screenEffect.FlashOn("black", 0.3f);
			nextScene = scene;
			bgMusic.Stop();
			timer.AddTimer(TimerId.KScreenTransitionDelay, 0.4f);
		}
	}

	private IEnumerator LoadScene(int scene)
	{
		// The loading notice appears only for scene ids from KScreenStage through KScreenGame.
		if (scene >= GameConstants.KScreenStage && scene <= GameConstants.KScreenGame)
		{
			screenEffect.ShowInfoLoading();
		}
		AsyncOperation async = Application.LoadLevelAsync(nextScene);
		yield return async;
	}

	public virtual void Main()
	{
	}

	public LevelMenu()
	{
		lastPressedControl = -1;
		nextScene = -1;
		orientation = (ScreenOrientation)(-1);
	}
}
