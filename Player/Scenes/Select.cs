using UnityEngine;

public static partial class Scenes
{
	static void WorldSelect() { }
	static void LevelSelect() { }
}
