using UnityScript.Lang;

// The chances that PlatformGenerator.GetProbabilityFromArray reads: for each difficulty (Easy, Normal,
// Hard, Survival) and each of its 18 levels, one value a choice, at choiceCount * level + difficulty * choiceCount * KMaxLevel.
// Each choice of a list has the same chance; a "show" value (one choice) shows half of the time.
public static class ProbabilityFile
{
	const int KDifficultyCount = 4;
	const int KLevelCount = GameConstants.KMaxLevel;

	public static Array CoinHeightProbabilityArray;	// 5 heights
	public static Array ShowBoxProbabilityArray;	// show a box or not
	public static Array BoxProbabilityArray;	// 7 box types
	public static Array ShowDiamondProbabilityArray;	// show a diamond or not
	public static Array CoinProbabilityArray;	// 6 coin formations

	static ProbabilityFile()
	{
		CoinHeightProbabilityArray = new Array();
		ShowBoxProbabilityArray = new Array();
		BoxProbabilityArray = new Array();
		ShowDiamondProbabilityArray = new Array();
		CoinProbabilityArray = new Array();
		// 4 x 18 gives 72 slots: the show arrays get 72 values, heights 360, boxes 504 and coin
		// formations 432.
		for (int i = 0; i < KDifficultyCount * KLevelCount; i++)
		{
			AddEven(CoinHeightProbabilityArray, 5);
			ShowBoxProbabilityArray.Add(0.5f);
			AddEven(BoxProbabilityArray, 7);
			ShowDiamondProbabilityArray.Add(0.5f);
			AddEven(CoinProbabilityArray, 6);
		}
	}

	static void AddEven(Array array, int choices)
	{
		// Each slot's values sum to 1 within float rounding, as 1/7 ≈ 0.143 does for boxes.
		for (int j = 0; j < choices; j++)
			array.Add(1.0f / choices);
	}
}
