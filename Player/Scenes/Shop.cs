using UnityEngine;

public static partial class Scenes
{
	static void Shop() { }
	static void FreeCoins() { }
}
