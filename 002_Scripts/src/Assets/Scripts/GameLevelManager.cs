/*
 * Tracks level progress for each difficulty: it builds a default level table, overlays progress
 * saved in save.dat, and writes the whole table back after each change. GetGameLevel builds the
 * table lazily on first use. It runs MakeDefaultLevel, then LoadGameLevel, which picks a parser by
 * file version and upgrades old data, then refreshes the ability and completion flags and saves in
 * the 1.1 format. Most getters call GetGameLevel first while curGameLevel is null. Completing a
 * level advances continueGameLevel, unlocks the next level or difficulty, raises the just-unlocked
 * flags and recounts completed levels for the abilities.
 */
using UnityEngine;
using UnityScript.Lang;
using System.IO;

[System.Serializable]
public class GameLevelManager : MonoBehaviour {
	/// <summary>
	/// Outer Array is indexed by a GameDifficulty cast to int, and each inner Array holds that
	/// difficulty's GameLevelInfo entries in level order. It stays null until GetGameLevel runs and
	/// serves as the lazy-initialisation marker.
	/// </summary>
	private Array gameLevel = null;
    /// <summary>
    /// Both level references point at entries inside gameLevel, so changing their fields changes
    /// the table that SaveGameLevel writes out.
    /// </summary>
    private GameLevelInfo curGameLevel = null;
    private GameLevelInfo continueGameLevel = null;
    private bool isAbilitySpeedUpEnabled = false;
    private bool isAbilityDoubleJumpEnabled = false;
    private bool neverPlayed = true;
    /// <summary>
    /// These three flags are cleared at the start of each OnCurrentLevelComplete, so they only
    /// describe the most recent completion.
    /// </summary>
    private bool hasJustUnlockNormal = false;
    private bool hasJustUnlockHard = false;
    private bool hasJustUnlockSurvival = false;
    private bool easyModeAllComplete = false;
    private bool normalModeAllComplete = false;
    private bool hardModeAllComplete = false;
    private bool[] lastAchieves;
    private bool[] unReportedAchievements;
    

    
    // Return two dimension array as [forevery difficulty][forevery level] of GameLevelInfo
    public virtual Array GetGameLevel() {
    	
    	// MakeDefaultLevel must run first because both loaders only overwrite fields of entries
    	// that already exist. A null, empty or rejected file leaves the defaults in place. Once
    	// gameLevel is set, the nested calls below call GetGameLevel again without re-entering
    	// this block.
    	if (gameLevel == null) {
    		MakeDefaultLevel();
    		LoadGameLevel();
    		CheckCharacterAbilities();
    		
    		easyModeAllComplete = CheckLevelComplete(GameDifficulty.Easy);
    		normalModeAllComplete = CheckLevelComplete(GameDifficulty.Normal);
    		hardModeAllComplete = CheckLevelComplete(GameDifficulty.Hard);
    		// CheckAchievements reads the three completion flags, so it has to follow their
    		// computation.
    		lastAchieves = CheckAchievements();
    		SaveGameLevel();
        }
        
        return gameLevel;
    }
    
    /// <summary>
    /// curGameLevel is null only before the table is built, because MakeDefaultLevel always assigns
    /// it.
    /// </summary>
    public virtual GameLevelInfo GetCurGameLevel() {
    	if (curGameLevel == null)
    		GetGameLevel();
        return curGameLevel;
    }
    
    /// <summary>
    /// Also moves the resume point to the same entry and saves at once. info should be an entry of
    /// gameLevel, because the save writes continueGameLevel's difficulty and level.
    /// </summary>
    public virtual void SetCurGameLevel(GameLevelInfo info) {
        curGameLevel = info;
        continueGameLevel = curGameLevel;
        CheckCharacterAbilities();
        SaveGameLevel();
    }
    
    public virtual int GetCurGameLevelDifficulty() {
		// Easy, Normal, Hard and Survival map to 0 to 3, and any other value falls through to 0.
		int diff = 0;
	    GameDifficulty difficulty = GetCurGameLevel().difficulty;
	    if (difficulty == GameDifficulty.Easy)
	        diff = 0;
	    else if (difficulty == GameDifficulty.Normal)
	        diff = 1;
	    else if (difficulty == GameDifficulty.Hard)
	        diff = 2;
	    else if (difficulty == GameDifficulty.Survival)
	        diff = 3;
	    else {}
	    return diff;
    }
    
