// Stand-in for the splash-ad SDK (BMW): prints each call and keeps its state.
using UnityEngine;

public static class BMW
{
	public static int FunId = -1, FunType = -1;
	public static bool ViewHidden;
	public static DeviceOrientation Orientation = DeviceOrientation.LandscapeLeft;
	public static int Saves;

	public static void setFunid(int id, int type) { FunId = id; FunType = type; Engine.Log("[BMW] funid " + id + " " + type); }
	public static void BMWrotateToOrientation(DeviceOrientation o) { Orientation = o; Engine.Log("[BMW] rotate " + o); }
	public static void SetHiddenView4(bool hidden) { ViewHidden = hidden; Engine.Log("[BMW] view " + (hidden ? "hidden" : "shown")); }
	public static void saveData() { Saves++; Engine.Log("[BMW] save data"); }
}
