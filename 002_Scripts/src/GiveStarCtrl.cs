/*
 * Handles the three answers of a rating prompt. Each answer stores a "GiveStar" flag: 1 for No or
 * Yes and 0 for Later, and Yes also calls AndroidPlugin.Rate. All three then continue to the
 * complete popup and move the prompt off-screen.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[System.Serializable]
public class GiveStarCtrl : MonoBehaviour {
    public GameLogic gameLogic;
	// Use this for initialization
	public virtual void Start () {
		
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
	}
	
	private void ButtonNo(){
		print("ButtonNo");
		PlayerPrefs.SetInt("GiveStar", 1);
		this.KillMe();
	}

	private void ButtonLater(){
		print("ButtonLater");
		PlayerPrefs.SetInt("GiveStar", 0);
		this.KillMe();
	}

	private void ButtonYes(){
		print("ButtonYes");
		AndroidPlugin.Rate(GameConstants.RateAddress);
		PlayerPrefs.SetInt("GiveStar", 1);
		this.KillMe();
	}

	private void KillMe(){
		gameLogic.PromptAndShowCompletePopup();
		transform.position = new Vector3(0, 200, 0);
	}
}