    public virtual void SetCurGameLevelDifficulty(int difficulty) {
    	if (curGameLevel == null)
    		GetGameLevel();
        // Keeps the same level index in the new difficulty, clamped to that difficulty's last
        // index. For example, level 5 switched to Survival, which has one entry, gives Min(5, 0) =
        // 0.
        curGameLevel = (gameLevel[difficulty] as Array)[Mathf.Min(curGameLevel.level, (gameLevel[difficulty] as Array).length - 1)] as GameLevelInfo;
        continueGameLevel = curGameLevel;
        
        CheckCharacterAbilities();
        SaveGameLevel();
    }
    
    public virtual GameLevelInfo GetContinueGameLevel() {
    	if (curGameLevel == null)
    		GetGameLevel();
        return continueGameLevel;
    }
    
    public virtual bool IsCurLevelFinalLevel() {
    	if (curGameLevel == null)
    		GetGameLevel();
        // In the full version a level is final when its index reaches the last index of its own
        // difficulty; with ten levels that is index 9. In the lite version any level at index
        // KLiteAvailLevel - 1 or above counts, whatever its difficulty.
        return !GameConstants.IsLiteVersion() ? curGameLevel.level >= (gameLevel[(int)curGameLevel.difficulty] as Array).length - 1 : curGameLevel.level >= GameConstants.KLiteAvailLevel - 1;
    }
    
    public virtual bool IsCurLevelFinalLevel(GameDifficulty diff) {
    	if (curGameLevel == null)
    		GetGameLevel();
    	// In the full version this returns true only if the current level belongs to diff and is
    	// its last entry. The lite version ignores diff.
    	bool singleDifficulty = true;
    	if (GameConstants.IsLiteVersion())
    		singleDifficulty = curGameLevel.level >= GameConstants.KLiteAvailLevel - 1;
    	else
    	{
	    	singleDifficulty = curGameLevel.difficulty == diff;
	    	if (singleDifficulty) {
	        	singleDifficulty = curGameLevel.level >= (gameLevel[(int)curGameLevel.difficulty] as Array).length - 1;
	        }
        }
        return singleDifficulty;
    }
    
    public virtual void EraseData() {
    	// The fresh table has no Complete entries, so the three completion flags below come out
    	// false and the save file is overwritten with default progress.
    	MakeDefaultLevel();
    	neverPlayed = true;
    	easyModeAllComplete = CheckLevelComplete(GameDifficulty.Easy);
    	normalModeAllComplete = CheckLevelComplete(GameDifficulty.Normal);
    	hardModeAllComplete = CheckLevelComplete(GameDifficulty.Hard);
    	SaveGameLevel();
    	CheckCharacterAbilities();
    	lastAchieves = CheckAchievements();
    }
    
    public virtual bool IsNeverPlayed() {
    	if (curGameLevel == null)
    		GetGameLevel();
        return neverPlayed;
    }
    
    public virtual bool HasJustUnlockNormal() {
        // Meaningful only right after OnCurrentLevelComplete, which resets and then sets these
        // flags.
        return hasJustUnlockNormal;
    }
    
    public virtual bool HasJustUnlockHard() {
        return hasJustUnlockHard;
    }

    public virtual bool HasJustUnlockSurvival() {
        return hasJustUnlockSurvival;
    }
    
    public virtual bool IsEasyAllComplete() {
        // These are cached values, refreshed on build, on erase and when a level of the matching
        // difficulty is completed.
        return easyModeAllComplete;    	
    }

    public virtual bool IsNormalAllComplete() {
        return normalModeAllComplete;    	
    }

    public virtual bool IsHardAllComplete() {
        return hardModeAllComplete;    	
    }
    
