// Stand-in for the sign-in and leaderboard service (GameCenterManager): always available, Login
// signs in, UpdateScore keeps the best score of each board, the views print them.
using System.Collections.Generic;
using UnityEngine;

public static class GameCenterManager
{
	static bool loggedIn;
	public static readonly Dictionary<string, int> Scores = new Dictionary<string, int>();

	public static bool IsAvailable() { return true; }
	public static bool IsLoggedIn() { return loggedIn; }
	public static void Login() { loggedIn = true; Engine.Log("[GameCenter] signed in"); }
	public static void Logout() { loggedIn = false; }

	public static void UpdateScore(string board, int score, bool higherIsBetter)
	{
		int best;
		if (!Scores.TryGetValue(board, out best) || (higherIsBetter ? score > best : score < best)) Scores[board] = score;
		Engine.Log("[GameCenter] score " + board + " " + score);
	}

	public static void ShowLeaderBoard()
	{
		Engine.Log("[GameCenter] leaderboard:");
		foreach (KeyValuePair<string, int> s in Scores) Engine.Log("[GameCenter]   " + s.Key + " " + s.Value);
	}

	public static void ShowAchievements() { Engine.Log("[GameCenter] achievements: " + Scores.Count + " boards"); }
}
