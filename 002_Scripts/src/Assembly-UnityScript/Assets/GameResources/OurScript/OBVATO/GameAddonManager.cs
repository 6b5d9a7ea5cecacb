/// <summary>
/// Works out which dress items the player may wear, as a bool array indexed by GameConstants dress
/// indices, from the level records held by gameLevelManager and from PlayerPrefs values.
/// CheckDressAvailable rebuilds the array, sets newly earned dressUnlocked flags on fixed levels
/// and saves once if any changed; GetDressAvailable computes it lazily. OnLevelUpdate keeps the
/// previous array before recomputing, so GetLatestUnlockedDress can report which entries changed
/// between the last two checks.
/// </summary>
[System.Serializable]
public class GameAddonManager : UnityEngine.MonoBehaviour
{
	public GameLevelManager gameLevelManager;
	private bool[] dressAvailable;
	private bool[] prevDressAvailable;
	public virtual void OnLevelUpdate()
	{
		// The old array moves to prevDressAvailable and the field is nulled so CheckDressAvailable
		// allocates a new one; reusing it would overwrite the previous array too and make every
		// diff false.
		this.prevDressAvailable = this.dressAvailable;
		this.dressAvailable = null;
		this.CheckDressAvailable();
	}
	public virtual bool[] GetDressAvailable()
	{
		if( dressAvailable==null ) this.CheckDressAvailable();
		return dressAvailable;
	}
	public virtual bool[] GetLatestUnlockedDress()
	{
		// Both arrays exist only after OnLevelUpdate has run following an earlier check.
		if( prevDressAvailable == null || dressAvailable == null )
		{
			return null;
		}
		bool[] diff = new bool[GameConstants.KDressCount];
		for( int i=0; i<diff.Length; ++i )
		{
			// XOR marks entries that changed either way: previous (T, F, F) and current (T, T, F)
			// give (F, T, F).
			diff[i] = prevDressAvailable[i] ^ dressAvailable[i];
		}
		return diff;
	}
	private void CheckDressAvailable()
	{
		if( dressAvailable==null ) dressAvailable = new bool[GameConstants.KDressCount];
		// Every entry starts false, so only the checks below can grant a dress.
		for( int i=0; i<dressAvailable.Length; ++i ) dressAvailable[i] = false;
		GameLevelInfo curGameLevel = gameLevelManager.GetCurGameLevel(),
						gameLevel;
		UnityScript.Lang.Array gameLevels = gameLevelManager.GetGameLevel();
		bool needSave = false;
		GameLogic gameLogic = GetComponent( typeof( GameLogic ) ) as GameLogic;
		dressAvailable[GameConstants.KDressItemNone] = true;
			
		// Levels are looked up by difficulty, then by level index within that difficulty.
		gameLevel = (gameLevels[(int)GameDifficulty.Easy] as UnityScript.Lang.Array)[2] as GameLevelInfo;
		// A stored value of 1 grants the dress and marks the level unlocked even if it already
		// was, which also forces a save.
		if( UnityEngine.PlayerPrefs.GetInt( "RedCloudNum", 0 ) == 1 )
		{
			gameLevel.dressUnlocked = 1;
			dressAvailable[GameConstants.KDressItemIndian] = true;
			needSave = true;
		}
		if( gameLevel.status == GameLevelStatus.Complete )
		{
			// The first dress needs only one completion of this level, whatever dress was worn.
			if( gameLevel.dressUnlocked == 0 && gameLevel.completeTimes >= 1 )
			{
				gameLevel.dressUnlocked = 1;
				needSave = true;
			}
			if( gameLevel.dressUnlocked != 0 )
			{
				dressAvailable[GameConstants.KDressItemIndian] = true;
			}
		}
		gameLevel = (gameLevels[(int)GameDifficulty.Easy] as UnityScript.Lang.Array)[6] as GameLevelInfo;
		if( UnityEngine.PlayerPrefs.GetInt( "EinsteinNum", 0 ) == 1 )
		{
			gameLevel.dressUnlocked = 1;
			needSave = true;
			dressAvailable[GameConstants.KDressItemDoctor] = true;
		}
		if( gameLevel.status == GameLevelStatus.Complete )
		{
			// Each later dress follows a chain: it is earned only when this level is the current
			// one and the player wears the previous dress in the chain (Indian, then Doctor,
			// America, China).
			if( gameLevel.dressUnlocked == 0 && curGameLevel==gameLevel
				&& gameLogic != null && gameLogic.GetCurDress()==GameConstants.KDressItemIndian )
			{
				gameLevel.dressUnlocked = 1;
				needSave = true;
			}
			if( gameLevel.dressUnlocked != 0 )
			{
				dressAvailable[GameConstants.KDressItemDoctor] = true;
			}
		}
		gameLevel = (gameLevels[(int)GameDifficulty.Normal] as UnityScript.Lang.Array)[4] as GameLevelInfo;
		if( UnityEngine.PlayerPrefs.GetInt( "HHoganNum", 0 ) == 1 )
		{
			gameLevel.dressUnlocked = 1;
			needSave = true;
			dressAvailable[GameConstants.KDressItemAmerica] = true;
		}
		if( gameLevel.status == GameLevelStatus.Complete )
		{
			if( gameLevel.dressUnlocked == 0 && curGameLevel==gameLevel
				&& gameLogic != null && gameLogic.GetCurDress()==GameConstants.KDressItemDoctor )
			{
				gameLevel.dressUnlocked = 1;
				needSave = true;
			}
			if( gameLevel.dressUnlocked != 0 )
			{
				dressAvailable[GameConstants.KDressItemAmerica] = true;
			}
		}
		gameLevel = (gameLevels[(int)GameDifficulty.Normal] as UnityScript.Lang.Array)[12] as GameLevelInfo;
		if( UnityEngine.PlayerPrefs.GetInt( "QianNum", 0 ) == 1 )
		{
			gameLevel.dressUnlocked = 1;
			needSave = true;
			dressAvailable[GameConstants.KDressItemChina] = true;
		}
		if( gameLevel.status == GameLevelStatus.Complete )
		{
			if( gameLevel.dressUnlocked == 0 && curGameLevel==gameLevel
				&& gameLogic != null && gameLogic.GetCurDress()==GameConstants.KDressItemAmerica )
			{
				gameLevel.dressUnlocked = 1;
				needSave = true;
			}
			if( gameLevel.dressUnlocked != 0 )
			{
				dressAvailable[GameConstants.KDressItemChina] = true;
			}
		}
		gameLevel = (gameLevels[(int)GameDifficulty.Hard] as UnityScript.Lang.Array)[3] as GameLevelInfo;
		if( UnityEngine.PlayerPrefs.GetInt( "WasabiNum", 0 ) == 1 )
		{
			gameLevel.dressUnlocked = 1;
			needSave = true;
			dressAvailable[GameConstants.KDressItemJapan] = true;
		}
		if( gameLevel.status == GameLevelStatus.Complete )
		{
			if( gameLevel.dressUnlocked == 0 && curGameLevel==gameLevel
				&& gameLogic != null && gameLogic.GetCurDress()==GameConstants.KDressItemChina )
			{
				gameLevel.dressUnlocked = 1;
				needSave = true;
			}
			if( gameLevel.dressUnlocked != 0 )
			{
				dressAvailable[GameConstants.KDressItemJapan] = true;
			}
		}
		// One save covers every level changed above.
		if( needSave ) gameLevelManager.SaveGameLevel();
	}
	public virtual void Main()
	{
	}
}