    /**********************************************
     * Data loading/Saving section.
     **********************************************/
    public virtual bool LoadGameLevel() {
        string path = Utils.GetAppDataPath() + "save.dat";
        Debug.Log("Path: " + path);
        string version = null;
        string[] stringLines = Utils.LoadTextLinesFromFile(path);
        // A null or empty result keeps the default table and reports failure.
        if (stringLines == null || stringLines.Length == 0)
            return false;

        // Loading version info...
        version = stringLines[0];
        // The first line must be the version header, otherwise nothing is loaded.
        if (!version.StartsWith("version="))
            return false;

        // "version=1.0" will lead to a valid result: version = 1.0
        version = version.Substring(8, version.Length - 8);
        // Only versions 1.0 and 1.1 are accepted; any other header leaves the defaults untouched.
        if (version != "1.0" && version != "1.1")
            return false;
        
        // 1.0 level lines lack the completion count and skin fields, so each version has its own
        // parser.
        if (version == "1.0")
            LoadGameLevel10(stringLines);
        else if (version == "1.1")
            LoadGameLevel11(stringLines);
            
        // Always Upgrade to the latest version
        UpgradeToLatestVersion(version);
        return true;
    }
     
    public virtual void SaveGameLevel() {
        // Three header lines, then one line per level: three difficulties of KMaxLevel entries
        // plus one Survival entry in the full version. In the lite table there are only KMaxLevel
        // + 3 entries, so the trailing slots stay null.
        string[] stringLines = new string[3 + 3 * GameConstants.KMaxLevel + 1];
        stringLines[0] = "version=1.1";
        
        // bool.ToString writes "True" or "False", which the loaders compare with "true" ignoring
        // case.
        stringLines[1] = "neverplay=" + neverPlayed;
        // The enum name such as "Easy" is written here and matched case-insensitively by the
        // loaders.
        stringLines[2] = "lastlevel=" + continueGameLevel.difficulty + "|" + continueGameLevel.level;
        
        int i = 0;
        int starCount = 0;
        for (int diff = 0; diff < gameLevel.length; ++diff) {
            Array diffLevel = gameLevel[diff] as Array;
            int size = diffLevel.length;
            for (int index = 0; index < size; ++index) {
                GameLevelInfo info = diffLevel[index] as GameLevelInfo;
                int status = (int)info.status;                
                // Field order is difficulty, level, status as int, completeTimes, achieveStar,
                // bestScore, dressUnlocked, which matches the indexes 0 to 6 read by
                // LoadGameLevel11.
                stringLines[i + 3] = "levelstatus=" + info.difficulty + "|" + info.level + "|" + status + "|" + info.completeTimes + "|" + info.achieveStar + "|" + info.bestScore + "|" + info.dressUnlocked;
                ++i;
                
                starCount += info.achieveStar;
            }
            
            // Runs once per difficulty with the running total, so the last write holds the star
            // sum over every level.
            PlayerPrefs.SetInt("LevelStar", starCount);
        }
        
        string path = Utils.GetAppDataPath() + "save.dat";
        Utils.SaveTextLinesToFile(path, stringLines);
    }
    
