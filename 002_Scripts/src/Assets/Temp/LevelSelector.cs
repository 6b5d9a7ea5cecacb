using UnityEngine;

// The current world's level select, on "Level Selector" beside its ScrollMenuLayout and TouchGestureDetector:
// a LevelPanel a level of the world's difficulty, laid out by the ScrollMenuLayout and drawn in OnGUI.
// An open level starts through LevelMenu.GotoMatch; a locked one brings "DifficultTip" in to buy it.
[System.Serializable]
public class LevelSelector : MonoBehaviour
{
	public static bool isOtherComeInFlag = false;
	public static bool haveSetTip = false;

	public LevelMenu levelMenu;
	public GameLevelManager gameLevelManager;
	public Texture2D texLevelBg;
	public Texture2D texLevelLock;
	public Texture2D texLevelLabel;
	public Texture2D texLevelSurvival;
	public Texture2D[] texDigit;
	public Texture2D[] texStar;
	public Texture2D[] texLevelThumb;

	private ScrollMenuLayout layout;
	private LevelPanel[] panels;
	private GameLevelInfo[] levels;
	private GameDifficulty difficulty;
	private float scaleFactor;
	private GameObject tip;

	public virtual void Awake()
	{
		layout = GetComponent(typeof(ScrollMenuLayout)) as ScrollMenuLayout;
		scaleFactor = Utils.GetScreenResProfile();
		if (scaleFactor >= GameConstants.KScreenRes640960) scaleFactor = 1.3f;
		else scaleFactor = (scaleFactor != GameConstants.KScreenRes320480) ? 1f : 0.5f;
		// LevelPanel loads the thumbs it misses into this array
		if (texLevelThumb == null || texLevelThumb.Length < GameConstants.KMaxLevel)
			System.Array.Resize(ref texLevelThumb, GameConstants.KMaxLevel);
	}

	public virtual void Start()
	{
		tip = GameObject.Find("DifficultTip");
		haveSetTip = false;
		GameDifficulty diff = (GameDifficulty)GameConstants.KBigLevel;
		GameLevelInfo cur = gameLevelManager.GetCurGameLevel();
		SetDifficulty(diff, 0, false);
		// back from a match: its level; from the world select: the last open level
		int level = 0;
		if (isOtherComeInFlag && cur.difficulty == diff) level = cur.level;
		else for (int i = 0; i < levels.Length; i++) if (levels[i].status != GameLevelStatus.Locked) level = i;
		layout.SetCurSel(level, false);
	}

	public virtual void Update()
	{
		if (panels == null) return;
		// the tip's own Back moves it away (y 40) without telling us; so does a dialog (y 60) once closed
		if (haveSetTip && tip != null && tip.transform.position.y >= 40)
		{
			GameObject dialog = (tip.GetComponent(typeof(DifficultTipLevelCtrl)) as DifficultTipLevelCtrl).DialogGameObject;
			if (dialog == null || dialog.transform.position.y >= 40) ShowLittleLevel(layout.GetCurSel());
		}
		for (int i = 0; i < panels.Length; i++) panels[i].Animate();
	}

	public virtual void OnGUI()
	{
		if (panels == null || haveSetTip) return;
		// farthest first, the selected one on top
		int cur = Mathf.Max(0, layout.GetCurSel());
		for (int d = panels.Length; d >= 0; d--)
		{
			if (cur - d >= 0) panels[cur - d].Draw();
			if (d > 0 && cur + d < panels.Length) panels[cur + d].Draw();
		}
	}

	public virtual void SetDifficulty(GameDifficulty diff, int level, bool anim)
	{
		difficulty = diff;
		UnityScript.Lang.Array infos = gameLevelManager.GetGameLevel()[(int)diff] as UnityScript.Lang.Array;
		if (panels == null || panels.Length != infos.length)
		{
			levels = new GameLevelInfo[infos.length];
			panels = new LevelPanel[infos.length];
			for (int i = 0; i < panels.Length; i++) panels[i] = new LevelPanel(this, scaleFactor);
			layout.Init(new Rect(0, Screen.height * 0.18f, Screen.width, Screen.height * 0.64f), true, panels.Length,
						texLevelBg.width * scaleFactor * 0.95f, 0.75f, true);
		}
		for (int i = 0; i < panels.Length; i++)
		{
			levels[i] = infos[i] as GameLevelInfo;
			panels[i].SetLevelInfo(diff == GameDifficulty.Survival ? -1 : i, levels[i].status, levels[i].achieveStar, levels[i].bestScore);
		}
		layout.SetCurSel(Mathf.Clamp(level, 0, panels.Length - 1), anim);
	}

	// the tip (or its dialog) is done: take it away and show the level select again at level num
	public virtual void ShowLittleLevel(int num)
	{
		haveSetTip = false;
		if (tip != null) tip.transform.position = new Vector3(0, 40, 0);
		if (PlayerPrefs.GetInt("AD") != 1) AndroidPlugin.ShowHideAdBanner(true);
		EnableMenu(true);
		SetDifficulty(difficulty, num, true);
	}

	public virtual void ScrollMenuLayout_OnSelClicked(Vector2 pos)
	{
		if (panels == null || haveSetTip) return;
		int hit = layout.GetCurSel();
		if (hit < 0 || !panels[hit].GetHitRect().Contains(pos))
		{
			Rect[] rects = new Rect[panels.Length];
			for (int i = 0; i < rects.Length; i++) rects[i] = panels[i].GetHitRect();
			hit = Utils.HitTest(pos, rects);
		}
		if (hit < 0) return;
		layout.SetCurSel(hit, true);
		Utils.PlaySfx("click", 1f);
		if (levels[hit].status != GameLevelStatus.Locked)
		{
			panels[hit].Click();
			levelMenu.GotoMatch(levels[hit]);
		}
		else
		{
			panels[hit].Shake();
			ShowTip(hit);
		}
	}

	public virtual void ScrollMenuLayout_OnLayoutUpdate(ScrollMenuLayoutItem[] items)
	{
		if (panels == null) return;
		for (int i = 0; i < panels.Length && i < items.Length; i++)
		{
			panels[i].SetPos(items[i].GetPos());
			panels[i].SetScale(items[i].GetScale());
		}
	}

	// as the world select brings it in for a locked world
	private void ShowTip(int level)
	{
		if (haveSetTip || tip == null) return;
		haveSetTip = true;
		AndroidPlugin.ShowHideAdBanner(false);
		tip.transform.position = new Vector3(0, 0, -4);
		DifficultTipLevelCtrl ctrl = tip.GetComponent(typeof(DifficultTipLevelCtrl)) as DifficultTipLevelCtrl;
		ctrl.bigLevel = GameConstants.KBigLevel;
		ctrl.levelSelector = this;
		ctrl.SetLittleLevelNum(level);
		EnableMenu(false);
	}

	private void EnableMenu(bool enable)
	{
		layout.enabled = enable;
		GameObject back = GameObject.Find("/Animation Planes/Back/Label");
		if (back != null) (back.GetComponent(typeof(AnimPlane)) as AnimPlane).SetEnabled(enable);
	}
}
