/*
 * Closes a dialog in one of two ways. GoBack restores the screen that opened it, chosen by
 * dialogType. GoToShop leaves for the shop scene. GotoScene flashes the screen black, stores the
 * target in nextScene, stops any attached AudioSource, saves coins and arms a 0.4 s transition
 * timer. OnTimer then starts the asynchronous load when that timer id arrives. Once nextScene is
 * set, later GotoScene calls return at once, so a transition can't start twice.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DialogCtrl : MonoBehaviour {

	public	GameLogic 			gameLogic;
	public	ScreenControl 		screenControl;
	public	LevelSelector 		levelSelector;
	public	ScreenEffect 		screenEffect;
	public	CircularMenuLayout 	layout;

	///对话框上面不同的滑动和弹出的方式
	public	int 				dialogType;

	private Timer 				timer;
	private int 				nextScene = -1;

	private AudioSource 		bgMusic;

	/// Use this for initialization
	public virtual void Start () {
	}
	
	/// Update is called once per frame
	public virtual void Update () {
	}
	
	public virtual void GoToShop () {
		DressRoom.haveShowDialogFlag =false;
		StageMenu.haveSetTip =false;
		LevelSelector.haveSetTip =false;
		GotoScene(GameConstants.KScreenShop);
	}
	
	public virtual void GoBack () {
		switch (dialogType) {
			case 1:
				if(PlayerPrefs.GetInt("AD") !=1) AndroidPlugin.ShowHideAdBanner(true);
				AnimPlane goback =GameObject.Find("/Animation Planes/Back/Label").GetComponent(typeof(AnimPlane)) as AnimPlane;
				goback.SetEnabled(true);
				StageMenu.haveSetTip =false;
				layout.canTouch =true;
			break;
			
			case 2:
				levelSelector.ShowLittleLevel(0);
			break;
			
			case 3:
				gameLogic.active =true;
				gameLogic.showGUI =true;
				gameLogic.Reset();
				screenControl.active =true;
			break;
			
			case 4:
				DressRoom.haveShowDialogFlag =false;
				screenControl.active =true;
			break;
						
			default:
			break;
			
		}
		// Every case, including an unknown dialogType, ends by moving the dialog to y 60.
		transform.position =new Vector3(0,60,0);
	}
		
	public virtual void OnTimer (TimerId id) {
		if (id == TimerId.KScreenTransitionDelay && nextScene >= 0) {
			StartCoroutine_Auto(LoadScene(nextScene));	
		}
	}
	
// IMPLEMENTATION
	private void GotoScene (int scene) {
		if (nextScene >= 0) return;

		screenEffect.FlashOn( "black", 0.3f );
		nextScene = scene;
		bgMusic =GetComponent(typeof(AudioSource)) as AudioSource;
		if(bgMusic !=null)bgMusic.Stop();

		timer = GetComponent(typeof(Timer)) as Timer;
		// With no Timer attached the load is never scheduled, and since nextScene is already set,
		// later calls stop at the guard.
		if (timer != null) timer.AddTimer(TimerId.KScreenTransitionDelay, 0.4f);	
		
		GameLogic.SaveCoin();
	}
	
	private IEnumerator LoadScene(int scene) {
		// The loading info appears only for targets from KScreenStage to KScreenGame inclusive.
		if (scene >= GameConstants.KScreenStage && scene <= GameConstants.KScreenGame)
			screenEffect.ShowInfoLoading();
		
		AsyncOperation async = Application.LoadLevelAsync(nextScene);
	    yield return async;
	}

}