    /**********************************************
     * Game Operation section.
     **********************************************/
    public virtual void OnCurrentLevelComplete() {
        // Builds the table if needed, which also guarantees curGameLevel is set.
        Array gameLevels = GetGameLevel();

        curGameLevel.status = GameLevelStatus.Complete;
        curGameLevel.completeTimes = curGameLevel.completeTimes + 1;
        
        int nextLevel = curGameLevel.level + 1;
        GameDifficulty nextDiff = curGameLevel.difficulty;
        
        // In the lite version the next index is capped at the last playable level, so finishing
        // that level leaves continueGameLevel equal to curGameLevel.
        if (GameConstants.IsLiteVersion()) {
        	nextLevel = Mathf.Min(GameConstants.KLiteAvailLevel - 1, nextLevel);
        }
        else if (nextLevel >= (gameLevels[(int)curGameLevel.difficulty] as Array).length)
        {
            // In the full version, passing the last level wraps to level 0 of the next difficulty.
            // The cap one below Survival's index keeps this step from ever reaching Survival.
            nextLevel = 0;
            nextDiff = (GameDifficulty)Mathf.Min((int)GameDifficulty.Survival - 1, (int)curGameLevel.difficulty + 1);
        }
        
        continueGameLevel = (gameLevels[(int)nextDiff] as Array)[nextLevel] as GameLevelInfo;
        hasJustUnlockNormal = false;
        hasJustUnlockHard = false;
        hasJustUnlockSurvival = false;
        // Unlocks only a different entry that is still Locked, so replaying a level whose
        // successor is already open sets no flag. A move within the same difficulty unlocks
        // without flagging.
        if (continueGameLevel != curGameLevel && continueGameLevel.status == GameLevelStatus.Locked) {
        	continueGameLevel.status = GameLevelStatus.NotComplete;
        	if (nextDiff != curGameLevel.difficulty) {
	        	if (nextDiff == GameDifficulty.Normal)
	        		hasJustUnlockNormal = true;
	        	else if (nextDiff == GameDifficulty.Hard)
		        	hasJustUnlockHard = true;
		    }
        }
        
        // Unlock survival mode when complete last Normal level
        if (curGameLevel.difficulty == GameDifficulty.Normal && curGameLevel.level == (gameLevels[(int)curGameLevel.difficulty] as Array).length - 1)
        {
        	// Survival opens by finishing the last Normal level. The flag is raised only if the
        	// entry was still Locked; the full default table starts it NotComplete, but a loaded
        	// save can lock it.
        	GameLevelInfo survivalLevel = (gameLevels[(int)GameDifficulty.Survival] as Array)[0] as GameLevelInfo;
			if (survivalLevel.status == GameLevelStatus.Locked) {
	        	survivalLevel.status = GameLevelStatus.NotComplete;
	        	hasJustUnlockSurvival = true;
	        }
        }
        
        // Only the completed level's difficulty can have changed, so only its flag is recomputed.
        if (curGameLevel.difficulty == GameDifficulty.Easy)
    		easyModeAllComplete = CheckLevelComplete(GameDifficulty.Easy);
    	else if (curGameLevel.difficulty == GameDifficulty.Normal)
    		normalModeAllComplete = CheckLevelComplete(GameDifficulty.Normal);
    	else if (curGameLevel.difficulty == GameDifficulty.Hard)
    		hardModeAllComplete = CheckLevelComplete(GameDifficulty.Hard);
    	
    	CheckCharacterAbilities();
        SaveGameLevel();
    }
    
    public virtual void OnStartMatch(GameLevelInfo info) {
        // Clears the new-best marker on the level being left before switching. This expects
        // curGameLevel to be set already, and SetCurGameLevel's save persists neverPlayed = false.
        curGameLevel.ClearNewBestScoreFlag();
        neverPlayed = false;
        SetCurGameLevel(info);
    }
    
    public virtual void ClearBestMatch() {
        // Walks gameLevel directly without building it first and does not save, so the table must
        // already exist.
        for (int i = 0; i < gameLevel.length; ++i) {
            Array diffLevel = gameLevel[i] as Array;
            int size = diffLevel.length;
            for (int j = 0; j < size; ++j)
            {
                (diffLevel[j] as GameLevelInfo).ClearBestMatch();
            }
        }
    }
    
    public virtual void UpdateScore(GameDifficulty diff, bool silent) {
        // Only logs; no score is submitted here.
        Debug.Log("GameCenter - UpdateScore");
    }
    
    // Native update all score (desktop emulation)
    public virtual void UpdateAllScores(bool silent) {
    }
    
    // Native update all achievement (desktop emulation)
    public virtual void UpdateAchievements(bool silent) {
    }
    
    /*************************************
     * Game Mechanism section.
     *************************************/
    public virtual void CheckCharacterAbilities() {
    	GameLevelInfo levelInfo = null;
        Array levelArray = GetGameLevel();
        int completeLevel = 0;
        // Counts Complete entries across every difficulty, Survival included.
        for (int i = 0; i < levelArray.length; i++) {
        	Array subLevelArray = levelArray[i] as Array;
        	for (int j = 0; j < subLevelArray.length; j++) {
        		levelInfo = subLevelArray[j] as GameLevelInfo;
        		if (levelInfo.status == GameLevelStatus.Complete)
        			completeLevel++;
        	}
        }
        
        // The flags are reset first so they can switch off again, for example after EraseData.
        isAbilitySpeedUpEnabled = false;
        isAbilityDoubleJumpEnabled = false;
        if (completeLevel >= GameConstants.KPowerUpSpeedUpLevel)
        	isAbilitySpeedUpEnabled = true;
        if (completeLevel >= GameConstants.KPowerUpDoubleJumpLevel)
        	isAbilityDoubleJumpEnabled = true;
    }
    
