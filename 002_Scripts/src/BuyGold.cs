/*
 * Starts a purchase through AndroidPlugin and applies the outcome. On success the product name
 * picks the grant: either the ad banner is turned off and 1 is stored under "AD", or a fixed coin
 * amount is added to both the "TotalCoin" and "HaveGotCoin" PlayerPrefs counters and
 * GoldEle.changeCoin is raised. On failure the name is only printed.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class BuyGold : MonoBehaviour {

	public virtual void Start () {

	}

	public virtual void Update () {}


	/// <summary>
	/// Only forwards the name and returns nothing, so no coins or flags change here.
	/// </summary>
	public virtual void Buy(string name){
		AndroidPlugin.Purchase(name);
	}

	public virtual void SetBuySuccess(string name){
		// Names outside these cases fall through the switch and change nothing; for example "5000"
		// with TotalCoin at 300 stores 5300.
		switch (name) {
			case "removead":
				AndroidPlugin.ShowHideAdBanner(false);
				PlayerPrefs.SetInt("AD", 1);
				break ;
			case "1000":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 1000);
				PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + 1000);
				GoldEle.changeCoin = true;
				break ;
			case "5000":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 5000);
				PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + 5000);
				GoldEle.changeCoin = true;
				break ;
			case "12000":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 12000);
				PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + 12000);
				GoldEle.changeCoin = true;
				break ;
			case "25000":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 25000);
				PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + 25000);
				GoldEle.changeCoin = true;
				break ;
			case "85000":
				PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin", 0) + 85000);
				PlayerPrefs.SetInt("HaveGotCoin", PlayerPrefs.GetInt("HaveGotCoin", 0) + 85000);
				GoldEle.changeCoin = true;
				break ;
		}
	}

	public virtual void SetBuyFail(string name){
		print("fail:" + name);
	}
}
