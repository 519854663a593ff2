/*
 * Holds one gachapon's runtime state during a board game: its per-level stats loaded from a JSON
 * file, its current charge, and the targeting system picked for its target type. The constructor
 * stores the scene, then loads data, which builds the targeting system and needs the scene already
 * set, then creates the target list and coordinate lists. Every per-level getter reads index
 * currentLevel - 1 clamped to the list, so a level past the list's end reuses the last entry.
 * Charge builds through AddCharge up to the mana cost and ResetCharge clears it, while
 * CategoryCheckThisTilePlease filters tiles by the categories the gachapon may hit.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System;

using ParsingRelated.ObjectMapper;

public class DCGachapon
{
	#region FIELDS

	/// <summary>
	/// Set once by InitializeTargettingSystem from the target type at the loaded level; stays null
	/// when that type has no case there, such as None.
	/// </summary>
	private DCGachaponTargettingSystem targetSystem = null;
	private string gachaponId;
	private string displayName;
	private GachaponRarity rarity;
	/// <summary>
	/// Comes from the constructor argument, not the JSON; all per-level lookups use it 1-based,
	/// where level 0 and level 1 both read the first entry.
	/// </summary>
	private int currentLevel;
	private int maxLevel;
	/// <summary>
	/// Per-level mana cost: GetCurrentManaCost reads it, and AddCharge caps the charge at that
	/// value.
	/// </summary>
	private List<int> chargeUpTimes;
	private List<GachaponTargetType> targetTypes;
	private PassiveGachaponBehavior passiveBehavior;
	private bool isTargetRandom;
	private List<int> numberOfTargets;
	private List<int> turnsDuration; //the number of turns the gachapon will last
	public string Description;
    private string description;
	private List<GachaponTargetCategory> gachaponTargetCategory;
	private GachaponAction gachaponAction;
	private List<int> actionModifiers;
	private List<int> bonusPassiveModifiers;
	private List<int> manaReturn;
	private List<int> targetLimits;
	private GachaponAnimationCode animationCode;

	/// <summary>
	/// Accumulated charge, capped at the current mana cost by AddCharge and set to zero by
	/// ResetCharge.
	/// </summary>
	private int currentCharge;

	private DiggyCubesGameScene gameScene;

	/// <summary>
	/// The constructor fills these with column indices 0 .. BoardWidth - 1 and row indices 0 ..
	/// BoardHeight - 1.
	/// </summary>
	private List<int> xValues;
	private List<int> yValues;

	#endregion



	#region PROPERTIES

	public DCGachaponTargettingSystem TargetSystem 
	{
		get
		{
			return targetSystem;
		}
	}

	public string GachaponId 
	{
		get
		{
			return gachaponId;
		}
	}

	public string DisplayName 
	{
		get
		{
			return displayName;
		}
	}

	public int CurrentLevel 
	{
		get
		{
			return currentLevel;
		}
	}

	public List<int> ChargeUpTimes 
	{
		get
		{
			return chargeUpTimes;
		}
	}
	public GachaponTargetType GetCurrentTargetType()
	{
		// Level 1 reads entry 0; with two entries, level 5 gives Clamp(4, 0, 1) = 1, the last one.
		// An empty or null list throws.
		return targetTypes[Mathf.Clamp(currentLevel - 1, 0, targetTypes.Count - 1)];
	}

	public PassiveGachaponBehavior PassiveBehavior 
	{
		get
		{
			return passiveBehavior;
		}
	}

	public bool IsTargetRandom 
	{
		get
		{
			return isTargetRandom;
		}
	}

	public List<GachaponTargetCategory> GachaponTargetCategoryProperty 
	{
		get
		{
			return this.gachaponTargetCategory;
		}
	}

	public GachaponAction GachaponActionProperty 
	{
		get
		{
			return this.gachaponAction;
		}
	}
	public int GetCurrentActionModifier()
	{
		// Same clamped per-level lookup; a null list throws here, while GetBonusPassiveModifier
		// returns 0 for null.
		return actionModifiers[Mathf.Clamp(currentLevel - 1, 0, actionModifiers.Count - 1)];
	}
	public int GetBonusPassiveModifier()
	{
		// A missing bonus list counts as no bonus.
		if(bonusPassiveModifiers == null)
			return 0;

		return bonusPassiveModifiers[Mathf.Clamp(currentLevel - 1, 0, bonusPassiveModifiers.Count - 1)];
	}

	public int GetCurrentManaReturn()
	{
		if (manaReturn != null)
		{
			// On an empty list Count - 1 is -1, so Clamp returns -1 for level 1 and up and 0 for
			// level 0 or below; both fall outside the list, and the check below turns them into 0
			// instead of an index exception.
			int index = Mathf.Clamp(currentLevel - 1, 0, manaReturn.Count - 1);

			if (index < 0 || index >= manaReturn.Count)
			{
				return 0;
			}

			return manaReturn [index];
		}
		else
		{
			return 0;
		}
	}

	public int GetCurrentTargetLimit()
	{
		try
		{
			// The index is clamped to maxLevel - 1, not to targetLimits.Count - 1; when it lies
			// past the list's end, or the list is null, the exception lands in the catch below.
			return targetLimits[Mathf.Clamp(currentLevel - 1, 0, maxLevel - 1)];
		}
		catch(Exception)
		{
			// Logs this gachapon's id and every id in the player's inventory, comma-separated,
			// then falls through to the default limit of 1.
			Debug.LogError("Gachapon target limits was not successfully loadded. Does the player have the " + gachaponId + " gachapon?");

			string[] pubs = PlayerProfile.GetInstance().GetListOfPubInInventory();
			string strPubs = string.Empty;
			for(int a = 0; a < pubs.Length; a++){
				strPubs = strPubs + pubs[a] + ",";
			}

			Debug.LogError("Gach in inv: " + strPubs);
		}

		return 1;
	}

	public GachaponAnimationCode AnimationCode 
	{
		get
		{
			return animationCode;
		}
	}

	public bool IsManaRequirementMet
	{
		get
		{
			// Reads the gameScene field, which the constructor fills either from its argument or
			// through GameSceneReference's scene lookup.
			return gameScene.Mana >= GetCurrentManaCost();
		}
	}

	#endregion

	#region METHODS

	public bool IsMaxLevel()
	{

		// Also true when currentLevel exceeds maxLevel.
		return this.currentLevel >= maxLevel;
	}


	private DiggyCubesGameScene GameSceneReference
	{
		get
		{
			// Finds a DiggyCubesGameScene in the loaded scene when none was passed in, and keeps
			// it for later calls.
			if (gameScene == null)
			{
				gameScene = UnityEngine.Object.FindObjectOfType<DiggyCubesGameScene>();
			}

			return gameScene;
		}
	}

	public float GetCurrentChargeFillAmount()
	{
		// Charge 3 of cost 6 gives 0.5; AddCharge caps charge at cost, so the value tops out at 1.
		// A cost of 0 gives a float division by zero: Infinity, or NaN when the charge is also 0.
		return (float)currentCharge / (float)GetCurrentManaCost();
	}

	public DCGachapon(string gachaponId, int level, DiggyCubesGameScene pDcGameScene)
	{
		// Stored before loading because LoadGachaponData builds the targeting system, which reads
		// the board size through GameSceneReference.
		this.gameScene = pDcGameScene;

		this.LoadGachaponData(gachaponId, level);

		// Created after loading; the targeting system's IdentifyRandomTargets replaces this list
		// with a new one on each call.
		this.targets = new List<GameTile<Transform>>();

		xValues = new List<int>();
		yValues = new List<int>();

		for (int i = 0; i < GameSceneReference.BoardWidth; i++)
		{
			xValues.Add(i);
		}

		for (int i = 0; i < GameSceneReference.BoardHeight; i++)
		{
			yValues.Add(i);
		}
	}
	
	private void LoadGachaponData(string gachaponId, int pCurrentLevel)
	{
		// Reads this id's file from the app's GachaponData folder, and the trimmed text is
		// deserialized into DCGachaponData.
		string strData = FileManager.LoadAppFile("GachaponData/" + gachaponId + ".json");
		strData = strData.Trim();
		
		JsonReaderSettings jsonSettings = new JsonReaderSettings();
		jsonSettings.TypeHintName = "__Type";
		jsonSettings.AllowNullValueTypes = true;
		
		JsonReader jsonReader = new JsonReader(strData);
		
		DCGachaponData gachaponData = jsonReader.Deserialize<DCGachaponData>();
		
		// Every field below comes from the file except currentLevel, which comes from the caller.
		this.gachaponId = gachaponData.gachaponId;
		this.displayName = gachaponData.displayName;
		this.rarity = gachaponData.rarity;
		this.maxLevel = gachaponData.maxLevel;

		this.currentLevel = pCurrentLevel;
		
		this.chargeUpTimes = gachaponData.chargeUpTime;
		this.targetTypes = gachaponData.targetTypes;
		this.passiveBehavior = gachaponData.passiveGachaponBehavior;
		this.isTargetRandom = gachaponData.isTargetRandom;
		this.numberOfTargets = gachaponData.numberOfTargets;	
		this.turnsDuration = gachaponData.turnsDuration;
        this.description = gachaponData.description;
		this.gachaponTargetCategory = gachaponData.gachaponTargetCategory;
		this.gachaponAction = gachaponData.gachaponAction;
		this.actionModifiers = gachaponData.actionModifiers;
		this.bonusPassiveModifiers = gachaponData.bonusPassiveModifiers;
		this.manaReturn = gachaponData.manaReturn;
		this.targetLimits = gachaponData.targetLimits;
		this.animationCode = gachaponData.animationCode;

		// Must run last, because the target type it switches on depends on targetTypes and
		// currentLevel set above.
		InitializeTargettingSystem();
	}

	/// <summary>
	/// Tiles chosen by the targeting system for the next activation.
	/// </summary>
	public List<GameTile<Transform>> targets;

	/// <summary>
	/// Cleared by ResetCharge together with the charge.
	/// </summary>
	public bool activated = false;

	private void InitializeTargettingSystem()
	{
		// Each case builds that shape's targeting class from the board's width and height, the
		// scene and this gachapon. The choice is made once, from the target type at the loaded
		// level.
		switch(GetCurrentTargetType())
		{
		case GachaponTargetType.OneByOne:
			this.targetSystem = new DCGachaponArbitraryTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.OneByTwo:
			this.targetSystem = new DCGachaponOneByTwoTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.OneByThree:
			this.targetSystem = new DCGachaponOneByThreeTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.OneByFour:
			this.targetSystem = new DCGachaponOneByFourTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.OneByFive:
			this.targetSystem = new DCGachaponOneByFiveTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.OneBySix:
			this.targetSystem = new DCGachaponOneBySixTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.Column:
			this.targetSystem = new DCGachaponColumnTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		
		case GachaponTargetType.TwoByOne:
			this.targetSystem = new DCGachaponTwoByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.ThreeByOne:
			this.targetSystem = new DCGachaponThreeByOneTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.ThreeByTwo:
			this.targetSystem = new DCGachaponThreeByTwoTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.FourByOne:
			this.targetSystem = new DCGachaponFourByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.FiveByOne:
			this.targetSystem = new DCGachaponFiveByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.SixByOne:
			this.targetSystem = new DCGachaponSixByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.SevenByOne:
			this.targetSystem = new DCGachaponSevenByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.Row:
			this.targetSystem = new DCGachaponRowTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.TwoByTwo:
			this.targetSystem = new DCGachaponTwoByTwoTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.CubeCluster:
			this.targetSystem = new DCGachaponCubeClusterTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.TripleColumn:
			this.targetSystem = new DCGachaponTripleColumnTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.TripleRow:
			this.targetSystem = new DCGachaponTripleRowTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.ThreeByThree:
			this.targetSystem = new DCGachaponThreeByThreeTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.FourByFour:
			this.targetSystem = new DCGachaponFourByFourTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.EntireBoard:
			this.targetSystem = new DCGachaponEntireBoardTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.TwoByThree:
			this.targetSystem = new DCGachaponTwoByThreeTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.FiveByFour:
			this.targetSystem = new DCGachaponFiveByFourTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.FiveByFive:
			this.targetSystem = new DCGachaponFiveByFiveTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		case GachaponTargetType.AllCubesOfSelectedType:
			this.targetSystem = new DCGachaponSameCubeTypeTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, this.GameSceneReference, this);
			break;
		// Types with no case, None among them, leave targetSystem null.
		default:
			
			break;
		}
	}

	public void AddCharge(int pNumberOfChargesToAdd)
	{
		// A gachapon whose current target type is None never gathers charge.
		if (GachaponTargetType.None == GetCurrentTargetType())
		{
			return;
		}

		currentCharge += pNumberOfChargesToAdd;

		// Example: cost 5, charge 4, add 3 gives 7, which is set back to 5.
		if (currentCharge >= GetCurrentManaCost())
		{
			//do not allow overcharging
			currentCharge = GetCurrentManaCost();
		}
	}

	public int GetCurrentManaCost()
	{
		// This value is both the mana the scene must hold for IsManaRequirementMet and the full
		// charge for AddCharge.
		return chargeUpTimes[Mathf.Clamp(currentLevel - 1, 0, chargeUpTimes.Count - 1)];
	}

	public int GetCurrentNumberOfTargets()
	{
		// No list means a single target.
		if (numberOfTargets == null)
		{
			return 1;
		}

		int index = Mathf.Clamp(currentLevel - 1, 0, numberOfTargets.Count - 1);

		// Catches the empty list, where the clamp yields -1 or 0, and falls back to one target.
		if (index < 0 || index >= numberOfTargets.Count)
		{
			return 1;
		}

		return numberOfTargets [index];
	}


	private void RestartGachapon()
	{

	}

	#endregion


    #region functions used for gachapon
    public bool CategoryCheckThisTilePlease(GameTile<Transform> pGameTile)
    {
        // Looks up the board tile behind the game tile's UserData; blank tiles match no category.
        DCTile dcTile = GameScene.GetTileFromObject(pGameTile.UserData) as DCTile;

        if (dcTile.IsBlank)
        {
            return false;
        }

        // Tries each allowed category in turn and returns true on the first match. A break inside
        // a case only leaves the switch, so the loop goes on to the next category.
        for (int i = 0; i < this.gachaponTargetCategory.Count; i++)
        {
            //check the category and see if any can do visually
            switch (this.gachaponTargetCategory[i])
            {
                case GachaponTargetCategory.Cube:
                    {
                        // A blocked tile offers no cube to this category.
                        if (dcTile.IsBlocked)
                        {
                            break;
                        }

                        DCCube cube = GameScene.GetCubeFromGameTile(pGameTile, 1) as DCCube;

                        //goal cubes can never be targeted!
                        if (cube == null || 
                            cube.Type == CubeColor.Cosmic || 
                            cube.Type == CubeColor.Prismatic ||
                            cube.Type == CubeColor.Rainbow ||
                            cube.Type == CubeColor.Wild)
                        {
                            break;
                        }

                        return true;
                    }
                case GachaponTargetCategory.Bombs:
                    {
                        if (dcTile.IsBlocked)
                        {
                            break;
                        }

                        DCCube cube = GameScene.GetCubeFromGameTile(pGameTile, 1) as DCCube;
                        
                        // Only cubes whose status is not Normal count as bombs here.
                        if (cube == null || cube.CubeStatusProperty == CubeStatus.Normal)
                        {
                            break;
                        }

                        return true;
                    }
                
                case GachaponTargetCategory.BreakableTile:
                    DCBreakableTile breakableTile = dcTile as DCBreakableTile;

                    // A breakable tile whose level has reached 0 no longer matches.
                    if (breakableTile != null && breakableTile.Level > 0)
                    {
                        return true;
                    }
                    break;
                case GachaponTargetCategory.Obstacles:
                    // Any blocker on the tile matches; the tile's blocked flag is not checked for
                    // this category.
                    DCBlocker dcBlocker = DiggyCubesGameScene.GetBlockerFromGameTile(pGameTile);
                    
                    if(dcBlocker != null){
                        return true;
                    }
                    break;
            }
        }

        // Reached when no category matched, including when the category list is empty.
        return false;
    }
    #endregion

    public void ResetCharge()
    {
        activated = false;
        currentCharge = 0;
    }

	public bool IsActionBombRelated()
	{
		if( this.gachaponAction == GachaponAction.TransformToBombAreaBomb ||
		    this.gachaponAction == GachaponAction.TransformToBombColorBomb ||
		    this.gachaponAction == GachaponAction.TransformToBombColumnBomb ||
		    this.gachaponAction == GachaponAction.TransformToBombCrossBomb ||
		    this.gachaponAction == GachaponAction.TransformToBombRowBomb ||
		    this.gachaponAction == GachaponAction.TransformToBombSuperAreaBomb )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

    public static bool IsSameOrSubclass(Type potentialBase, Type potentialDescendant)
    {
        // Type.IsSubclassOf follows only class inheritance, so a type that merely implements an
        // interface passed as potentialBase gives false.
        return potentialDescendant.IsSubclassOf(potentialBase)
            || potentialDescendant == potentialBase;
    }
}
