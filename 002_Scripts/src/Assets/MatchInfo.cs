/*
 * Draws the in-match HUD with Unity's immediate-mode GUI: a score progress bar or a plain score
 * counter, the life icon and count, the gift count, a clock, a star count, an item progress bar
 * and animated popups. Other code pushes state in through UpdateInfo, UpdateItemProgress and
 * AddLife, and OnGUI only reads those fields each frame. Popups are TextureLayer objects advanced
 * in Update and drawn in OnGUI. The ready countdown steps through the sibling Timer component and
 * OnTimer, while the warning and item popups run as coroutines. Awake must run first because it
 * picks scaleFactor and builds every layer.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MatchInfo : MonoBehaviour {
	public GameLogic gameLogic;
	public ScreenControl screenControl;
	public Texture2D progressBar;
	public Texture2D progressIcon;
	public Texture2D progressDeath;
	public Texture2D[] lifeIcon;
	public Texture2D[] digit;
	public Texture2D warning;
	public Texture2D[] texItem;
	public Texture2D texItemProgBg;
	public Texture2D texItemProgBar;
	public Texture2D texItemProgShadow;
	public Texture2D starTexture;
	private Timer timer;
	private GameDifficulty difficulty = new GameDifficulty();
	/// <summary>
	/// A value above zero draws the progress bar, below zero draws curScore as digits, and zero
	/// draws neither.
	/// </summary>
	private int targetScore = 0;
	private int curScore = 0;
	private int bestScore = 0;
	private int gift = 0;
	/// <summary>
	/// A negative value hides the clock; OnGUI draws it only when timeLeft &gt;= 0.
	/// </summary>
	private float timeLeft = -1;
	private TextureLayer lifeLeft;
	private TextureLayer readyCountDown;
	private TextureLayer warningPopup;
	private TextureLayer[] itemPopups;
	/// <summary>
	/// A negative value hides the item bar; otherwise it is the filled fraction, so 0.5 draws half
	/// the bar width.
	/// </summary>
	private float itemProgress = -1;
	private bool itemProgressAlert = false;
	private float scaleFactor;
	private TextureLayer star;
	/// <summary>
	/// The star counter is drawn only while this is zero or more.
	/// </summary>
	private int starNum = 0;
	
	public virtual void Awake ()
	{
		timer = GetComponent(typeof(Timer)) as Timer;
		
		// A profile at or above KScreenRes640960 scales every HUD rectangle by 1.3,
		// KScreenRes320480 by 0.64, and any other profile by 1.
		scaleFactor = Utils.GetScreenResProfile();
		if(scaleFactor>=GameConstants.KScreenRes640960) scaleFactor = 1.3f;
		else if (scaleFactor==GameConstants.KScreenRes320480) scaleFactor = 0.64f; //480/768
		else scaleFactor = 1;
		
		// The life digit sits just right of the life icon, vertically centred on the icon's
		// midline, in a 60x60 box before scaling.
		lifeLeft = new TextureLayer(-1, new Rect(6*scaleFactor+lifeIcon[0].width*scaleFactor, 6*scaleFactor+lifeIcon[0].height*scaleFactor*0.5f-30*scaleFactor, 60*scaleFactor, 60*scaleFactor), digit[0]);
		readyCountDown = new TextureLayer(-1, new Rect(Screen.width*0.5f-(digit[0].width*0.5f*scaleFactor), Screen.height*0.5f-(digit[0].height*0.5f*scaleFactor), digit[0].width*scaleFactor, digit[0].height*scaleFactor), digit[0]);
		readyCountDown.SetVisible(false);
		warningPopup = new TextureLayer(-1, new Rect(Screen.width*0.5f-(warning.width*0.5f*scaleFactor), Screen.height*0.32f-(warning.height*0.5f*scaleFactor)+12, warning.width*scaleFactor*0.8f, warning.height*scaleFactor*0.8f), warning);
		warningPopup.SetVisible(false);
		
		// There is one popup per texItem entry; ItemPopup indexes them with (int)type-1, so
		// texItem order must follow PlatformItemType starting from value 1.
		itemPopups = new TextureLayer[texItem.Length];
		for(var i=0; i<itemPopups.Length; i++) {
			itemPopups[i] = new TextureLayer(-1, new Rect(Screen.width*0.5f-(texItem[i].width*0.5f*scaleFactor), Screen.height*0.32f-(texItem[i].height*0.5f*scaleFactor), texItem[i].width*scaleFactor, texItem[i].height*scaleFactor), texItem[i]);
			itemPopups[i].SetVisible(false);
		}
		
		star = new TextureLayer(-1, new Rect(Screen.width-30*scaleFactor-starTexture.width*scaleFactor*0.5f, 100*scaleFactor-starTexture.height*scaleFactor*0.5f, starTexture.width*scaleFactor/1.5f, starTexture.height*scaleFactor/1.5f), starTexture);
		star.SetVisible(true);
	}

	public virtual void Update ()
	{
		// Only visible, animating layers are advanced, so a hidden layer's animation stays frozen
		// until it is shown again.
		if(star.IsVisible() && star.IsAnimating()) star.Animate();
		
		if(lifeLeft.IsVisible() && lifeLeft.IsAnimating()) lifeLeft.Animate();
		if(readyCountDown.IsVisible() && readyCountDown.IsAnimating()) readyCountDown.Animate();
		if(warningPopup.IsVisible() && warningPopup.IsAnimating()) warningPopup.Animate();
		for(var i=0; i<itemPopups.Length; i++) if(itemPopups[i].IsVisible() && itemPopups[i].IsAnimating()) itemPopups[i].Animate();
	}
	
	public virtual void OnGUI ()
	{
		// Nothing is drawn at all while help is on screen.
		if(screenControl.IsShowingHelp()) return;
		
		var centerX = Screen.width*0.5f;
		
		if(targetScore>0) {
			GUI.DrawTexture(new Rect(centerX-progressBar.width*scaleFactor/2, 10*scaleFactor, progressBar.width*scaleFactor, progressBar.height*scaleFactor), progressBar);
			// The track is inset 11.2 scaled pixels from the left edge, and the end subtracts 22.4
			// from the full width, so both ends get the same inset.
			int progBarStart = (int)(centerX-progressBar.width*scaleFactor/2+11.2f*scaleFactor);
			int progBarEnd = (int)(progBarStart+progressBar.width*scaleFactor-22.4f*scaleFactor);
			// The best-score marker shows only while the current score has not passed the best
			// score.
			if(gameLogic.GetStatus()!=Status.Complete && gameLogic.GetStatus()!=Status.MainMenu && targetScore>0 && bestScore>=0 && curScore<=bestScore) {
				// This is integer arithmetic; with a start of 100, an end of 300, bestScore 50 and
				// targetScore 200 the result is 100+200*50/200 = 150.
				int posDeath = (int)Mathf.Round(progBarStart+(progBarEnd-progBarStart)*bestScore/targetScore);
				GUI.DrawTexture(new Rect(posDeath-progressDeath.width*scaleFactor/2, 2.4f*scaleFactor, progressDeath.width*scaleFactor, progressDeath.height*scaleFactor), progressDeath);
			}
			if(gameLogic.GetStatus()!=Status.Renew && gameLogic.GetStatus()!=Status.MainMenu && targetScore>0) {
				int posProgress = (int)Mathf.Round(progBarStart+(progBarEnd-progBarStart)*curScore/targetScore);
				GUI.DrawTexture(new Rect(posProgress-progressIcon.width*scaleFactor/2, 2.4f*scaleFactor, progressIcon.width*scaleFactor, progressIcon.height*scaleFactor), progressIcon);
			}
		} else if(targetScore<0) {
			DrawNumber(curScore.ToString(), new Vector2(centerX, 45*scaleFactor), 0.6f, 1);
		}
		
		if(gameLogic.GetStatus()!=Status.Renew && gameLogic.GetStatus()!=Status.MainMenu) { 
			var lifePos = new Rect (4.5f * scaleFactor, 4.5f * scaleFactor, lifeIcon[0].width*scaleFactor, lifeIcon[0].height*scaleFactor);
			// The life icon is chosen by the difficulty's enum value, so lifeIcon needs an entry
			// for every difficulty.
			GUI.DrawTexture (lifePos, lifeIcon[(int)difficulty]);
			if(lifeLeft.IsVisible()) lifeLeft.Draw();
		}
		
		if(gameLogic.IsGiftEnabled() && gameLogic.GetStatus()!=Status.Renew && gameLogic.GetStatus()!=Status.MainMenu) DrawNumber(gift.ToString(), new Vector2(7.5f*scaleFactor,112.5f*scaleFactor), 0.4f, 0);
		
		if(timeLeft>=0 && gameLogic.GetStatus()!=Status.Renew && gameLogic.GetStatus()!=Status.MainMenu) DrawTime(timeLeft, new Vector2(18*scaleFactor, 97.5f*scaleFactor));
		
		if(itemProgress>=0) DrawItemProgress(new Vector2(Screen.width*0.5f, Screen.height*0.2f));
		
		// The draw order puts item popups under the warning, and the ready countdown on top of
		// both.
		for(var i=0; i<itemPopups.Length; i++) if(itemPopups[i].IsVisible()) itemPopups[i].Draw();
		if(warningPopup.IsVisible()) warningPopup.Draw();
		if(readyCountDown.IsVisible()) readyCountDown.Draw();
		
		if(gameLogic.GetStatus()!=Status.Renew && gameLogic.GetStatus()!=Status.MainMenu) {
			if(star.IsVisible()) star.Draw();
			if(starNum>=0) DrawStar(starNum, new Vector2(Screen.width-110*scaleFactor-starTexture.width*scaleFactor*0.5f, 95*scaleFactor));
		}
	}
	
	public virtual void Show ()
	{
		// Deactivating the object stops Unity from calling Update and OnGUI, which hides the whole
		// HUD.
		gameObject.active = true;
	}
	
	public virtual void Hide ()
	{
		gameObject.active = false;
	}
	
	public virtual void ClearFloatingItems ()
	{
		ClearWarningPopup();
		ClearReadyCountDown();
		ClearItemPopups();
		ClearItemProgress();
		timer.Reset();
	}
	
	public virtual void UpdateInfo (GameDifficulty difficulty, int targetScore, int curScore, int bestScore, int lifeLeft, int gift, float timeLeft, int starNum)
	{
		this.difficulty = difficulty;
		this.targetScore = targetScore;
		this.curScore = curScore;
		this.bestScore = bestScore;
		// Only single-digit textures exist, so the count is clamped; 12 lives shows 9 and -1 shows
		// 0.
		this.lifeLeft.SetImage(digit[Mathf.Clamp(lifeLeft,0,9)]);
		this.gift = gift;
		this.timeLeft = timeLeft;
		this.starNum = starNum;
	}
	
	/// <summary>
	/// The layer id holds the digit currently shown. It starts at 3, and each 1-second tick in
	/// OnTimer lowers it: 3, then 2, then 1, then hidden with the id set to -1.
	/// </summary>
	public virtual void ReadyCountDown ()
	{
		readyCountDown.Reset();
		readyCountDown.SetImage(digit[3]);
		readyCountDown.Fade(1f, 0, 0.6f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
		readyCountDown.Zoom(2f, 0.6f, 0.6f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
		readyCountDown.SetVisible(true);
		readyCountDown.SetId(3);
		timer.AddTimer(TimerId.KMatchInfoReadyCountDown, 1f);
	}
	
	public virtual void ClearReadyCountDown ()
	{
		readyCountDown.Reset();
		timer.RemoveTimer(TimerId.KMatchInfoReadyCountDown);
		readyCountDown.SetId(-1);
		readyCountDown.SetVisible(false);
	}
	
	/// <summary>
	/// Id 1 marks the warning as active so Resume can re-show it after a pause. If Pause or
	/// ClearFloatingItems hides it during the first second, the second check skips the final wait,
	/// and the id is still reset to -1.
	/// </summary>
	public virtual IEnumerator WarningPopup ()
	{
		warningPopup.Reset();
		warningPopup.SetVisible(true);
		warningPopup.SetId(1);
		warningPopup.Zoom(0.5f, 1, 0.6f, EaseMotionEffect.Elastic, 0, WrapMode.ClampForever);
		
		if(warningPopup.IsVisible()) {
			yield return new WaitForSeconds(1f);
			warningPopup.Fade(1f, 0, 0.2f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
			warningPopup.Zoom(1f, 0.6f, 0.2f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
		}
		if(warningPopup.IsVisible()) {
			yield return new WaitForSeconds(0.2f);
			warningPopup.SetVisible(false);
		}		
		warningPopup.SetId(-1);
	}
	
	/// <summary>
	/// Resetting the id to -1 stops Resume from bringing the warning back.
	/// </summary>
	private void ClearWarningPopup ()
	{
		warningPopup.Reset();
		warningPopup.SetId(-1);
		warningPopup.SetVisible(false);		
	}
	
	public virtual IEnumerator ItemPopup (PlatformItemType type)
	{
		var idx = (int)type-1;
		itemPopups[idx].Reset();
		itemPopups[idx].SetVisible(true);
		// The popup rises from 36% to 32% of screen height over 1.5 seconds, while it zooms and
		// fades in over the first 0.3 seconds.
		itemPopups[idx].Move(new Vector2(Screen.width*0.5f, Screen.height*0.36f), new Vector2(Screen.width*0.5f, Screen.height*0.32f), 1.5f, EaseMotionEffect.Linear, new Vector2(), WrapMode.ClampForever);
		itemPopups[idx].Zoom(0.5f, 1, 0.3f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
		itemPopups[idx].Fade (0, 1, 0.3f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
		if(itemPopups[idx].IsVisible()) {
			yield return new WaitForSeconds(1.5f);
			// The exit lifts the popup further up to 22% of screen height and fades it out over
			// 0.2 seconds.
			itemPopups[idx].Move(new Vector2(Screen.width*0.5f, Screen.height*0.32f), new Vector2(Screen.width*0.5f, Screen.height*0.22f), 0.2f, EaseMotionEffect.Linear, new Vector2(), WrapMode.ClampForever);
			itemPopups[idx].Fade (1f, 0, 0.2f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
		}
		if(itemPopups[idx].IsVisible()) {
			yield return new WaitForSeconds(0.2f);
			itemPopups[idx].SetVisible(false);
		}
		
	}
	
	/// <summary>
	/// This only hides the popups; their running coroutines keep going, but each skips its
	/// remaining wait once it finds its popup invisible.
	/// </summary>
	private void ClearItemPopups ()
	{
		for(var i=0; i<itemPopups.Length; i++) {
			itemPopups[i].SetVisible(false);
		}
	}
	
	public virtual void AddLife (int lifeLeft)
	{
		this.lifeLeft.SetImage(digit[Mathf.Clamp(lifeLeft,0,9)]);
		// An elastic pop from half size draws attention to the changed count.
		this.lifeLeft.Zoom(0.5f, 1, 0.6f, EaseMotionEffect.Elastic , 0, WrapMode.ClampForever);
	}
	
	public virtual void UpdateItemProgress (float prog, bool alert)
	{
		this.itemProgress = prog;
		this.itemProgressAlert = alert;
	}
	
	private void ClearItemProgress ()
	{
		this.itemProgress = -1;
		this.itemProgressAlert = false;
	}

	/// <summary>
	/// The layers are hidden but keep their ids, so Resume can tell which ones were still active.
	/// Item popups are left as they are.
	/// </summary>
	public virtual void Pause()
	{
		timer.Pause();
		readyCountDown.SetVisible(false);
		warningPopup.SetVisible(false);
	}
	
	public virtual void Resume()
	{
		timer.Resume();
		// An id of 1 or more means still active: the countdown uses 3 to 1 and the warning uses 1.
		if(readyCountDown.GetId()>=1) readyCountDown.SetVisible(true);
		if(warningPopup.GetId()>=1) warningPopup.SetVisible(true);
	}
	
	public virtual void OnTimer(TimerId id)
	{
		if(id==TimerId.KMatchInfoReadyCountDown) {
			// At id 1 the last digit has already shown for a full second, so the countdown ends
			// instead of rescheduling.
			if(readyCountDown.GetId()<=1) {
				readyCountDown.SetId(-1);
				readyCountDown.SetVisible(false);
			} else {
				readyCountDown.SetId(readyCountDown.GetId()-1);
				// The image is set from the new id, so digit[2] and then digit[1] follow digit[3].
				readyCountDown.SetImage(digit[readyCountDown.GetId()]);
				readyCountDown.Fade(1f, 0, 0.6f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
				readyCountDown.Zoom(2f, 0.6f, 0.6f, EaseMotionEffect.Linear, 0, WrapMode.ClampForever);
				timer.AddTimer(TimerId.KMatchInfoReadyCountDown, 1f);
			}			
		}
	}
	
	/// <summary>
	/// Every character must be a digit 0-9, because each one goes through int.Parse and indexes
	/// digit[].
	/// </summary>
	private void DrawNumber(string number, Vector2 pos, float scale, int anchor) //anchor: 0l,1c,2r
	{
		var numWidthSingle = digit[0].width*scaleFactor*scale;
		var numHeightSingle = digit[0].height*scaleFactor*scale;
		
		// The negative padding makes neighbouring digits overlap; three digits 20 wide at scale 1
		// span 3*20 + 2*(-2) = 56.
		var padding = -2*scaleFactor; //overlap
		var numWidthAll = number.Length*numWidthSingle + (number.Length-1)*padding;
		
		// For anchor 1 the string is centred on pos.x, for anchor 2 it ends at pos.x, and any
		// other value starts it at pos.x.
		var posX = anchor==1?pos.x-numWidthAll*0.5f:anchor==2?pos.x-numWidthAll:pos.x;
		var posY = pos.y-numHeightSingle*0.5f;
		
		for(var i=0; i<number.Length; i++) {
			var digitIndex = int.Parse(number.Substring(i,1));
			GUI.DrawTexture(new Rect(posX+i*(numWidthSingle+padding), posY, numWidthSingle, numHeightSingle), digit[digitIndex]);
		}
	}
	
	private void DrawTime(float time, Vector2 pos) {
		// The time is rounded before splitting; 125.6 becomes 126, giving min 2 and sec 6, which
		// draws as "02" separator "06".
		var min = Mathf.FloorToInt(Mathf.Round(time)/60);
		var sec = Mathf.RoundToInt(time)%60;
		DrawNumber((min<10?"0":"")+min.ToString(), pos, 0.4f, 0);
		// separator
		var separatorWidth = digit[10].width*scaleFactor*0.4f;
		var separatorHeight = digit[10].height*scaleFactor*0.4f;
		GUI.DrawTexture(new Rect(pos.x+45*scaleFactor, pos.y-separatorHeight*0.5f, separatorWidth, separatorHeight), digit[10]);
		DrawNumber((sec<10?"0":"")+sec.ToString(), pos+new Vector2(67.5f*scaleFactor,0), 0.4f, 0);
	}
	
	private void DrawItemProgress(Vector2 center)
	{
		var texBgWidth = texItemProgBg.width*scaleFactor;
		var texBgHeight = texItemProgBg.height*scaleFactor;
		var texBarWidth = texItemProgBar.width*scaleFactor;
		var texBarHeight = texItemProgBar.height*scaleFactor;
		GUI.DrawTexture(new Rect(center.x-texBgWidth*0.5f, center.y-texBgHeight*0.5f, texBgWidth, texBgHeight), texItemProgBg);
		// The bar width is scaled by itemProgress, and the shadow is drawn last so it overlays
		// both the background and the bar.
		GUI.DrawTexture(new Rect(center.x-texBarWidth*0.5f, center.y-texBarHeight*0.5f, texBarWidth*itemProgress, texBarHeight), texItemProgBar);
		GUI.DrawTexture(new Rect(center.x-texBgWidth*0.5f, center.y-texBgHeight*0.5f, texBgWidth, texBgHeight), texItemProgShadow);
	}
	
	private void DrawStar(int num, Vector2 pos) {
		var numString = num.ToString();
		// Counts are zero-padded to three digits (7 becomes "007"), and values of 100 or more are
		// drawn unpadded.
		if(num<10) numString = "00"+numString;
		else if(num<100) numString = "0"+numString;
		DrawNumber(numString, pos, 0.4f, 0);
	}
}
