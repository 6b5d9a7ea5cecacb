/*
 * Drives the level-complete popup: Show splits the level's completeScore into base, life, time and
 * coin parts and then steps through a timed state machine in OnTimer that slides in a bonus label
 * and counts the displayed score up one part at a time. Update runs the per-frame number count-up
 * and redraws the five score digits. It also handles taps on the three buttons. A press on any
 * button skips the remaining animation to the final score. A second timer posts scores and
 * achievements when the network is available, and the ad banner is shown with the popup and hidden
 * with it.
 */
using UnityEngine;

public class PopupComplete : MonoBehaviour
{
    public GameLogic gameLogic;
    public GameLevelManager gameLevelManager;
    public GameObject giveStarPrefab;
    public Texture2D[] texDigit;
    public Texture2D[] texStar;
    public Texture2D[] texControls;
    public Texture2D texLifeBonus;
    public Texture2D texTimeBonus;
    public Texture2D texCoinBonus;
    public Material mtlCommonUnlit;

    private Timer timer;
    private AnimPlane[] controls;
    private AnimPlane newHighScore;
    private AnimPlane bonus;
    private AnimPlane levelNum2;

    private Vector2 bonusPos;

    /// <summary>
    /// Index into controls of the button under the last press, or -1; a command runs only if the
    /// release lands on that same button.
    /// </summary>
    private int lastPressedControl = -1;

    private int baseScore;
	private	int lifeScore;
	private	int	timeScore;
    private int coinScore;

	/// <summary>
	/// Step of the score sequence in OnTimer: 0 to 8 cycle label-in, count-up and label-out for the
	/// life, time and coin parts, and 9 is the final high-score step; -1 before the first Show.
	/// </summary>
	private	int	scoreAnim = -1;
	private	int	curScore;
	/// <summary>
	/// Last value drawn by SetCurScore, so digit textures are only reassigned when the score
	/// changes; -1 forces a redraw.
	/// </summary>
	private int lastScore;

	private	int	numberAnimStart;
	private	int	numberAnimEnd;
	/// <summary>
	/// Seconds elapsed in the current count-up, or -1 when no count-up is running.
	/// </summary>
	private	float numberAnimTick = -1;
	private	float numberAnimDuration;
	private float lastNumberSfxTick;

	private bool showUI = true;

    public virtual void Show() {
        timer.Reset();

        GameLevelInfo levelInfo = gameLevelManager.GetCurGameLevel();
        
        // timeScore takes whatever remains, so the four parts always sum to completeScore; e.g.
        // targetScore 1000, 2 stars, 300 coins, completeScore 20000 gives base 5000, life 10000,
        // coin 300, time 4700.
        baseScore = levelInfo.targetScore * 5;
        lifeScore = levelInfo.achieveStar * 5000;
        coinScore = levelInfo.coinScore;
        timeScore = levelInfo.completeScore - baseScore - lifeScore - coinScore;
        
        scoreAnim = 0;
        lastScore = -1;

        // The display starts at the base part alone, and each later step adds one bonus on top of
        // it.
        curScore = baseScore;
        timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.8f);
        // A new best score gets a longer delay before the scores are posted.
        timer.AddTimer(TimerId.KMatchCompleteGameCenter, levelInfo.newBestScoreFlag ? 1.5f : 0.5f);

        // level is zero-based here; the popup shows it one-based.
        SetLevelNumber(levelInfo.level + 1);
        SetCurScore(curScore);
        SetAchievement(levelInfo.achieveStar);
        newHighScore.SetVisible(false);
        bonus.SetVisible(false);

        // Button 3 carries the next-level command, so it is dimmed and disabled when there is no
        // next level.
        if (gameLevelManager.IsCurLevelFinalLevel()) {
            controls[2].SetAlpha(0.3f);
            controls[2].SetEnabled(false);
        } else {
            controls[2].SetAlpha(1.0f);
            controls[2].SetEnabled(true);
        }

