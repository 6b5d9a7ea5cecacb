/// <summary>
/// Plain per-level record of difficulty, index, status, scores and progress flags; GameAddonManager
/// reads status and completeTimes and sets dressUnlocked to mark a level's dress reward as earned.
/// RenewMatch restores the checkpoint counters to their field defaults.
/// </summary>
[System.Serializable]
public class GameLevelInfo
{
	public GameDifficulty difficulty = GameDifficulty.Easy;
	public int level;
	public GameLevelStatus status = GameLevelStatus.Locked;
	public int completeTimes;
	public int targetScore;
	public int targetTime = -1;
	public int bestMatchScore = -1;
	public int checkPoint = GameConstants.KSurvivalCheckPointLength;
	public int checkPointComplete = 0;
	public int achieveStar;
	public int completeScore;
	public int bestScore;
	public int dressUnlocked;
	public int coinScore;
	public bool newBestScoreFlag;
	public virtual void ClearBestMatch()
	{
		this.bestMatchScore = -1;
	}
	public virtual void RenewMatch()
	{
		checkPoint = GameConstants.KSurvivalCheckPointLength;
		checkPointComplete = 0;
	}
	public virtual void ClearNewBestScoreFlag()
	{
		newBestScoreFlag = false;
	}
}