    public virtual bool IsAbilitySpeedUpEnabled() {
        return isAbilitySpeedUpEnabled;
    }
    
    public virtual bool IsAbilityDoubleJumpEnabled() {
        return isAbilityDoubleJumpEnabled;
    }
    
    /***************************
     * Load version logic 1.0 
     ***************************/
    private void LoadGameLevel10(string[] lines) {
        string line = null;
        string content = null;
        string[] levelstatus= null;
        string[] splitter = {"|"};
        GameDifficulty diff = GameDifficulty.Easy;
        int level = 0;
        int status = 0;
        int achieveStar = 0;
        int bestScore = 0;
        
        // Starts at 1 to skip the version header. 1.0 level lines carry difficulty, level, status,
        // stars and bestScore. A non-numeric field makes int.Parse throw, and this method does not
        // catch it.
        for (int i = 1; i < lines.Length; i++) {
            line = lines[i];
            if (line.StartsWith("lastlevel=")) {
                // Strips the 10-character "lastlevel=" prefix, leaving "difficulty|level".
                content = line.Substring(10, line.Length - 10);
                levelstatus = content.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);
                // Names match easy, normal or hard ignoring case; any other name is read as
                // Survival.
                diff = (string.Compare(levelstatus[0], "easy", true) == 0 ? GameDifficulty.Easy :
							(string.Compare(levelstatus[0], "normal", true) == 0 ? GameDifficulty.Normal :
								(string.Compare(levelstatus[0], "hard", true) == 0 ? GameDifficulty.Hard : GameDifficulty.Survival)));

                level = int.Parse(levelstatus[1]);
                curGameLevel = (gameLevel[(int)diff] as Array)[level] as GameLevelInfo;
                continueGameLevel = curGameLevel;
            }
            else if (line.StartsWith("levelstatus=")) {
                // Strips the 12-character "levelstatus=" prefix.
                content = line.Substring(12, line.Length - 12);
                levelstatus = content.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);
                // Lines with fewer than five fields are skipped.
                if (levelstatus != null && levelstatus.Length >= 5) {
                    diff = (string.Compare(levelstatus[0], "easy", true) == 0 ? GameDifficulty.Easy :
                        (string.Compare(levelstatus[0], "normal", true) == 0 ? GameDifficulty.Normal :
                        (string.Compare(levelstatus[0], "hard", true) == 0 ? GameDifficulty.Hard : GameDifficulty.Survival)));

                    level = int.Parse(levelstatus[1]);
                    status = int.Parse(levelstatus[2]);
                    achieveStar = int.Parse(levelstatus[3]);
                    bestScore = int.Parse(levelstatus[4]);
                    // Entries outside the table's difficulty or level range are ignored rather
                    // than added.
                    if ((int)diff >= 0 && (int)diff < gameLevel.length && level >= 0 && level < (gameLevel[(int)diff] as Array).length) {
                        GameLevelInfo info = (gameLevel[(int)diff] as Array)[level] as GameLevelInfo;
                        // Any status number other than Locked or NotComplete is read as Complete.
                        info.status = (status == (int)GameLevelStatus.Locked ? GameLevelStatus.Locked :
                                        (status == (int)GameLevelStatus.NotComplete ? GameLevelStatus.NotComplete : GameLevelStatus.Complete));
                        // Stars are clamped to 0 to 3, so a stored 5 becomes 3 and -1 becomes 0.
                        info.achieveStar = Mathf.Clamp(achieveStar, 0, 3);
                        info.bestScore = bestScore;
                    }
                }
            }
            else if (line.StartsWith("neverplay=")) {
                content = line.Substring(10, line.Length - 10);
                // Only "true" in any letter case counts; any other value means the game has been
                // played.
                neverPlayed = string.Compare(content, "true", true) == 0;
            }
        }
    }
    
    
    /***************************
     * Load version logic 1.1 
     ***************************/
    // Add completeTimes
    private void LoadGameLevel11(string[] lines) {
        string line = null;
        string content = null;
        string[] levelstatus= null;
        string[] splitter = {"|"};
        GameDifficulty diff = GameDifficulty.Easy;
        int level = 0;
        int status = 0;
        int completeTimes = 0;
        int achieveStar = 0;
        int bestScore = 0;
        int levelSkin = 0;
        
        // Same layout as 1.0 but with seven fields per level line, adding completeTimes before the
        // stars and the skin value at the end.
        for (int i = 1; i < lines.Length; i++) {
            line = lines[i];
            if (line.StartsWith("lastlevel=")) {
                content = line.Substring(10, line.Length - 10);
                levelstatus = content.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);
                diff = (string.Compare(levelstatus[0], "easy", true) == 0 ? GameDifficulty.Easy :
							(string.Compare(levelstatus[0], "normal", true) == 0 ? GameDifficulty.Normal :
								(string.Compare(levelstatus[0], "hard", true) == 0 ? GameDifficulty.Hard : GameDifficulty.Survival)));

                level = int.Parse(levelstatus[1]);
                curGameLevel = (gameLevel[(int)diff] as Array)[level] as GameLevelInfo;
                continueGameLevel = curGameLevel;
            }
            else if (line.StartsWith("levelstatus=")) {
                content = line.Substring(12, line.Length - 12);
                levelstatus = content.Split(splitter, System.StringSplitOptions.RemoveEmptyEntries);
                // Lines with fewer than seven fields are skipped.
                if (levelstatus != null && levelstatus.Length >= 7) {
                    diff = (string.Compare(levelstatus[0], "easy", true) == 0 ? GameDifficulty.Easy :
                        (string.Compare(levelstatus[0], "normal", true) == 0 ? GameDifficulty.Normal :
                        (string.Compare(levelstatus[0], "hard", true) == 0 ? GameDifficulty.Hard : GameDifficulty.Survival)));

                    level = int.Parse(levelstatus[1]);
                    status = int.Parse(levelstatus[2]);
                    completeTimes = int.Parse(levelstatus[3]);
                    achieveStar = int.Parse(levelstatus[4]);
                    bestScore = int.Parse(levelstatus[5]);
                    levelSkin = int.Parse(levelstatus[6]);
                    if ((int)diff >= 0 && (int)diff < gameLevel.length && level >= 0 && level < (gameLevel[(int)diff] as Array).length) {
                        GameLevelInfo info = (gameLevel[(int)diff] as Array)[level] as GameLevelInfo;
                        info.status = (status == (int)GameLevelStatus.Locked ? GameLevelStatus.Locked :
                        				(status == (int)GameLevelStatus.NotComplete ? GameLevelStatus.NotComplete : GameLevelStatus.Complete));

                        // The completion count is kept only for Complete levels; every other
                        // status stores 0.
                        info.completeTimes = (info.status == GameLevelStatus.Complete ? completeTimes : 0);
                        info.achieveStar = Mathf.Clamp(achieveStar, 0, 3);
                        info.bestScore = bestScore;
                        // The seventh field is the dressUnlocked value written by SaveGameLevel.
                        info.dressUnlocked = levelSkin;
                    }
                }
            }
            else if (line.StartsWith("neverplay=")) {
                content = line.Substring(10, line.Length - 10);
                neverPlayed = string.Compare(content, "true", true) == 0;
            }
        }
    }
    
    /***************************
     * Upgrade the save data to latest version
     ***************************/
    private void UpgradeToLatestVersion(string version) {
        GameLevelInfo lastLevelInfo = null;
        // 1.0 saves predate Survival unlocking and completion counts. The Survival entry is
        // therefore opened as NotComplete, overriding whatever was loaded, and every Complete
        // level is credited with one completion.
        if (version == "1.0") {
            lastLevelInfo = (gameLevel[(int)GameDifficulty.Survival] as Array)[0] as GameLevelInfo;
            lastLevelInfo.status = GameLevelStatus.NotComplete;
            
            for (int diff = 0; diff < gameLevel.length; ++diff) {
                Array diffLevel = gameLevel[diff] as Array;
                int size = diffLevel.length;
                for (int i = 0; i < size; ++i)
                {
                    lastLevelInfo = diffLevel[i] as GameLevelInfo;
                    if (lastLevelInfo.status == GameLevelStatus.Complete)
                        lastLevelInfo.completeTimes = 1;
                }
            }
        }
    }
    
    /***************************
     * Level constants...
     ***************************/
    private void MakeDefaultLevel() {
        // Four slots, one for each difficulty index from Easy to Survival.
        gameLevel = new Array(4);

        if (GameConstants.IsLiteVersion()) {
	        // Initialize Easy Level
	        gameLevel[(int)GameDifficulty.Easy] = new Array(GameConstants.KMaxLevel);
	        // The target score spreads 800 to 1400 over KLiteAvailLevel - 1 steps. Mathf.Lerp
	        // clamps its factor to 1, so every level beyond the lite range also gets 1400.
	        for (int i = 0; i < (gameLevel[(int)GameDifficulty.Easy] as Array).length; ++i)
	            (gameLevel[(int)GameDifficulty.Easy] as Array)[i] = CreateLevelInfo(GameDifficulty.Easy, i,
	                i == 0 ? GameLevelStatus.NotComplete : GameLevelStatus.Locked, Mathf.RoundToInt(Mathf.Lerp(800f,1400f, 1f * i / (GameConstants.KLiteAvailLevel - 1))));

	        // Initialize the other difficulties as locked
	        for (int i = (int)GameDifficulty.Normal; i <= (int)GameDifficulty.Survival; ++i)
	        {
	            // Each remaining difficulty gets one Locked entry tagged Survival with target -1.
	            gameLevel[i] = new Array(1);
	            (gameLevel[i] as Array)[0] = CreateLevelInfo(GameDifficulty.Survival, 0, GameLevelStatus.Locked, -1);
	        }
	    }
	    else {
	        // Initialize Easy Level
	        gameLevel[(int)GameDifficulty.Easy] = new Array(GameConstants.KMaxLevel);
	        // Target scores rise linearly from 800 to 1400. With eleven levels, for example, level
	        // 5 gets Lerp(800, 1400, 0.5) = 1100.
	        for (int i = 0; i < (gameLevel[(int)GameDifficulty.Easy] as Array).length; ++i)
	            (gameLevel[(int)GameDifficulty.Easy] as Array)[i] = CreateLevelInfo(GameDifficulty.Easy, i,
	                i == 0 ? GameLevelStatus.NotComplete : GameLevelStatus.Locked, Mathf.RoundToInt(Mathf.Lerp(800f,1400f, 1f * i / (GameConstants.KMaxLevel - 1))));

	        // Initialize Normal Level
	        gameLevel[(int)GameDifficulty.Normal] = new Array(GameConstants.KMaxLevel);
	        // Bounded by the Easy array's length, which equals KMaxLevel. Targets here run from
	        // 1600 to 2400.
	        for (int i = 0; i < (gameLevel[(int)GameDifficulty.Easy] as Array).length; ++i)
	            (gameLevel[(int)GameDifficulty.Normal] as Array)[i] = CreateLevelInfo(GameDifficulty.Normal, i,
	                i == 0 ? GameLevelStatus.NotComplete : GameLevelStatus.Locked, Mathf.RoundToInt(Mathf.Lerp(1600f,2400f, 1f * i / (GameConstants.KMaxLevel - 1))));

	        // Initialize Hard Level
	        gameLevel[(int)GameDifficulty.Hard] = new Array(GameConstants.KMaxLevel);
	        // Same bound as above; Hard targets run from 2600 to 3600.
	        for (int i = 0; i < (gameLevel[(int)GameDifficulty.Easy] as Array).length; ++i)
	            (gameLevel[(int)GameDifficulty.Hard] as Array)[i] = CreateLevelInfo(GameDifficulty.Hard, i,
	                i == 0 ? GameLevelStatus.NotComplete : GameLevelStatus.Locked, Mathf.RoundToInt(Mathf.Lerp(2600f,3600f, 1f * i / (GameConstants.KMaxLevel - 1))));

	        // Initialize Survival Level
	        gameLevel[(int)GameDifficulty.Survival] = new Array(1);
	        (gameLevel[(int)GameDifficulty.Survival] as Array)[0] = CreateLevelInfo(GameDifficulty.Survival, 0, GameLevelStatus.NotComplete, -1);
    	}
        
        // Progress restarts at Easy level 0 for both the current level and the resume point.
        curGameLevel = (gameLevel[(int)GameDifficulty.Easy] as Array)[0] as GameLevelInfo;
        continueGameLevel = curGameLevel;
    }
    
    private GameLevelInfo CreateLevelInfo(GameDifficulty difficulty, int level, GameLevelStatus status, int targetScore) {
        GameLevelInfo info = new GameLevelInfo();
        info.difficulty = difficulty;
        info.level = level;
        info.status = status;
        info.targetScore = targetScore;
        // Time target is round(score / 15) + 30, so 1400 gives 93 + 30 = 123. A zero or negative
        // score, as used for Survival, gives -1.
        info.targetTime = targetScore <= 0 ? -1 : (int)(Mathf.Round(targetScore / 15f) + 30);
        if (status == GameLevelStatus.Complete) {
            // Random.Range with ints excludes the upper bound, giving a best score of 10000 to
            // 14999 and 1 to 3 stars. No call in MakeDefaultLevel passes Complete.
            info.bestScore = Random.Range(10000, 15000);
            info.achieveStar = Random.Range(1, 4);
            info.dressUnlocked = 1;
        }

        return info;
    }
    
    // NOTE! This function is to make the local copy of achievement progress.
    // Only you NEEDT to make sure the local copy sync with the native environment
    // and the local copy sync with the server.
    // [NOTICE] Because we always reload all history achievements in our design.
    // And reset to default values. We do NOT need them to sync.
    private bool[] CheckAchievements() {
        // Slots are indexed by the GameConstants achievement indexes, and the three completion
        // achievements copy the cached flags.
        bool[] achievements = new bool[4];
        achievements[GameConstants.KAchieveS1EasyComplete] = easyModeAllComplete;
        achievements[GameConstants.KAchieveS1NormalComplete] = normalModeAllComplete;
        achievements[GameConstants.KAchieveS1HardComplete] = hardModeAllComplete;
        achievements[GameConstants.KAchieveS1Survival8000] = false;

        Array diffArray = GetGameLevel();
        GameLevelInfo info = null;
        info = ((diffArray[(int)GameDifficulty.Survival] as Array)[0] as GameLevelInfo);
        // Either the stored best score or the best match score reaching 8000 on the single
        // Survival entry earns the last achievement.
        if (info.bestScore >= 8000 || info.bestMatchScore >= 8000)
        	achievements[GameConstants.KAchieveS1Survival8000] = true;
        
        return achievements;
    }
    
    // Some helper functions for achievement.
    public virtual bool CheckLevelComplete(GameDifficulty diff) {
    	Array allLevels = GetGameLevel();
    	GameLevelInfo info = null;
    	bool isComplete = true;
        // Returns true only if every entry of diff is Complete and stops at the first one that is
        // not. A difficulty with one entry depends on that entry alone.
        for (int j = 0; j < (allLevels[(int)diff] as Array).length; ++j)
        {
            info = (allLevels[(int)diff] as Array)[j] as GameLevelInfo;
            if (info.status != GameLevelStatus.Complete) {
                isComplete = false;
                break;
            }
        }
        
        return isComplete;
    }

    public virtual bool SetLevelComplete(GameDifficulty diff) {
    	Array allLevels = GetGameLevel();
    	GameLevelInfo info = null;
    	bool isComplete = true;
        // Completes each level in order through the normal path. Every iteration unlocks the next
        // entry and saves twice, and the method always returns true.
        for (int j = 0; j < (allLevels[(int)diff] as Array).length; ++j)
        {
            info = (allLevels[(int)diff] as Array)[j] as GameLevelInfo;
            SetCurGameLevel(info);
            OnCurrentLevelComplete();
        }
        
        return isComplete;    	
    }
    
    public virtual void UnlockNumLevel(int diff, int num) {
         Array allLevels = GetGameLevel();
         GameLevelInfo info = null;
         // num is 1-based: num = 3 completes index 2 of difficulty diff, which unlocks index 3.
         info = (allLevels[diff] as Array)[num-1] as GameLevelInfo;
         SetCurGameLevel(info);
         OnCurrentLevelComplete();
    }
    
	public virtual void Main() { }
}
