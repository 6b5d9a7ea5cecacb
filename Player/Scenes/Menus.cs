using UnityEngine;

public static partial class Scenes
{
	static void Splash() { }
	static void Home() { }
	static void Options() { }
	static void Online() { }
}