        gameObject.SetActiveRecursively(true);
		ShowAD(true);
    }

	public virtual void ShowAD(bool enableFlag) {
		if (enableFlag) {
			// The banner is shown unless the "AD" preference equals 1.
			if (PlayerPrefs.GetInt("AD") != 1)
				AndroidPlugin.ShowHideAdBanner(true);
			else
				AndroidPlugin.ShowHideAdBanner(false);

		} else {
			AndroidPlugin.ShowHideAdBanner(false);
		}
	}

    public virtual void Hide() {
        newHighScore.SetVisible(false);
        gameObject.SetActiveRecursively(false);
		ShowAD(false);
    }

    public virtual void Awake() {
        timer = (Timer)this.GetComponent(typeof(Timer));

        controls = new AnimPlane[3];
        // Button order fixes the indices used elsewhere: 0 is the level menu, 1 is restart and 2
        // is next level.
        controls[0] = (AnimPlane)this.transform.Find("UI/Button 1").GetComponent(typeof(AnimPlane));
        controls[1] = (AnimPlane)this.transform.Find("UI/Button 2").GetComponent(typeof(AnimPlane));
        controls[2] = (AnimPlane)this.transform.Find("UI/Button 3").GetComponent(typeof(AnimPlane));
        newHighScore = (AnimPlane)this.transform.Find("UI/High Score").GetComponent(typeof(AnimPlane));
        bonus = (AnimPlane)this.transform.Find("UI/Bonus").GetComponent(typeof(AnimPlane));
        levelNum2 = (AnimPlane)this.transform.Find("UI/Level Num 2").GetComponent(typeof(AnimPlane));

        float mul = Utils.GetScreenResProfile();
        // Maps the resolution profile to a scale for the 160-unit button hit area: 1.3 at or above
        // the 640x960 profile, 0.67 at exactly 320x480, otherwise 1.
        if( mul >= GameConstants.KScreenRes640960 ) mul = 1.3f;
        else if( mul == GameConstants.KScreenRes320480 ) mul = 0.67f;
        else mul = 1.0f;

        controls[0].SetId(GameConstants.KMenuLevelMenu);
        controls[0].SetHitRect(Utils.Map3DPlaneTo2D(controls[0].gameObject, 160*mul, 160*mul));
        controls[0].SetImage(texControls[0]);

        controls[1].SetId(GameConstants.KMenuRestartOnComplete);
        controls[1].SetHitRect(Utils.Map3DPlaneTo2D(controls[1].gameObject, 160*mul, 160*mul));
        controls[1].SetImage(texControls[1]);

        controls[2].SetId(GameConstants.KMenuNextLevel);
        controls[2].SetHitRect(Utils.Map3DPlaneTo2D(controls[2].gameObject, 160*mul, 160*mul));
        controls[2].SetImage(texControls[2]);

        // Each digit and star renderer gets its own copy of the material, so setting one
        // mainTexture does not change every object sharing mtlCommonUnlit.
        transform.Find("UI/Level Num 1").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Level Num 2").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);

        transform.Find("UI/Score Num 1").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 2").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 3").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 4").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 5").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);

        transform.Find("UI/Star 1").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Star 2").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Star 3").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);

        // Resting position of the bonus label; it slides in from one unit to the right of this and
        // out to one unit to the left.
        bonusPos = new Vector2(-5.7f, -1.29f);
		ShowAD(true);
    }

    public virtual void Update() {

        Vector2 mousePos = Input.mousePosition;
        // Input.mousePosition has its origin at the bottom left; flipping y puts it in the
        // top-left space of the hit rects.
        mousePos.y = Screen.height - mousePos.y;

        int i, index;
        Rect[] rcTouchables = new Rect[controls.Length];
        for (i = 0; i < controls.Length; ++i)
            rcTouchables[i] = controls[i].GetHitRect();

        if (Input.GetMouseButtonDown(0)) {
            lastPressedControl = -1;
            index = Utils.HitTest(mousePos, rcTouchables);
            if (index >= 0) {
                lastPressedControl = index;
                controls[lastPressedControl].Click();
                Utils.PlaySfx("click", 1.0f);

                // Any button press first jumps the score display to its final value.
                AbortScoreAnim();
            }
        } else if (Input.GetMouseButtonUp(0)) {
            if (lastPressedControl >= 0) {
                index = Utils.HitTest(mousePos, rcTouchables);
                if (index == lastPressedControl)
                    ExecuteMenu(lastPressedControl);
            }
            lastPressedControl = -1;
        }

        if (numberAnimTick >= 0) {
            numberAnimTick += Time.deltaTime;
            // Mathf.Lerp clamps its factor to 0..1, so the value never passes numberAnimEnd; e.g.
            // 5000 to 15000 over 1.5s shows 10000 at 0.75s.
            curScore = Mathf.RoundToInt(Mathf.Lerp(
                numberAnimStart, numberAnimEnd, numberAnimTick / numberAnimDuration));

            // Ending snaps to the exact target and stops the count-up.
            if (numberAnimTick >= numberAnimDuration) {
                curScore = numberAnimEnd;
                numberAnimTick = -1;
            }

            // The counting sound repeats at most once every 0.3s while the number runs.
            if (numberAnimTick - lastNumberSfxTick > 0.3f) {
                Utils.PlaySfx("counting", 1.0f);
                lastNumberSfxTick = numberAnimTick;
            } 
        }

        // Called every frame; SetCurScore skips the texture work when the value is unchanged.
        SetCurScore(curScore);
    }

    public virtual void OnTimer(TimerId id) {

        GameLevelInfo levelInfo = gameLevelManager.GetCurGameLevel();

        // Each step re-arms the same timer id with the delay that step needs: 0.4s after a label
        // slides in, 1.5s to match a count-up, 0.6s after it slides out.
        if (id == TimerId.KMatchCompleteScoreAnim) {
            if (scoreAnim == 0) {
                bonus.SetImage(texLifeBonus);
                bonus.Move(new Vector2(bonusPos.x + 1.0f, bonusPos.y), new Vector2(bonusPos.x, bonusPos.y), 
                    0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(0, 1.0f, 0.3f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 1;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.4f);
            } else if (scoreAnim == 1) {
				// Counts from the base part up to base plus life, over the same 1.5s the next
				// timer waits.
				StartNumberAnim(baseScore, baseScore+lifeScore, 1.5f);
                scoreAnim = 2;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 1.5f);
            } else if (scoreAnim == 2) {
                bonus.Move(new Vector2(bonusPos.x, bonusPos.y), new Vector2(bonusPos.x - 1.0f, bonusPos.y), 
                    0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(1.0f, 0, 0.3f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 3;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.6f);
            } else if (scoreAnim == 3) {
                bonus.SetImage(texTimeBonus);
                bonus.Move(new Vector2(bonusPos.x + 1.0f, bonusPos.y), new Vector2(bonusPos.x, bonusPos.y), 
                    0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(0, 1.0f, 0.3f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 4;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.4f);
            } else if (scoreAnim == 4) {
				StartNumberAnim(baseScore+lifeScore, baseScore+lifeScore+timeScore, 1.5f);
                scoreAnim = 5;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 1.5f);
            } else if (scoreAnim == 5) {
                bonus.Move(new Vector2(bonusPos.x, bonusPos.y), new Vector2(bonusPos.x - 1.0f, bonusPos.y), 
                    0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(1.0f, 0, 0.3f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 6;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.6f);
            } else if (scoreAnim == 6) {
                bonus.SetImage(texCoinBonus);
                bonus.Move(new Vector2(bonusPos.x + 1.0f, bonusPos.y), new Vector2(bonusPos.x, bonusPos.y), 
                    0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(0, 1.0f, 0.3f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 7;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.4f);
            } else if (scoreAnim == 7) {
                StartNumberAnim(baseScore+lifeScore+timeScore, baseScore+lifeScore+timeScore+coinScore, 1.5f);
                scoreAnim = 8;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 1.5f);
            } else if (scoreAnim == 8) {
                bonus.Move(new Vector2(bonusPos.x, bonusPos.y), new Vector2(bonusPos.x - 1.0f, bonusPos.y), 
                    0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(1.0f, 0, 0.3f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 9;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.6f);
            } else if (scoreAnim == 9) {
                // Step 9 schedules nothing further; the high-score badge bounces in from 2.5x size
                // only for a new best score.
                if( levelInfo.newBestScoreFlag ) {
                    newHighScore.Zoom(2.5f, 1.0f, 1.2f, 
                        EaseMotionEffect.Bounce, 0, WrapMode.Default);
                    newHighScore.Fade(0, 1.0f, 0.5f, EaseMotionEffect.Linear, 0, WrapMode.Default);
                    newHighScore.SetVisible(true);
                }
            }
        } else if (id == TimerId.KMatchCompleteGameCenter) {
			// Without a network connection nothing is posted from this popup.
			if (Utils.IsNetworkAvailable()) {
				
				if(levelInfo.newBestScoreFlag)
					gameLevelManager.UpdateScore(levelInfo.difficulty, true);
				// The coin total comes from the "HaveGotCoin" preference, with 0 when it is unset.
				GameCenterManager.UpdateScore(GameConstants.KGold, PlayerPrefs.GetInt("HaveGotCoin", 0), true);
				gameLevelManager.UpdateAchievements(true);
			}
        }
    }

    private void ExecuteMenu(int index) {
        int id = controls[index].GetId();

        // The popup hides only when gameLogic reports that it handled the command.
        if (gameLogic.OnMenuCommand(id)) {
            Hide();
        }
    }

    private void SetLevelNumber(int level) {
        // Two digits are shown for 10 and above; (level/10)%10 keeps only the tens digit, so 123
        // shows as 23.
        if (level >= 10) {
            transform.Find("UI/Level Num 1").GetComponent<Renderer>().material.mainTexture = texDigit[(level/10)%10];
            transform.Find("UI/Level Num 2").GetComponent<Renderer>().material.mainTexture = texDigit[level%10];
            levelNum2.SetVisible(true);
        } else {
            transform.Find("UI/Level Num 1").GetComponent<Renderer>().material.mainTexture = texDigit[level%10];
            levelNum2.SetVisible(false);
        }
    }

	/// <summary>
	/// Draws number as five digits, least significant first into "Score Num 5" down to "Score Num
	/// 1"; values are clamped to 0..99999 and short numbers get leading zeros, e.g. 1234 shows
	/// 01234.
	/// </summary>
	private void SetCurScore(int number) {
		if (lastScore != number) {
			lastScore = number;
			number = Mathf.Clamp(number, 0, 99999);
			for (int i = 0; i < 5; ++i) {
				int digit = number % 10;
				(transform.Find("UI/Score Num " + (5-i))).GetComponent<Renderer>().material.mainTexture = texDigit[digit];
				number /= 10;
			}
		}
	}

    private void SetAchievement(int achieve) {
        // texStar[0] is drawn for unearned stars and texStar[1] for earned ones; achieve 2 lights
        // stars 1 and 2.
        transform.Find("UI/Star 1").GetComponent<Renderer>().material.mainTexture = texStar[achieve < 1 ? 0 : 1];
        transform.Find("UI/Star 2").GetComponent<Renderer>().material.mainTexture = texStar[achieve < 2 ? 0 : 1];
        transform.Find("UI/Star 3").GetComponent<Renderer>().material.mainTexture = texStar[achieve < 3 ? 0 : 1];
    }

	private void StartNumberAnim(int start, int end, float duration) {
		numberAnimStart = start;
		numberAnimEnd = end;
		numberAnimDuration = duration;
		numberAnimTick = 0;
		// Resetting the sound tick makes the first counting sound play just after 0.3s.
		lastNumberSfxTick = 0;
	}

	private void AbortScoreAnim() {
		// Once in step 9 the sequence is already at its end, so a second press changes nothing.
		if (scoreAnim == 9)
			return;

		GameLevelInfo levelInfo = gameLevelManager.GetCurGameLevel();
		curScore = levelInfo.completeScore;
		numberAnimTick = -1;
		scoreAnim = 9;
		// Pending timers are cleared, then only the score timer is re-armed for 0.2s so step 9
		// still runs and can show the high-score badge.
		timer.Reset();
		timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.2f);
		bonus.SetVisible(false);
	}
}
