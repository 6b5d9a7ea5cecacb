/*
 * Builds the course ahead of the character from tile prefabs grouped into platform containers, and
 * places coins, diamonds and boxes on the tiles as they are laid. Start builds the first batch,
 * and Update keeps generating while the last platform end is short of the level's distance mark
 * and the character is within platformRoom of it. Each step appends a random platform or a danger
 * pattern, and once a tile crosses the mark one final safe platform is appended. Every platform is
 * recorded as a PlatformInfo in allPlatforms, and the lowest-point tracking, activation,
 * safe-point searches and invisible bridge colliders all read that list. SetDifficulty needs
 * dangerPlatformCandidates to exist, and Reset must run before the first generation; Start keeps
 * that order.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class PlatformGenerator : MonoBehaviour
{
		public GameLogic gameLogic;
		public GameLevelManager gameLevelManager;
		public LevelAttributes levelAttributes;
		public PlatformItemGenerator platformItemGenerator;

		/// <summary>
		/// Indexed by tile kind: in random platforms index 1 is flat, 3 rises by 2 and 2 falls by
		/// 2; danger patterns index it by their PlatformType value.
		/// </summary>
		public GameObject[] platformTypePrefabs;
		/// <summary>
		/// Instantiated once per platform as the parent of its tiles, pickups and sub-bridges.
		/// </summary>
		public GameObject platformContainerPrefabs;

		public GameObject CoinPrefab;	
		public GameObject DiamondPrefab;	
		public GameObject BoxPrefab;
		/// <summary>
		/// Each array is one danger sequence. SetDifficulty and OnSurvivalLevelUp choose which
		/// arrays are candidates, and MapDangerPatternToInt identifies them by reference.
		/// </summary>
		public DangerPlatformPattern[] dangerPlatformPatternEasy1;
		public DangerPlatformPattern[] dangerPlatformPatternEasy2;
		public DangerPlatformPattern[] dangerPlatformPatternNormal1;
		public DangerPlatformPattern[] dangerPlatformPatternHard1;
		public DangerPlatformPattern[] dangerPlatformPatternHard2;
		public Transform characterPosition;
		/// <summary>
		/// Replaces the box item's texture when curDifficulty is 2.
		/// </summary>
		public Texture2D boxTextureLevel3;

		/// <summary>
		/// Tile prefab indices drawn uniformly for random platforms. A repeated value weights that
		/// tile kind, and 0 never appears because 0 ends a platform.
		/// </summary>
		int[] newPlatformCandidates;
		float newPlatformEmptyChance; // 0.0 ~ 1.0, give up the "flatX"

		/// <summary>
		/// Holds DangerPlatformPattern[] arrays, one of which GenerateDangerPlatform picks
		/// uniformly.
		/// </summary>
		Array dangerPlatformCandidates;
		float dangerPlatformChance; // 0.0 ~ 1.0, give up the "flatX"
		/// <summary>
		/// A random value in this range is rounded to get a danger pattern's repeat count; (3, 3)
		/// always gives 3.
		/// </summary>
		Vector2 dangerPlatformRepeatVar; // Range [min, max]

		/// <summary>
		/// PlatformInfo entries in generation order; ConnectPlatforms uses this order to bridge
		/// each platform to the one before it.
		/// </summary>
		Array allPlatforms;

		/// <summary>
		/// End point of the newest platform. The next platform starts 6 to 10 units right of it,
		/// between 2 below and 3 above.
		/// </summary>
		Vector2 lastPlatformPos;
		/// <summary>
		/// Lowest recorded point among active platforms, used as the vertical reference for
		/// GetLowestPosY and GetHighestPosY.
		/// </summary>
		Vector2 platformLowestPos;
		Vector2 platformLowestPosInOneGeneration;
		/// <summary>
		/// X of the final safe platform's start on target-score levels. It stays positive infinity
		/// until then, so FindSafeBlinkPoint's clamp cannot trigger.
		/// </summary>
		float finalSafePlatformPos;
		/// <summary>
		/// Set whenever platforms change, so the next Update recomputes the lowest point and
		/// rebuilds bridges.
		/// </summary>
		bool platformUpdated = true;
		/// <summary>
		/// Set once a tile comes within platformRoom of the distance mark. It stops random and
		/// danger generation and makes the next Update place the final safe platform.
		/// </summary>
		bool finalPlatform;
		bool connectPlatforms;

		// Loop distance controller
		int curDifficulty = 0;
		int platformRoom = 40; //generate platform when character distance to mark is less than 40
		/// <summary>
		/// Counts placed tiles plus the gaps that end random platforms; the modulo tests in
		/// GenerateTool use it to space boxes, diamonds and coin runs.
		/// </summary>
		int platformCount = 0;
		/// <summary>
		/// Marks that GenerateTool already placed a box or diamond for the current count, so
		/// lower-priority items are skipped.
		/// </summary>
		bool haveSet = false;

		/// <summary>
		/// Formation chosen in GenerateTool, 1 to 6, and read again by GenerateCoinFormation on
		/// each tile of a multi-tile run.
		/// </summary>
		int coinType; // coin type
		int coinCount = 0; // for type 1, 2, 5, 6
		/// <summary>
		/// X offsets from the tile position for the left, right and centre coin columns.
		/// </summary>
		float coinLeftPosition = -4.5f;
		float coinRightPosition = -0.5f;
		float coinCenterPosition = -2.5f;
		/// <summary>
		/// Vertical offsets added to the coin height: one for the low row, and one for the upper
		/// layer used by formations 5 and 6.
		/// </summary>
		float firstFloorHeight = 0.4f;
		float secondFloorHeight = 7;
		/// <summary>
		/// Period, in platformCount steps, of the attempts to place a box, diamond or coin
		/// formation. An attempt falls on counts 22, 15 and 6 of each cycle.
		/// </summary>
		int BoxPlatformNum = 23;
		int DiamondPlatformNum = 16;
		int CoinPlatformNum = 7;
		/// <summary>
		/// BoxProbability and DiamondProbability are overwritten with GetProbabilityFromArray
		/// results in GenerateTool; only a positive value lets that item be placed.
		/// </summary>
		float BoxProbability = 1;
		float DiamondProbability = 1;
		float CoinProbability = 1;
		/// <summary>
		/// True while a multi-tile formation (types 1, 2, 5, 6) still has tiles to fill. While it
		/// is set, each GenerateTool call continues that formation instead of trying new items.
		/// </summary>
		bool needGenerateCoinFlag = false;
		/// <summary>
		/// Set for formations 3 and 4, which go into the gap after a random platform ends rather
		/// than onto a tile. It is cleared once they are placed.
		/// </summary>
		bool needGenerateCoinInNoneFlag = false;

		public void OnDrawGizmos()
		{
				// Marks the tracked lowest point in the Scene view.
				Gizmos.DrawIcon (platformLowestPos, "Skull And Crossbones Icon.tif");
		}

		public void Start()
		{	
				// These containers must exist before SetDifficulty clears dangerPlatformCandidates
				// and before Reset and generation read allPlatforms.
				allPlatforms = new Array();
				newPlatformCandidates = (new Array()).ToBuiltin (typeof(int)) as int[];
				dangerPlatformCandidates = new Array();
				// curDifficulty selects the block of the probability tables that
				// GetProbabilityFromArray reads.
				curDifficulty = gameLevelManager.GetCurGameLevelDifficulty ();
				SetDifficulty (gameLevelManager.GetCurGameLevel ());
			
				// generate first platform after start gaming
				Reset ();
				// Reset has put lastPlatformPos at the start point. The first batch then lays at
				// least platformRoom units of tile extent, or stops early if the mark is reached.
				GenerateRandomPlatform (platformRoom);
		}
	
		public void Update() 
		{
				// Nothing is generated in the main menu or before a character is assigned.
				if(gameLogic.status == Status.MainMenu || characterPosition == null)
						return;

				GameLevelInfo cur = gameLevelManager.GetCurGameLevel ();

				// Generate new platform according to character's position and current rule set
				float generationDistanceMark = cur.targetScore <= 0 ? cur.checkPoint + gameLogic.matchStartPoint.x : (
						cur.targetScore + gameLogic.matchStartPoint.x
				); // for survival level (target = 0), check point is the key
				// Once lastPlatformPos passes the mark, nothing more is added. Outside survival,
				// the final safe platform's length is chosen to carry it past.
				if (lastPlatformPos.x <= generationDistanceMark) {
						// Restarted each pass; the generator methods lower it to the lowest point
						// they place.
						platformLowestPosInOneGeneration = new Vector2(0f, float.PositiveInfinity);
						Vector2 finalSafePlatform = new Vector2();
						if (finalPlatform) {
								finalSafePlatform = lastPlatformPos + new Vector2 (Random.Range (6f, 10f), Random.Range (-2f, 3f));
								// Survival gets a fixed 12 tiles; other modes pass -1, so
								// GenerateSafePlatform sizes the platform to run past the mark.
								GenerateSafePlatform (finalSafePlatform, cur.difficulty != GameDifficulty.Survival ? -1 : 12); // handle 2 leveled final point
								if (cur.targetScore > 0) {
										finalSafePlatformPos = finalSafePlatform.x;
								}
								platformUpdated = true;
						} else if (characterPosition.position.x + platformRoom > lastPlatformPos.x) {
								// A danger platform needs at least one candidate pattern. On Easy
								// level 0, dangerPlatformChance is 0, so one is never chosen.
								if (dangerPlatformCandidates.length > 0 && Random.value < dangerPlatformChance) {
										GenerateDangerPlatform ();
										// The player is warned each time a danger platform is
										// appended.
										gameLogic.WarningPopup ();
								} else {
										GenerateRandomPlatform (platformRoom);
								}
								platformUpdated = true;
						}
				}

				// Update lowest position
				if (platformUpdated) {
						// Only active platforms count, so deactivated platforms no longer pull the
						// lowest point down.
						Vector2 newLowest = new Vector2(0f, float.PositiveInfinity);
						if (allPlatforms != null)
						{
								for (int i = 0; i < allPlatforms.length; i++) 
								{
										PlatformInfo info = ((PlatformInfo)allPlatforms[i]);
										if (info.platform.active && info.lowestPos.y < newLowest.y)
										newLowest = info.lowestPos;
								}
						}
						// If no platform is active, the previous lowest point is kept.
						if (newLowest.y < float.PositiveInfinity)
								SetLowestPos(newLowest);
						if (connectPlatforms)
								ConnectPlatforms(characterPosition.position.x);
						platformUpdated = false;
				}
		}


		// ==========  Public functional functions for LevelBuilder  ==========	
		public virtual void SetDifficulty(GameLevelInfo info)
		{
				// Reset
				newPlatformCandidates = null;
				// Both candidate lists are rebuilt from scratch for the level's difficulty.
				dangerPlatformCandidates.Clear();
		
				// level / (level count - 1), so the first level maps to 0 and the last to 1; the
				// lite build divides by its smaller level count.
				float difficulty01;
				if (GameConstants.IsLiteVersion())
					difficulty01 = (float)info.level / (GameConstants.KLiteAvailLevel - 1);
				else
					difficulty01 = (float)info.level / (GameConstants.KMaxLevel - 1);
			
				int offset;
				if (info.difficulty == GameDifficulty.Easy)
				{
						newPlatformCandidates = new int[]{1, 3, 2};
						// The chance of ending a platform after each tile grows from 0.2 to 0.5,
						// so platforms get shorter as levels advance.
						newPlatformEmptyChance = Mathf.Lerp(0.2f, 0.5f, difficulty01);

						if (GameConstants.IsLiteVersion())
								offset = 1;
						else
								offset = 2;
						// Early levels only get the first easy pattern; the cut-off is level 1 in
						// the lite build and level 2 otherwise.
						if (info.level <= offset)
							dangerPlatformCandidates.Add(dangerPlatformPatternEasy1);
						else {
							dangerPlatformCandidates.Add(dangerPlatformPatternEasy1);
							dangerPlatformCandidates.Add(dangerPlatformPatternEasy2);
						}
						// Example: level 0 gives 0, so no danger platforms; a later level with
						// difficulty01 0.5 gives 0.1 + 0.125 = 0.225.
						dangerPlatformChance = (info.level == 0 ? 0f : 0.1f) + 0.25f * difficulty01;
						// From 60% of the range, repeats vary between 2 and 5; below that, a
						// pattern always repeats 3 times.
						dangerPlatformRepeatVar = difficulty01 >= 0.6f ? new Vector2(2f, 5f) : new Vector2(3f, 3f);
				}
				else if (info.difficulty == GameDifficulty.Normal)
				{
						newPlatformCandidates = new int[]{1, 3, 2};
						newPlatformEmptyChance = Mathf.Lerp(0.2f, 0.5f, difficulty01);
						dangerPlatformCandidates.Add(dangerPlatformPatternNormal1);
						dangerPlatformChance = Mathf.Lerp(0.15f, 0.4f, difficulty01);
						dangerPlatformRepeatVar = new Vector2(3f, 6f);
				}
				else if (info.difficulty == GameDifficulty.Hard)
				{
						newPlatformCandidates = new int[]{1, 3, 2};
						newPlatformEmptyChance = Mathf.Lerp(0.2f, 0.5f, difficulty01);
						dangerPlatformCandidates.Add(dangerPlatformPatternHard1);
						// The second hard pattern only joins from level 9.
						if (info.level >= 9)
							dangerPlatformCandidates.Add(dangerPlatformPatternHard2);
						dangerPlatformChance = Mathf.Lerp(0.15f, 0.4f, difficulty01);
						dangerPlatformRepeatVar = new Vector2(3f, 6f);
				}
				else if (info.difficulty == GameDifficulty.Survival)
				{
						// Survival starts with fixed values, and OnSurvivalLevelUp raises them as
						// checkpoints are completed.
						newPlatformCandidates = new int[]{1, 3, 2};
						newPlatformEmptyChance = 0.2f;
						dangerPlatformCandidates.Add(dangerPlatformPatternNormal1);
						dangerPlatformChance = 0.15f; 
						dangerPlatformRepeatVar = new Vector2(3f, 6f);
				}
		}

		public virtual void Reset()
		{
				// Destroying a container also removes the tiles, pickups and sub-bridges parented
				// under it. Main bridges hang off this generator, so they are destroyed
				// separately.
				if (allPlatforms != null)
				{
						for (int i = 0; i < allPlatforms.length; i++) 
						{
								PlatformInfo info = ((PlatformInfo)allPlatforms[i]);
								if (info.bridge != null)
								{
										Destroy(info.bridge);
										info.bridge = null;
								}
								Destroy(info.platform);
								info.subbridges = null;
						}
						allPlatforms.Clear();
				}
				platformUpdated = true;
				// Generation restarts from the level start point, with the final-platform stop and
				// bridge mode cleared.
				lastPlatformPos = gameLogic.platformStartPoint;
				finalPlatform = false;
				connectPlatforms = false;
				SetLowestPos(gameLogic.platformStartPoint);
				// Infinity means there is no final safe platform yet.
				finalSafePlatformPos = float.PositiveInfinity;
				// Restarting the count restarts the box, diamond and coin spacing cycles.
				platformCount = 0;
		}

		public virtual void Renew()
		{
				// Keeps the platform list and the final-platform state, but turns every platform
				// off and removes all bridges; ActivatePlatforms can then bring regions back.
				if (allPlatforms != null)
				{
						for (int i = 0; i < allPlatforms.length; i++) 
						{
								PlatformInfo info = ((PlatformInfo)allPlatforms[i]);
								if (info.platform.active)
										info.platform.SetActiveRecursively(false);
								if (info.bridge != null)
								{
										Destroy(info.bridge);
										info.bridge = null;
								}
								if (info.subbridges != null)
								{
										for (int j = 0; j < info.subbridges.Length; j++)
												Destroy(info.subbridges[j]);
										info.subbridges = null;
								}
						}
				}
				// Forces a recomputation in Update. With nothing active, that leaves the start
				// point set below in place.
				platformUpdated = true;
				// Do not reset finalPlatform and gameFinalPoint, as the scrolling target is still existing
				connectPlatforms = false;
				SetLowestPos(gameLogic.platformStartPoint);
		}

		public virtual void ActivatePlatforms(Rect bounds, Vector3 characterPosition)
		{
				if (allPlatforms != null)
				{
						for (int i = 0; i < allPlatforms.length; i++) 
						{
								PlatformInfo info = ((PlatformInfo)allPlatforms[i]);
								// Bounding box built only from the platform's start and end
								// points.
								Rect platformBounds = new Rect(
										Mathf.Min(info.startPos.x, info.endPos.x),
										Mathf.Min(info.startPos.y, info.endPos.y),
										Mathf.Abs(info.endPos.x - info.startPos.x),
										Mathf.Abs(info.endPos.y - info.startPos.y));
								// Any overlap turns the whole platform on, with its tiles and
								// pickups.
								if (Utils.IsRectIntersect(platformBounds, bounds) == true)
								{
										info.platform.SetActiveRecursively(true);
										// The warning is only for danger platforms the character
										// has not yet passed.
										if (info.dangerType > 0 && info.endPos.x >= characterPosition.x)
												gameLogic.WarningPopup();
										platformUpdated = true;
								}
						}
				}
		}

		public virtual void DeactivatePlatforms(Rect bounds)
		{
				if (allPlatforms != null)
				{
						for (int i = 0; i < allPlatforms.length; i++) 
						{
								PlatformInfo info = ((PlatformInfo)allPlatforms[i]);
								Rect platformBounds = new Rect(
										Mathf.Min(info.startPos.x, info.endPos.x),
										Mathf.Min(info.startPos.y, info.endPos.y),
										Mathf.Abs(info.endPos.x - info.startPos.x),
										Mathf.Abs(info.endPos.y - info.startPos.y));
								// Platforms entirely outside the bounds are switched off and lose
								// their bridges. Because bridge is reset to null, ConnectPlatforms
								// can rebuild it once the platform is active again.
								if (Utils.IsRectIntersect(platformBounds, bounds) == false)
								{
										info.platform.SetActiveRecursively(false);
										if (info.bridge != null)
										{
												Destroy(info.bridge);
												info.bridge = null;
										}
										if (info.subbridges != null)
										{
												for (int j = 0; j < info.subbridges.Length; j++)
														Destroy(info.subbridges[j]);
												info.subbridges = null;
										}
										platformUpdated = true;
								}
						}
				}
		}

		/// <summary>
		/// Vertical window around the lowest point: 5 below it and 14 above it.
		/// </summary>
		public virtual float GetLowestPosY() { return platformLowestPos.y - 5; }
		public virtual float GetHighestPosY() { return platformLowestPos.y + 14; }
		public virtual float GetFinalSafePos() { return finalSafePlatformPos; }

		public virtual void OnSurvivalLevelUp()
		{
				// Modify danger value
				GameLevelInfo cur = gameLevelManager.GetCurGameLevel ();
				// Completed checkpoints play the role of the level, capped at the last level, so 0
				// completed gives difficulty01 0 and the cap gives 1.
				float modifiedLevel = Mathf.Min(GameConstants.KMaxLevel - 1, cur.checkPointComplete);
				float difficulty01 = modifiedLevel / (GameConstants.KMaxLevel - 1);
				dangerPlatformChance = Mathf.Lerp(0.15f, 0.4f, difficulty01);
				dangerPlatformCandidates.Clear();
				// From here on, survival draws only the first hard pattern.
				dangerPlatformCandidates.Add(dangerPlatformPatternHard1);
				newPlatformEmptyChance = Mathf.Lerp(0.2f, 0.5f, difficulty01);
				// From 6 completed checkpoints the down-slope index appears twice, raising its
				// pick chance from 1/3 to 1/2.
				if (modifiedLevel >= 6)
						newPlatformCandidates = new int[]{1, 3, 2, 2};
				// Clearing it lets Update append random and danger platforms again instead of
				// another safe platform.
				finalPlatform = false;
		}
	
		// finding the center of the nearest safe edge
		public virtual Vector2 FindSafeRenewPoint(Vector2 from)
		{
				// Only platforms starting at least 1 unit behind the given x qualify.
				from -= new Vector2(1f, 0f);
				PlatformInfo info = null;
				// backard scan for safety
				for (int i = allPlatforms.length - 1; i >= 0; i--) 
				{
						PlatformInfo current = ((PlatformInfo)allPlatforms[i]);
						// Scanned newest first, so the nearest qualifying platform behind the
						// point wins; danger platforms and platforms with fewer than 2 tiles are
						// skipped.
						if (current.startPos.x <= from.x && current.dangerType == 0 && current.tiles.length >= 2)
						{
								info = current;
								break;
						}
				}
				if (info != null)
				{
						// The point lies midway between the container origin and the first tile, 1
						// unit lower; e.g. start (100, 4) and a first flat tile at (106, 4) give
						// (103, 3).
						PlatformTileInfo tile = info.tiles[0] as PlatformTileInfo;
						return ((Vector2)(info.startPos + (Vector3)tile.pos)) * 0.5f - new Vector2(0f, 1f);	// Use -1f as renewing is still not aboving the platform and towards down
				}
				// (-1, -1) means no platform qualified.
				return new Vector2(-1f, -1f);
		}
	
		public virtual Vector2 FindSafeBlinkPoint(Vector2 from)
		{
				// At or past the final safe platform, the result is that platform's start x with y
				// 0.
				if (from.x >= GetFinalSafePos())
						return new Vector2(GetFinalSafePos(), 0f);

				from -= new Vector2(1f, 0f);
				PlatformInfo info = null;
				// backard scan for safety
				for (int i = allPlatforms.length - 1; i >= 0; i--) 
				{
						PlatformInfo current = ((PlatformInfo)allPlatforms[i]);
						// Unlike FindSafeRenewPoint, danger platforms qualify here.
						if (current.startPos.x <= from.x && current.tiles.length >= 2)
						{
								info = current;
								break;
						}
				}
				if (info != null)
				{
						PlatformTileInfo tile = info.tiles[0] as PlatformTileInfo;
						return ((Vector2)(info.startPos + (Vector3)tile.pos)) * 0.5f - new Vector2(0f, 1f);	// Use -1f as renewing is still not aboving the platform and towards down
				}
				return new Vector2(-1f, -1f);
		}

		public virtual void EnableConnectingPlatforms(bool enable)
		{
				connectPlatforms = enable;
				// Turning on builds bridges at once from the character's x. Turning off destroys
				// the bridges of active platforms only, because every path here that deactivates a
				// platform already destroys its bridges.
				if (connectPlatforms)
						ConnectPlatforms(characterPosition.position.x);
				else
				{
						if (allPlatforms != null)
						{
								for (int i = 0; i < allPlatforms.length; i++) 
								{
										PlatformInfo info = ((PlatformInfo)allPlatforms[i]);
										if (info.platform.active)
										{
												if (info.bridge != null)
												{
														Destroy(info.bridge);
														info.bridge = null;
												}
												if (info.subbridges != null)
												{
														for (int j = 0; j < info.subbridges.Length; j++)
																Destroy(info.subbridges[j]);
														info.subbridges = null;
												}
										}
								}
						}
				}
		}

		// ==========  Platform generating functions  ==========	
		void SetLowestPos(Vector2 pos) { platformLowestPos = pos; }

		/// <summary>
		/// Spawns a coin at the tile position, moves it by the formation offset and parents it to
		/// the platform, so it is switched on, off and destroyed with the platform.
		/// </summary>
		void GenerateCoin(GameObject platformGameObject, Vector3 coinPosition, Vector3 translatePosition){
				GameObject coin = Instantiate(CoinPrefab, coinPosition, Quaternion.identity) as GameObject;
				((PickupCtrl)coin.transform.FindChild("Item").GetComponent(typeof(PickupCtrl))).gameLogic = gameLogic;
				coin.transform.Translate(translatePosition);
				coin.transform.parent = platformGameObject.transform;
		}

		/// <summary>
		/// Same as GenerateCoin, with the diamond prefab.
		/// </summary>
		void GenerateDiamond(GameObject platformGameObject, Vector3 coinPosition, Vector3 translatePosition){
				GameObject diamond = Instantiate(DiamondPrefab, coinPosition, Quaternion.identity) as GameObject;
				((PickupCtrl)diamond.transform.FindChild("Item").GetComponent(typeof(PickupCtrl))).gameLogic = gameLogic;
				diamond.transform.Translate(translatePosition);
				diamond.transform.parent = platformGameObject.transform;
		}

		/// <summary>
		/// Places one tile's share of the current coinType formation, with offsets relative to the
		/// tile position and coinHeight taken from the height table.
		/// </summary>
		void GenerateCoinFormation(GameObject platformGameObject, Vector3 coinPosition, int coinHeight)
		{
				switch(coinType) {
						case 1 :
								// Multi-tile run where coinCount counts filled tiles. Type 1 puts
								// a row of 3 on two tiles, and the third call places nothing and
								// ends the run by clearing needGenerateCoinFlag.
								if(coinCount<2) {
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition, coinHeight + firstFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition, coinHeight + firstFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinRightPosition, coinHeight + firstFloorHeight, 0));
										coinCount++;
								}else{
										coinCount = 0;
										needGenerateCoinFlag = false; // finish generating coin
								}
								break;

						case 2 : 
								// Type 2 is the same row spread over four tiles.
								if(coinCount<4) {
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition, coinHeight + firstFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition, coinHeight + firstFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinRightPosition, coinHeight + firstFloorHeight, 0));
										coinCount++;
								}else{
										coinCount = 0;
										needGenerateCoinFlag = false;
								}
								break;

						case 3 : 
								// Types 3 and 4 are single-shot grids, 2 columns by 2 or 3 rows
								// spaced 2 apart, shifted right by 1; they are placed over the gap
								// after a platform.
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition + 1, coinHeight, 0));
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition + 1, coinHeight, 0));
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition + 1, coinHeight + 2, 0));
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition + 1, coinHeight + 2, 0));
								break;

						case 4 :
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition + 1, coinHeight, 0));
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition + 1, coinHeight, 0));
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition + 1, coinHeight + 2, 0));
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition + 1, coinHeight + 2, 0));
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition + 1, coinHeight + 4, 0));
								GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition + 1, coinHeight + 4, 0));
								break;

						case 5 :
								// On its first tile only, type 5 adds two 3-by-2 blocks on the
								// upper layer, the second 6 units further right, and then
								// continues like type 1.
								if(coinCount == 0) {
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition, coinHeight + secondFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition, coinHeight + secondFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinRightPosition, coinHeight + secondFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition, coinHeight + secondFloorHeight + 2, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition, coinHeight + secondFloorHeight + 2, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinRightPosition, coinHeight + secondFloorHeight + 2, 0));

										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition + 6, coinHeight + secondFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition + 6, coinHeight + secondFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinRightPosition + 6, coinHeight + secondFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition + 6, coinHeight + secondFloorHeight + 2, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition + 6, coinHeight + secondFloorHeight + 2, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinRightPosition + 6, coinHeight + secondFloorHeight + 2, 0));
								}
								if(coinCount<2) {
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition, coinHeight + firstFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition, coinHeight + firstFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinRightPosition, coinHeight + firstFloorHeight, 0));
										coinCount++;
								} else {
										coinCount = 0;
										needGenerateCoinFlag = false;
								}
								break;

						case 6 :
								// Type 6 puts a plus-shaped group of 5 on the upper layer for
								// three tiles.
								if(coinCount<3) {
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition, coinHeight + secondFloorHeight + 2, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition, coinHeight + secondFloorHeight - 2, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinCenterPosition, coinHeight + secondFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinLeftPosition, coinHeight + secondFloorHeight, 0));
										GenerateCoin(platformGameObject, coinPosition, new Vector3(coinRightPosition , coinHeight + secondFloorHeight, 0));
										coinCount++;
								}else {
										coinCount = 0;
										needGenerateCoinFlag = false;
								}
								break;
						// Other values place nothing.
						default : 
								break;
				}
		}

		int GetProbabilityFromArray(Array array, int level, int choiceCount)
		{
				// Tables are laid out by difficulty, then level, then choice; e.g. choiceCount 5,
				// level 2 and curDifficulty 1 start at 5*2 + 1*5*KMaxLevel.
				int offset = choiceCount * level + (curDifficulty) * choiceCount*GameConstants.KMaxLevel;
				// A block that does not fit the table yields 0 after logging.
				if (choiceCount + offset > array.length) {
						print ("Out of probability array!:" + choiceCount + "," + offset + "," + array.length);
						return 0;
				}
				int result = 0;
				// Integer overload, so the draw is a whole number from 1 to 9; the upper bound is
				// exclusive.
				float randomNum = Random.Range(1,10);
				// Each choice's probability times 10 is subtracted in turn, and the first choice
				// that brings the number to 0 or below is picked. E.g. probabilities 0.2, 0.3 and
				// a draw of 4 give 4-2=2, then 2-3=-1, so choice 2.
				for (result = 0; result < choiceCount; result++){
						randomNum = RandomTool(randomNum, System.Convert.ToSingle(array[result + offset]));
						if (randomNum <= 0)
								break;
				}
				// Returns a 1-based choice, or 0 when the probabilities never use up the draw. For
				// a single choice of 0.5, draws 1 to 5 give 1 and draws 6 to 9 give 0.
				return result == choiceCount ? 0 : result+1;
		}

		int GetCoinOtherProbability (int toolHeight, int level)
		{
				// Shifts the table result up by one, so a 0 from the table becomes height 1.
				return toolHeight+1;
		}

		void GenerateTool(GameObject platformGameObject, Vector3 coinPosition, int level)
		{
				// Items are tried in priority order: an unfinished coin run, then a box, a diamond
				// and last a new coin formation.
				int height = 2;
				if (needGenerateCoinFlag) {
						// A running formation draws a fresh height on each tile.
						height = GetProbabilityFromArray (ProbabilityFile.CoinHeightProbabilityArray, level, 5); 
						height = GetCoinOtherProbability (height, level);
						GenerateCoinFormation (platformGameObject, coinPosition, height);
				} else {
						haveSet=false;
						// Fires on counts 22, 45, 68 and so on.
						if(platformCount%BoxPlatformNum == BoxPlatformNum-1 ) {
								BoxProbability = GetProbabilityFromArray (ProbabilityFile.ShowBoxProbabilityArray, level, 1); 
								if(BoxProbability >0 ){
										// The box type is a 1-based choice among 7 from the box
										// table. The box sits 2 units left of the tile and 4 above
										// the drawn height.
										GameObject box = Instantiate (BoxPrefab, coinPosition, Quaternion.identity) as GameObject;
										if(curDifficulty ==2)
												box.transform.FindChild ("Item").renderer.material.mainTexture = boxTextureLevel3;
										((PickupCtrl)box.transform.FindChild("Item").GetComponent(typeof(PickupCtrl))).gameLogic = gameLogic;
										((PickupCtrl)box.transform.FindChild("Item").GetComponent(typeof(PickupCtrl))).BoxType = GetProbabilityFromArray (ProbabilityFile.BoxProbabilityArray, level, 7);
										height = GetProbabilityFromArray (ProbabilityFile.CoinHeightProbabilityArray, level, 5); 
										height = GetCoinOtherProbability (height, level);
										box.transform.Translate(-2, height+4, 0);
										box.transform.parent = platformGameObject.transform;
										haveSet =true;
								}
						}
						// A box on the same count takes precedence over the diamond.
						if(!haveSet && platformCount%DiamondPlatformNum == DiamondPlatformNum-1 ) {
								DiamondProbability = GetProbabilityFromArray (ProbabilityFile.ShowDiamondProbabilityArray, level, 1); 
								if(DiamondProbability >0 ){
										height = GetProbabilityFromArray (ProbabilityFile.CoinHeightProbabilityArray, level, 5);  
										height = GetCoinOtherProbability (height, level);
										GenerateDiamond (platformGameObject, coinPosition, new Vector3(-2, height+4, 0));
										haveSet =true;
								}
						}
						if (!haveSet && platformCount % CoinPlatformNum == CoinPlatformNum - 1) {
								coinType = GetProbabilityFromArray (ProbabilityFile.CoinProbabilityArray, level, 6); 
								// A formation is always chosen here; type 1 is the fallback when
								// the draw picks none.
								if(coinType <= 0)
										coinType = 1;				
								if (coinType > 0) {
										// Types 3 and 4 are deferred to the gap after the current
										// random platform, so nothing goes on this tile.
										if (coinType >=3 && coinType <=4) {
												needGenerateCoinInNoneFlag = true;
												return;
										}
										// Other types start a multi-tile run, and this tile is its
										// first.
										needGenerateCoinFlag = true;
										height = GetProbabilityFromArray (ProbabilityFile.CoinHeightProbabilityArray, level, 5); 
										height = GetCoinOtherProbability (height, level);
										GenerateCoinFormation (platformGameObject, coinPosition, height);
								}
						}
				}
		}

		float RandomTool(float randomNum, float probability){
				// Scales the probability to the 1-to-9 draw used by GetProbabilityFromArray.
				randomNum -= probability*10;
				return randomNum;
		}

		void GenerateRandomPlatform(float minLength)
		{
				GameLevelInfo cur = gameLevelManager.GetCurGameLevel ();
				PlatformInfo info = new PlatformInfo();
				// Gap of 6 to 10 units, and a vertical step of -2 to +3 from the previous end.
				Vector2 newPos = lastPlatformPos + new Vector2(Random.Range(6f, 10f), Random.Range(-2f, 3f));
				GameObject platformGameObject = Instantiate(platformContainerPrefabs) as GameObject;
				platformGameObject.name = "Platform " + (allPlatforms.length + 1);
				platformGameObject.transform.parent = transform;
				platformGameObject.transform.localPosition = new Vector3(newPos.x , newPos.y , 0);
				float generatorCheckPoint = cur.targetScore <= 0 ? cur.checkPoint + gameLogic.matchStartPoint.x : (
						cur.targetScore + gameLogic.matchStartPoint.x
				);
				// Starts at the container origin, which holds no tile; the first tile is 6 units
				// further right.
				Vector2 lowestPos = newPos;
				GameObject block = null;
				Vector2 flatToRight = new Vector2(6.0f,0);
				Vector2 upToRight = new Vector2(6.0f,2.0f);
				Vector2 downToRight = new Vector2(6.0f,-2.0f);
				Vector2 currentOffset = new Vector2(0f,0f);
				int candidateIndex = -1, found = -1, previousFound = -1;
				// The first tile is always a real tile, because the candidates contain no 0.
				found = newPlatformCandidates[Random.Range(0, newPlatformCandidates.Length)];
				while( found != 0 && candidateIndex != 0)
				{
						// Counts each tile for the item spacing in GenerateTool.
						platformCount ++;
						block = Instantiate(platformTypePrefabs[found]) as GameObject;
						block.transform.parent = platformGameObject.transform;
						// Each tile advances 6 in x, and 0, +2 or -2 in y by kind, and its
						// position is that end point.
						if(found == 1)
						{
								currentOffset = currentOffset + flatToRight;
								block.transform.localPosition = new Vector3(currentOffset.x, currentOffset.y,0);
						}
						else if(found == 3)
						{
								currentOffset = currentOffset + upToRight;
								block.transform.localPosition = new Vector3(currentOffset.x, currentOffset.y,0);
						}
						else if(found == 2)
						{
								currentOffset = currentOffset + downToRight;
								block.transform.localPosition = new Vector3(currentOffset.x, currentOffset.y,0);
						}
						//generate coins or tools for every block global coordinates

						Vector2 globalPos = newPos + currentOffset;
						// The prefab index is cast to PlatformType, so the tile records its kind
						// for DangerTileOffset.
						info.AddTileInfo((PlatformType) found, globalPos);
						GenerateTool (platformGameObject, new Vector3 (globalPos.x, globalPos.y, 0), cur.level);
						// track the lowest position of the platform
						if (globalPos.y < lowestPos.y)
								lowestPos = globalPos; 
						// Once a tile is within platformRoom of the mark, this platform and the
						// batch end, and the next Update adds the final safe platform.
						if (!finalPlatform && globalPos.x + platformRoom >= generatorCheckPoint) {
								finalPlatform = true;
						}
				previousFound = found;
				// After each tile the platform continues with probability 1 -
				// newPlatformEmptyChance and otherwise ends; e.g. 0.2 gives an average of 5 tiles.
				if (candidateIndex < 0)
						found = finalPlatform ? 0 : (Random.value >= newPlatformEmptyChance ? newPlatformCandidates[Random.Range(0, newPlatformCandidates.Length)] : 0);
				else
						candidateIndex--;

				if(found == 0)
				{
						// The gap that ends the platform also counts in platformCount.
						platformCount++;
						if (needGenerateCoinInNoneFlag == true)
						{
								int height = GetProbabilityFromArray (ProbabilityFile.CoinHeightProbabilityArray, cur.level, 5);  
								height = GetCoinOtherProbability (height, cur.level);
								// A deferred formation 3 or 4 goes one tile step past the last
								// tile, over the gap.
								GenerateCoinFormation (platformGameObject, new Vector3 (globalPos.x + 6, globalPos.y, 0), height);
								needGenerateCoinInNoneFlag = false;
						}
				}
				}
				// The end of the last tile becomes the anchor for the next platform.
				lastPlatformPos = newPos + currentOffset;

				info.platform = platformGameObject;
				info.startPos = newPos;
				info.endPos = lastPlatformPos;
				info.lowestPos = lowestPos;
				allPlatforms.Add(info);
				if (lowestPos.y < platformLowestPosInOneGeneration.y)
						platformLowestPosInOneGeneration = lowestPos;

				// Only tile extent counts toward the length, not gaps. E.g. minLength 40 and an
				// 18-unit platform leave 22, so another platform follows; if that one spans 24
				// units, the batch ends at -2.
				float remainingLength = minLength - currentOffset.x;
				if (!finalPlatform && remainingLength > 0)
						GenerateRandomPlatform(remainingLength);
		}

		void GenerateDangerPlatform()
		{
				GameLevelInfo cur = gameLevelManager.GetCurGameLevel ();
				PlatformInfo info = new PlatformInfo();
				Vector2 newPos = lastPlatformPos + new Vector2(Random.Range(6f, 10f), Random.Range(-2f, 3f));
				GameObject platformGameObject = Instantiate(platformContainerPrefabs) as GameObject;
				platformGameObject.name = "Platform " + (allPlatforms.length + 1) + " (Danger)";
				platformGameObject.transform.parent = transform;
				platformGameObject.transform.localPosition = new Vector3(newPos.x, newPos.y, 0);
				float generatorCheckPoint = cur.targetScore <= 0 ? cur.checkPoint + gameLogic.matchStartPoint.x : (
						cur.targetScore + gameLogic.matchStartPoint.x
				);
				Vector2 lowestPos = newPos;
				GameObject block = null;
				Vector2 currentOffset = new Vector2(0f, 0f);
				Vector2 betweenSetOffset = new Vector2(6f, 0f);
				// The pattern is chosen uniformly among the candidate arrays.
				DangerPlatformPattern[] pattern = dangerPlatformCandidates[Random.Range(0, dangerPlatformCandidates.length)] as DangerPlatformPattern[];
				// E.g. a range of (2, 5) gives 2 to 5 after rounding.
				int patternRepeatCount = Mathf.RoundToInt(Random.Range(dangerPlatformRepeatVar.x, dangerPlatformRepeatVar.y));
				for (int i = 0; i < patternRepeatCount && !finalPlatform; i++)
				{
						for (int j = 0; j < pattern.Length && !finalPlatform; j++)
						{
								DangerPlatformPattern subpattern = pattern[j];
								block = Instantiate(platformTypePrefabs[(int) subpattern.type]) as GameObject;
								block.transform.parent = platformGameObject.transform;
								// The first tile sits 6 units right of the container origin, as in
								// random platforms; later tiles use each pattern entry's own
								// offset.
								if (i == 0 && j == 0) 
										currentOffset += betweenSetOffset;
								else currentOffset += subpattern.offset;
								block.transform.localPosition = currentOffset;
								Vector2 globalPos = newPos + currentOffset;
								platformCount++;
								GenerateTool (platformGameObject, new Vector3 (globalPos.x, globalPos.y, 0), cur.level);
								info.AddTileInfo(subpattern.type, globalPos);
								// track the lowest position of the platform
								if (globalPos.y < lowestPos.y)
									lowestPos = globalPos; 
								// Crossing the mark cuts the pattern short, so the platform may
								// hold fewer tiles than repeats times length.
								if (!finalPlatform && globalPos.x + platformRoom >= generatorCheckPoint)
								{
										finalPlatform = true;
										break;
								}
						}
				}
				lastPlatformPos = newPos + currentOffset;
				
				info.platform = platformGameObject;
				info.startPos = newPos;
				info.endPos = lastPlatformPos;
				info.lowestPos = lowestPos;
				// Packs the danger kind into digits that ConnectPlatforms decodes: thousands for
				// the difficulty band (1000 Easy, 2000 Normal or Survival without the first hard
				// pattern, 3000 otherwise), hundreds for the pattern index, tens for repeats,
				// units for pattern length. E.g. Hard, second hard pattern, 4 repeats, 3 entries
				// gives 3143. The value is always at least 1000.
				info.dangerType = (cur.difficulty == GameDifficulty.Easy ? 1000 : 
				                  (cur.difficulty == GameDifficulty.Normal || (cur.difficulty == GameDifficulty.Survival && pattern != dangerPlatformPatternHard1) ? 2000 : 
				                   3000)) + MapDangerPatternToInt(cur.difficulty, pattern) * 100 + Mathf.Clamp(patternRepeatCount, 0, 9) * 10 + Mathf.Clamp(pattern.Length, 0, 9);
				allPlatforms.Add(info);
				if (lowestPos.y < platformLowestPosInOneGeneration.y)
					platformLowestPosInOneGeneration = lowestPos;
		}

		void GenerateSafePlatform(Vector2 newPos, int tileCount = -1)
		{
				GameLevelInfo cur = gameLevelManager.GetCurGameLevel ();
				PlatformInfo info = new PlatformInfo();
				Vector2 safePilePos = newPos;
				GameObject platformGameObject = Instantiate(platformContainerPrefabs) as GameObject;
				platformGameObject.name = "Platform " + (allPlatforms.length + 1) + " (Safe)";
				platformGameObject.transform.parent = transform;
				platformGameObject.transform.localPosition = new Vector3(safePilePos.x, safePilePos.y, 0);
				Vector2 betweenSetOffset = new Vector2(6f, 0f);
				float generatorCheckPoint = cur.targetScore <= 0 ? cur.checkPoint + gameLogic.matchStartPoint.x : (
						cur.targetScore + gameLogic.matchStartPoint.x
				);
				Vector2 lowestPos = safePilePos;
				// With no tile count, it lays enough 6-unit flat tiles to pass the mark, plus 4.
				// E.g. a mark at 500 from x 470 gives 30/6 + 4 = 9 tiles ending at 524, so
				// Update's test fails and generation stops.
				int length = (int) (tileCount > 0 ? tileCount : ((generatorCheckPoint - safePilePos.x) / betweenSetOffset.x + 4f));
				GameObject block = null;
				Vector2 currentOffset = new Vector2(0f, 0f);
				// Safe platforms get no pickups and do not advance platformCount.
				for (int i = 0; i < length; i++)
				{
						block = Instantiate(platformTypePrefabs[1]) as GameObject;
						block.transform.parent = platformGameObject.transform;
						currentOffset += betweenSetOffset;
						block.transform.localPosition = currentOffset;
						info.AddTileInfo(PlatformType.Flat, safePilePos + currentOffset);
				}
				// Outside survival, the match end item is placed at the mark, at the platform's
				// height, since every tile is flat.
				if (cur.difficulty != GameDifficulty.Survival)
					gameLogic.AddGameItem(GameItem.MatchEnd, new Vector2(generatorCheckPoint, safePilePos.y + currentOffset.y));
				lastPlatformPos = safePilePos + currentOffset;
				
				info.platform = platformGameObject;
				info.startPos = safePilePos;
				info.endPos = lastPlatformPos;
				info.lowestPos = lowestPos;
				allPlatforms.Add(info);
				if (lowestPos.y < platformLowestPosInOneGeneration.y)
					platformLowestPosInOneGeneration = lowestPos;
		}

		void ConnectPlatforms(float fromPos)
		{
				for (int i = 0; i < allPlatforms.length; i++) 
				{
						PlatformInfo info = ((PlatformInfo)allPlatforms[i]);
						// Bridges are built for active platforms that lack one and start at or
						// past fromPos. Danger platforms qualify wherever they start, but their
						// sub-bridges behind fromPos are skipped.
						if (info.platform.active && info.bridge == null 
								&& (info.startPos.x >= fromPos || info.dangerType > 0))
						{
								Vector2 startPos;
								Vector2 endPos;
								// Connect to previous platform
								if (i == 0) startPos = gameLogic.platformStartPoint;
								else startPos = ((PlatformInfo) allPlatforms[i - 1]).endPos;
								// The main bridge runs from the previous platform's end, or from
								// the level start for the first platform, to this platform's
								// origin, adjusted by DangerTileOffset for a danger platform's
								// first tile.
								endPos = info.startPos + (Vector3)DangerTileOffset(info, 0);
								// Parented to this generator rather than the platform, which is
								// why every removal destroys it explicitly.
								info.bridge = CreateBridge(startPos, endPos, info.platform.name, transform);
								// Connect to previous danger tile
								if (info.dangerType > 0)
								{
										// Decodes dangerType; e.g. 3143 gives type 31, repeat 4,
										// length 3.
										info.subbridges = new GameObject[info.tiles.length - 1];
										int patternType = info.dangerType / 100; // xxx
										int patternRepeat = (info.dangerType % 100) / 10; // xx
										int patternLength = info.dangerType % 10; // x
										int bridgeCounter = 0;
										for (int j = 0; j < patternRepeat; j++)
										{
												int offset = 1;
												for (int k = 0; k < patternLength; k += offset)
												{
														// For the first hard pattern (type 30), the first
														// tile of each repetition is bridged to the third,
														// skipping one, and later tiles link one by one.
														// With length 3 that gives tile 0 to 2, then 2 to 3
														// into the next repetition.
														offset = (patternType == 30 && k == 0) ? 2 : 1;
														int index0 = j * patternLength + k + 0;
														// Running past the recorded tiles, as on the last
														// repetition or in a pattern cut short by the mark,
														// ends all sub-bridging for this platform.
														if (index0 >= info.tiles.length || (j * patternLength + k + offset) >= info.tiles.length)
														{
																bridgeCounter = -1;
																break;
														}
														PlatformTileInfo tile0 = info.tiles[index0] as PlatformTileInfo;
														PlatformTileInfo tile1 = info.tiles[index0 + offset] as PlatformTileInfo;
														// Tiles behind fromPos get no sub-bridge.
														if (tile1.pos.x < fromPos) continue;
														startPos = tile0.pos;
														endPos = tile1.pos + DangerTileOffset(info, j * patternLength + k + offset);
														info.subbridges[bridgeCounter] = CreateBridge(startPos, endPos, "Tile " + (j * patternLength + k + offset), info.platform.transform);
														bridgeCounter++;
												}
												if (bridgeCounter < 0) break;
										}
								}
						}
				}
		}

		GameObject CreateBridge(Vector2 from, Vector2 to, string prefix, Transform parent)
		{
				float distance = Vector2.Distance(from, to);
				Vector2 direction = to - from;
				// Vector2.Angle is unsigned, so the sign comes from the y direction; e.g. from (0,
				// 0) to (6, 2) gives a length of about 6.32 and an angle of about 18.4 degrees.
				float angle = Vector2.Angle(Vector2.right, direction) * (direction.y < 0 ? -1 : 1);
				GameObject part = new GameObject(prefix + "(bridge)");
				part.transform.parent = parent;
				// Only a solid box collider is added; the bridge has no mesh.
				BoxCollider bc = part.AddComponent("BoxCollider") as BoxCollider;
				bc.isTrigger = false;
				bc.size = new Vector3(distance, 0.2f, 6f);
				// The centre is shifted back by half the length and down by half the thickness.
				// From the pivot, the box then reaches back to the start point with its top on the
				// line.
				bc.center = new Vector3(-distance * 0.5f, -0.1f, 0f);
				// The rotation is set afresh rather than added to an existing one.
				part.transform.localEulerAngles = Vector3.zero;
				part.transform.Rotate(new Vector3(0f, 0f, angle));
				// The pivot goes at the end point, made relative by subtracting the parent's
				// localPosition.
				part.transform.localPosition = to - new Vector2(parent.localPosition.x, parent.localPosition.y);
				return part;
		}

		Vector2 DangerTileOffset(PlatformInfo info, int tile)
		{
				Vector2 result = new Vector2();
				if(info.dangerType > 0)
				{
						PlatformTileInfo tileInfo = info.tiles[tile] as PlatformTileInfo;
						// For danger platforms, moves a point back by one 6-unit step (except for
						// tile 0) and cancels the tile's slope: 2 down for up slopes, 2 up for
						// down slopes. Ordinary platforms get zero.
						result = new Vector2(tile != 0 ? -6 : 0.0f, tileInfo.type == PlatformType.SlopeUp ? -2 : 
								(tileInfo.type == PlatformType.SlopeDown ? 2 : 0));
				}
				return result;
		}

		int MapDangerPatternToInt(GameDifficulty diff, DangerPlatformPattern[] pattern)
		{
				// Lists the patterns for the difficulty in candidate order; Survival falls into
				// the hard list.
				Array mapArray = new Array();
				if (diff == GameDifficulty.Easy)
				{
						mapArray.Add(dangerPlatformPatternEasy1);
						mapArray.Add(dangerPlatformPatternEasy2);
				}
				else if (diff == GameDifficulty.Normal)
						mapArray.Add(dangerPlatformPatternNormal1);
				else
				{
						mapArray.Add(dangerPlatformPatternHard1);
						mapArray.Add(dangerPlatformPatternHard2);
				}

				int patternIndex = 0;
				// Matched by reference; a pattern not in the list, such as the normal pattern in
				// Survival, maps to 0.
				for (int i = 0; i < mapArray.length; i++) if (mapArray[i] == pattern)
				{
						patternIndex = i;
						break;
				}
				return patternIndex;
		}
}
