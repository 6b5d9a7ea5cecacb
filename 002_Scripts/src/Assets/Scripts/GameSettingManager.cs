using UnityEngine;

// Music, sound effects and help control settings, in "setting.dat" beside save.dat (key=value lines)
[System.Serializable]
public class GameSettingManager : MonoBehaviour {
	private bool musicEnabled = true;
	private bool sfxEnabled = true;
	private bool helpControlEnabled = true;
	private string latestHelpControl = "jump";

	public virtual void Awake() {
		Load();
	}

	public virtual bool IsMusicEnabled() {
		return musicEnabled;
	}

	public virtual bool IsSfxEnabled() {
		return sfxEnabled;
	}

	// saved at once: OptionMenu saves on Back but not on Escape
	public virtual void EnableMusic(bool enable) {
		musicEnabled = enable;
		Save();
	}

	public virtual void EnableSfx(bool enable) {
		sfxEnabled = enable;
		Utils.isSfxEnabled = sfxEnabled;
		Save();
	}

	public virtual void EraseData() {
		SetDefault();
		Save();
	}

	/**********************************************
	 * Help control: the tutorial image of the latest control learnt,
	 * shown at the start of each match until TurnOffHelpControl.
	 **********************************************/
	public virtual bool IsHelpControlNeeded() {
		return helpControlEnabled && !string.IsNullOrEmpty(latestHelpControl);
	}

	// the image name under "Tutorial/" (ScreenControl loads "Tutorial/" + name)
	public virtual string GetLatestHelpControl() {
		return latestHelpControl;
	}

	// "speedup", "doublejump": a new control is shown again; saved, as GameLogic does not save
	public virtual void SetLatestHelpControl(string name) {
		latestHelpControl = name;
		helpControlEnabled = true;
		Save();
	}

	public virtual void TurnOffHelpControl() {
		helpControlEnabled = false;
	}

	/**********************************************
	 * Data loading/Saving section.
	 **********************************************/
	private string GetPath() {
		return Utils.GetAppDataPath() + "setting.dat";
	}

	private void SetDefault() {
		musicEnabled = true;
		sfxEnabled = true;
		helpControlEnabled = true;
		latestHelpControl = "jump";
		Utils.isSfxEnabled = sfxEnabled;
	}

	public virtual void Save() {
		string[] stringLines = new string[5];
		stringLines[0] = "version=1.0";
		stringLines[1] = "music=" + musicEnabled;
		stringLines[2] = "sfx=" + sfxEnabled;
		stringLines[3] = "helpcontrol=" + helpControlEnabled;
		stringLines[4] = "latesthelp=" + latestHelpControl;
		Utils.SaveTextLinesToFile(GetPath(), stringLines);
	}

	private void Load() {
		SetDefault();
		string[] stringLines = Utils.LoadTextLinesFromFile(GetPath());
		if (stringLines == null || stringLines.Length == 0 || !stringLines[0].StartsWith("version="))
			return;

		foreach (string line in stringLines) {
			if (line.StartsWith("music="))
				musicEnabled = string.Compare(line.Substring(6), "true", true) == 0;
			else if (line.StartsWith("sfx="))
				sfxEnabled = string.Compare(line.Substring(4), "true", true) == 0;
			else if (line.StartsWith("helpcontrol="))
				helpControlEnabled = string.Compare(line.Substring(12), "true", true) == 0;
			else if (line.StartsWith("latesthelp="))
				latestHelpControl = line.Substring(11);
		}
		Utils.isSfxEnabled = sfxEnabled;
	}
}
