/*
 * Requests free coins through AndroidPlugin by amount name and, on success, adds that amount to
 * the "TotalCoin" PlayerPrefs counter. Unlike purchases, "HaveGotCoin" and GoldEle.changeCoin stay
 * untouched.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class GetCoin : MonoBehaviour {

	public virtual void Start () {
		
	}
	
	public virtual void Update () {
	}

	public virtual void Get(string name){
		AndroidPlugin.GetFreeCoin(name);
	}

	public virtual void GetFreeCoinsSuccess(string name){
		// Only "500", "1000", "2000" and "5500" grant coins; any other name is ignored.
		switch (name) {
			case "500":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 500);
				break ;
			case "1000":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 1000);
				break ;
			case "2000":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 2000);
				break ;
			case "5500":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 5500);
				break ;
		}
	}

	public virtual void GetFreeCoinsFail(string name){
		print("fail:" + name);
	}
}
