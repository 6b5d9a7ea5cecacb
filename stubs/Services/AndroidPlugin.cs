// Stand-in for the game's Android plug-in (ad banner, billing, offer wall, device dialogs, rating,
// analytics). It prints each call and keeps its state. Billing and the offer wall answer unpaid:
// only a test's own call to SetPaying / SetGranting makes them pay.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AndroidPlugin
{
	public static bool AdBannerShown;
	public static readonly List<string> Events = new List<string>();
	public static int ConfirmDialog = -1;
	public static int MessageDialog = -1;
	public static string RatedAddress;
	static bool paying, granting;

	// For tests only: whether purchases and free-coin offers succeed.
	public static void SetPaying(bool value) { paying = value; }
	public static void SetGranting(bool value) { granting = value; }

	static void Say(string line) { Engine.Log("[AndroidPlugin] " + line); }

	public static void ShowHideAdBanner(bool show) { AdBannerShown = show; Say("ad banner " + (show ? "shown" : "hidden")); }
	public static void OnEvent(string name) { Events.Add(name); Say("event " + name); }
	public static void ShowMessageDialog(int id) { MessageDialog = id; Say("message dialog " + id); }
	public static void ShowConfirmDialog(int id) { ConfirmDialog = id; Say("confirm dialog " + id + " (ok / cancel)"); }
	public static bool IsSupportBilling() { return true; }
	public static void Rate(string address) { RatedAddress = address; Say("rate " + address); }

	// The player's answer to the confirm dialog: OK sends OnDialogConfirm("<id>") to the scene's scripts.
	public static void AnswerDialog(bool ok)
	{
		int id = ConfirmDialog;
		ConfirmDialog = -1;
		Say("dialog " + id + (ok ? " ok" : " cancel"));
		if (!ok || id < 0) return;
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
			go.SendMessage("OnDialogConfirm", id.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	public static void Purchase(string name)
	{
		Say("purchase " + name + (paying ? ": paid" : ": not paid"));
		Answer("DifficultTip", paying ? "SetBuySuccess" : "SetBuyFail", name);
	}

	public static void GetFreeCoin(string name)
	{
		Say("free coins " + name + (granting ? ": granted" : ": not granted"));
		Answer("GetFreeCoins", granting ? "GetFreeCoinsSuccess" : "GetFreeCoinsFail", name);
	}

	static void Answer(string target, string method, string name)
	{
		GameObject go = GameObject.Find(target);
		if (go != null) go.SendMessage(method, name, SendMessageOptions.DontRequireReceiver);
	}
}
