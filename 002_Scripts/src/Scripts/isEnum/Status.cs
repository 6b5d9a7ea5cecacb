/*
 * Game flow states, numbered MainMenu 0 through Complete 4.
 */
using UnityEngine;

[System.Serializable]
public enum Status
{
	MainMenu = 0,
	Renew,
	Start,
	Pause,
	Complete
}
