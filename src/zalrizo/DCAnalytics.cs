/*
 * Turns game happenings into named analytics events: each public method takes the parameters from
 * getDefaultParameters, adds event-specific keys and hands the dictionary to
 * AnalyticsCenter.logEventWithParameters. DCPlayLevel stores the started level and its objective
 * label in _lastLevelStarted and _lastLevelType, and most later events read those fields,
 * including success, failure and percent completion, so it must run first. Several methods reuse
 * one dictionary for consecutive events and remove keys between sends. PersistentStorage keys
 * decide whether the first-play and first-success events fire.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using UnityEngine;

public class DCAnalytics : Analytics
{
	public enum DCViralActionType
	{
		Action_304_RequestHeart,
		Action_305_RequestMapPiece,
		Action_306_SendMove,
		Action_307_SendHeart,
		Action_308_SendMapPiece
	}

	public enum GoldSource
	{
		Chest,
		GoldStore,
		ThreeStars,
		FbLogin
	}

	public enum PearlSource
	{
		Chest,
		LevelObjective,
		Combo
	}

	public enum GameBoardActionType
	{
		VerticalBomb,
		HorizontalBomb,
		AreaBomb,
		BombColor,
		CrossBomb,
		LinearBomb,
		ConvSameColToBomb,
		ConvSameColToArea,
		WipeAllCubes,
		ElectricEelDropped,
		HorizontalTripleLineBomb,
		VerticalTripleLineBomb,
		BombBoardClear,
		BombColorLineBombHorizontal,
		BombColorLineBombVertical,
		BombColorAreaBomb
	}

	/// <summary>
	/// The constructor fills this with one ActionID string for each of the 16 GameBoardActionType
	/// values. GameBoardAction indexes it directly, so an enum value added without an entry here
	/// throws KeyNotFoundException.
	/// </summary>
	private Dictionary<GameBoardActionType, string> gameBoardActionTypePool;

	/// <summary>
	/// Sent as FromScreen by the heart, add-move, video and login-failure events. It holds whatever
	/// callers last assigned, or the enum's default value before that.
	/// </summary>
	public Analytics.ScreenType lastScreenType;

	public DCAnalytics()
	{
		this.gameBoardActionTypePool = new Dictionary<GameBoardActionType, string>();
		this.gameBoardActionTypePool.Add(GameBoardActionType.VerticalBomb, "VerticalLineBombCreated");
		this.gameBoardActionTypePool.Add(GameBoardActionType.HorizontalBomb, "HorizontalLineBombCreated");
		this.gameBoardActionTypePool.Add(GameBoardActionType.AreaBomb, "AreaBombCreated");
		this.gameBoardActionTypePool.Add(GameBoardActionType.BombColor, "ColorBombCreated");
		this.gameBoardActionTypePool.Add(GameBoardActionType.CrossBomb, "CrossBombCreated");
		this.gameBoardActionTypePool.Add(GameBoardActionType.LinearBomb, "3LinearBombCreated");
		this.gameBoardActionTypePool.Add(GameBoardActionType.ConvSameColToBomb, "ConvSameColToBomb");
		this.gameBoardActionTypePool.Add(GameBoardActionType.ConvSameColToArea, "ConvSameColToArea");
		this.gameBoardActionTypePool.Add(GameBoardActionType.WipeAllCubes, "WipeAllCubes");
		this.gameBoardActionTypePool.Add(GameBoardActionType.ElectricEelDropped, "ElectricEelDropped");
		this.gameBoardActionTypePool.Add(GameBoardActionType.HorizontalTripleLineBomb, "HorizontalTripleLineBomb");
		this.gameBoardActionTypePool.Add(GameBoardActionType.VerticalTripleLineBomb, "VerticalTripleLineBomb");
		this.gameBoardActionTypePool.Add(GameBoardActionType.BombBoardClear, "BombBoardClear");
		this.gameBoardActionTypePool.Add(GameBoardActionType.BombColorLineBombHorizontal, "BombColorLineBombHorizontal");
		this.gameBoardActionTypePool.Add(GameBoardActionType.BombColorLineBombVertical, "BombColorLineBombVertical");
		this.gameBoardActionTypePool.Add(GameBoardActionType.BombColorAreaBomb, "BombColorAreaBomb");
	}

	/// <summary>
	/// Must run when a level starts, because later level events read the level number and type it
	/// stores at the end.
	/// </summary>
	public void DCPlayLevel()
	{
		int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		RawDCLevelData rawDCLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(selectedLevel);
		string value = this.DetermineLevelType(selectedLevel);
		int scoreBronze = rawDCLevelData.scoreBronze;
		// This is checked before SetStringIfNotExist below writes the play key, so the first play
		// of a level never counts as a retry.
		bool flag = this.IsRetryingLevel(selectedLevel);
		// Fixed to MapScreen, so the retry event's FromScreen is always MapScreen.
		Analytics.ScreenType optional = Analytics.ScreenType.MapScreen;
		// The result is logged as IsFirstTime and gates 104_LevelPlayFirst. The key uses the raw
		// level number, e.g. 001_PlayLevel7.
		bool flag2 = PersistentStorage.SetStringIfNotExist("001_PlayLevel" + selectedLevel, string.Empty);
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		// LevelNumber is formatted by padZeroes, the same form every LevelNumber in this class
		// uses.
		defaultParameters.Add("LevelNumber", this.padZeroes(selectedLevel));
		defaultParameters.Add("IsFirstTime", flag2.ToString());
		// MaxMana, gold and pearls are profile snapshots taken when the level starts.
		defaultParameters.Add("MaxMana", PlayerProfile.GetInstance().GetMaxMana().ToString());
		defaultParameters.Add("CurrentGold", PlayerProfile.GetInstance().GetGold().ToString());
		defaultParameters.Add("CurrentPearls", PlayerProfile.GetInstance().Pearls.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("001_PlayLevel", defaultParameters);
		// IsFirstTime is removed so 002_RetryLevel and 104_LevelPlayFirst are sent without it; the
		// retry event adds FromScreen to this same dictionary.
		defaultParameters.Remove("IsFirstTime");
		if (flag)
		{
			defaultParameters.Add("FromScreen", (optional == Analytics.ScreenType.MapScreen) ? "MapScreen" : "LevelEndScreen");
			AnalyticsCenter.getInstance().logEventWithParameters("002_RetryLevel", defaultParameters);
		}
		if (flag2)
		{
			AnalyticsCenter.getInstance().logEventWithParameters("104_LevelPlayFirst", defaultParameters);
		}
		// Every LevelNumber sent by later events comes from _lastLevelStarted, so an event sent
		// before any level start uses whatever value that field held before.
		this._lastLevelStarted = selectedLevel;
		this._lastLevelType = value;
	}

	/// <summary>
	/// Uses _lastLevelStarted and _lastLevelType from DCPlayLevel, not the currently selected
	/// level.
	/// </summary>
	public void DCLevelSuccess(DiggyCubesGameScene dcGameScene)
	{
		int score = dcGameScene.DCGameStats.Score;
		int num = dcGameScene.movesUsedBeforeMovesComp;
		// The play count goes only into 105_LevelSuccessFirst.
		int levelPlayCount = UserProgressHandler.GetInstance().Controller.GetLevelPlayCount(this._lastLevelStarted);
		string[] currentlyEquippedPubs = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("ManaGenerated", dcGameScene.TotalManaAccumulated.ToString());
		defaultParameters.Add("Result", "Success");
		defaultParameters.Add("MaxMana", PlayerProfile.GetInstance().GetMaxMana().ToString());
		defaultParameters.Add("CurrentGold", PlayerProfile.GetInstance().GetGold().ToString());
		defaultParameters.Add("CurrentPearls", PlayerProfile.GetInstance().Pearls.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("103_LevelPlayed", defaultParameters);
		// 103_LevelPlayed and 101_LevelSuccess share one dictionary. The result and resource keys
		// are dropped, so 101 keeps LevelNumber and ManaGenerated and adds level type, score,
		// moves and stars.
		defaultParameters.Remove("Result");
		defaultParameters.Remove("MaxMana");
		defaultParameters.Remove("CurrentGold");
		defaultParameters.Remove("CurrentPearls");
		defaultParameters.Add("LevelType", this._lastLevelType);
		defaultParameters.Add("Score", score.ToString());
		defaultParameters.Add("MovesUsed", num.ToString());
		// MoveConstraint is the level's moves available, so MovesUsed can be read against it, e.g.
		// 18 of 25.
		defaultParameters.Add("MoveConstraint", dcGameScene.levelData.movesAvailable.ToString());
		// StarCount is read from the profile at call time, so it shows the stars stored for the
		// level at that moment.
		defaultParameters.Add("StarCount", PlayerProfile.GetInstance().GetStarsForLevel(this._lastLevelStarted).ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("101_LevelSuccess", defaultParameters);
		// This key uses the padded level number, unlike the 001_PlayLevel key.
		// 105_LevelSuccessFirst is sent with its own parameter set only when SetStringIfNotExist
		// returns true.
		if (PersistentStorage.SetStringIfNotExist("LevelSuccessFirst_" + this.padZeroes(this._lastLevelStarted), string.Empty))
		{
			Dictionary<string, string> defaultParameters2 = getDefaultParameters();
			defaultParameters2.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
			defaultParameters2.Add("PlayCount", levelPlayCount.ToString());
			defaultParameters2.Add("StarCount", PlayerProfile.GetInstance().GetStarsForLevel(this._lastLevelStarted).ToString());
			AnalyticsCenter.getInstance().logEventWithParameters("105_LevelSuccessFirst", defaultParameters2);
		}
	}

	/// <summary>
	/// Sends the same 103_LevelPlayed event as DCLevelSuccess, then reuses the dictionary for
	/// 102_LevelFailed with percent completion, level type and score.
	/// </summary>
	public void DCLevelFailed(DiggyCubesGameScene dcGameScene)
	{
		int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		int score = dcGameScene.DCGameStats.Score;
		// Computed from _lastLevelType, so DCPlayLevel must have run for this level first.
		float num = this.DeterminePercentCompletion(dcGameScene);
		string[] currentlyEquippedPubs = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("ManaGenerated", dcGameScene.TotalManaAccumulated.ToString());
		defaultParameters.Add("Result", "Failure");
		defaultParameters.Add("MaxMana", PlayerProfile.GetInstance().GetMaxMana().ToString());
		defaultParameters.Add("CurrentGold", PlayerProfile.GetInstance().GetGold().ToString());
		defaultParameters.Add("CurrentPearls", PlayerProfile.GetInstance().Pearls.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("103_LevelPlayed", defaultParameters);
		defaultParameters.Remove("Result");
		defaultParameters.Remove("MaxMana");
		defaultParameters.Remove("CurrentGold");
		defaultParameters.Remove("CurrentPearls");
		// The fraction becomes a percent: 0.6 is sent as 60.
		defaultParameters.Add("PercentComplete", (num * 100f).ToString());
		defaultParameters.Add("LevelType", this._lastLevelType);
		defaultParameters.Add("Score", score.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("102_LevelFailed", defaultParameters);
	}

	/// <summary>
	/// Only GoldScreen produces an event; every other target screen builds parameters and logs
	/// nothing. fromScreen defaults to MapScreen when omitted.
	/// </summary>
	public void DCViewScreen(Analytics.ScreenType targetScreen, [Optional, DefaultParameterValue(Analytics.ScreenType.MapScreen)] Analytics.ScreenType fromScreen)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		// fromScreen is sent by enum name, e.g. MapScreen.
		defaultParameters.Add("FromScreen", fromScreen.ToString());
		Analytics.ScreenType screenType = targetScreen;
		if (screenType == Analytics.ScreenType.GoldScreen)
		{
			AnalyticsCenter.getInstance().logEventWithParameters("203_ViewGoldScreen", defaultParameters);
		}
	}

	public void DCSelectGold(int goldamount, string productID)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("ProductID", productID);
		// The amount is part of the event name: 500 gives 231_SelectGold_Pack_500.
		AnalyticsCenter.getInstance().logEventWithParameters("231_SelectGold_Pack_" + goldamount, defaultParameters);
	}

	public void DCViralAction(DCViralActionType type)
	{
		// ToString gives the member name, so Action_305_RequestMapPiece is logged as
		// 305_RequestMapPiece.
		string eventName = type.ToString().Replace("Action_", string.Empty);
		AnalyticsCenter.getInstance().logEventWithParameters(eventName, getDefaultParameters());
	}

	public void DCSelectRefillHeart()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("211_SelectRefillHeart", defaultParameters);
	}

	/// <summary>
	/// The caller passes in HeartsFilled; the level and screen come from the stored fields.
	/// </summary>
	public void DCGetRefillHeart(int numHeartsFilled)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("HeartsFilled", numHeartsFilled.ToString());
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("212_GetRefillHeart", defaultParameters);
	}

	public void DCSelectAddMove()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("213_SelectAddMove", defaultParameters);
	}

	/// <summary>
	/// The caller computes the average; this method only forwards it with the level.
	/// </summary>
	public void DCGameCubesOnCollect(int avgCubesOnCollect)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("CubeCount", avgCubesOnCollect.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("121_GameCubesOnCollect", defaultParameters);
	}

	/// <summary>
	/// 310_FBLoginFirst depends on whether the FBFirstTimeEver key exists, and this method only
	/// reads that key. 311_FBLogin is sent on every call, after the first-login event.
	/// </summary>
	public void DCFBLogin()
	{
		if (!PersistentStorage.Exists("FBFirstTimeEver"))
		{
			AnalyticsCenter.getInstance().logEventWithParameters("310_FBLoginFirst", getDefaultParameters(), true, false);
		}
		AnalyticsCenter.getInstance().logEventWithParameters("311_FBLogin", getDefaultParameters(), true, false);
	}

	public void DCFBLogout()
	{
		// Passes the same two extra flags as the login events.
		AnalyticsCenter.getInstance().logEventWithParameters("312_FBLogout", getDefaultParameters(), true, false);
	}

	public void GameBoardAction(GameBoardActionType bombCreatedType)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("ActionID", this.gameBoardActionTypePool[bombCreatedType]);
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("120_GameBoardAction", defaultParameters);
	}

	/// <summary>
	/// AcquireResources is always sent as None; the four other values are passed through as given.
	/// </summary>
	public void Roulette(string spinFree, string spinGold, string acquireHeart, string acquirePlus5)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("SpinFree", spinFree);
		defaultParameters.Add("SpinGold", spinGold);
		defaultParameters.Add("AcquireHeart", acquireHeart);
		defaultParameters.Add("AcquirePlus5", acquirePlus5);
		defaultParameters.Add("AcquireResources", "None");
		AnalyticsCenter.getInstance().logEventWithParameters("011_Roulette", defaultParameters);
	}

	public void Plus5Moves(bool getPlus5MovesForFree, bool getPlus5MovesForGold)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("GetPlus5MovesForGold", getPlus5MovesForGold.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("012_Plus5Moves", defaultParameters);
	}

	public void SelectGoldPack(string productID, int goldAmount)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("ProductID", productID);
		AnalyticsCenter.getInstance().logEventWithParameters("231_SelectGold_Pack_" + goldAmount.ToString(), defaultParameters);
	}

	public void ViewMessages()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		AnalyticsCenter.getInstance().logEventWithParameters("301_ViewMessages", defaultParameters);
	}

	public void AcceptMessageAll()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		AnalyticsCenter.getInstance().logEventWithParameters("302_AcceptMessageAll", defaultParameters);
	}

	public void AcceptMessageSome()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		AnalyticsCenter.getInstance().logEventWithParameters("303_AcceptMessageSome", defaultParameters);
	}

	public void SendHeart()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		AnalyticsCenter.getInstance().logEventWithParameters("307_SendHeart", defaultParameters);
	}

	/// <summary>
	/// The structure events share BuildID. Creation records the gold and pearl cost, and speed-up
	/// records progress and gold.
	/// </summary>
	public void DCCreateStructureEvent(string pStructureId, int pGoldSpent, int pPearlSpent)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("BuildID", pStructureId);
		defaultParameters.Add("GoldSpent", pGoldSpent.ToString());
		defaultParameters.Add("PearlSpent", pPearlSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("400_CreateStructure", defaultParameters);
	}

	public void DCStructureSpeedUpEvent(string pStructureId, int percentComplete, int goldSpent)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("BuildID", pStructureId);
		// percentComplete is logged as given here, unlike PetUpgradeSpeedUp, which scales a
		// fraction.
		defaultParameters.Add("PercentComplete", percentComplete.ToString());
		defaultParameters.Add("GoldSpent", goldSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("401_StructureSpeedup", defaultParameters);
	}

	public void DCPetActionEvent(string pPubId, int pTimesUsed)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("GachaID", pPubId);
		// GachaLevel is looked up from the profile by the same id at call time.
		defaultParameters.Add("GachaLevel", PlayerProfile.GetInstance().GetGachaponLevel(pPubId).ToString());
		defaultParameters.Add("TimesUsed", pTimesUsed.ToString());
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("402_PetAction", defaultParameters);
	}

	public void DCPubSlotPurchaseEvent(int slotNumber, int goldSpent)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("SlotID ", slotNumber.ToString());
		defaultParameters.Add("GoldSpent", goldSpent.ToString());
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("405_PetSlots", defaultParameters);
	}

	public void DCPubUpgradeEvent(string pPubId, int pPubLevelAfterUpgrade, int pGoldSpent, int pPearlSpent)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("GachaID ", pPubId);
		defaultParameters.Add("GachaLevel", pPubLevelAfterUpgrade.ToString());
		defaultParameters.Add("GoldSpent", pGoldSpent.ToString());
		defaultParameters.Add("PearlSpent", pPearlSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("403_PetUpgrade", defaultParameters);
	}

	public void DCBuyManaCapUpgradeEvent(int manaSlotNumber, int pGoldSpent)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		// MaxMana carries the slot number passed in, not a value read from the profile.
		defaultParameters.Add("MaxMana", manaSlotNumber.ToString());
		defaultParameters.Add("GoldSpent", pGoldSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("407_PurchaseMana", defaultParameters);
	}

	public void DCInstaFillManaEvent(int pGoldSpent)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("GoldSpent", pGoldSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("406_InstalfillMana", defaultParameters);
	}

	public void DCNarrativeSkipEvent(string cutSceneId, int secondsBeforeSkipHappened)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("CutsceneID", cutSceneId);
		// TimeElapsed is the whole seconds passed by the caller.
		defaultParameters.Add("TimeElapsed", secondsBeforeSkipHappened.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("404_Narrative", defaultParameters);
	}

	public void FBLoginFailed()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("FromScreen", this.lastScreenType.ToString());
		// Unlike login and logout, this event uses the call without the two extra flags.
		AnalyticsCenter.getInstance().logEventWithParameters("314_FBLoginFailed", defaultParameters);
	}

	/// <summary>
	/// bal_aft is derived, not read from the profile: balanceBefore 20 plus amount 5 gives 25. The
	/// four currency events all send the same fixed type string.
	/// </summary>
	public void PearlGain(int amount, PearlSource source, int balanceBefore)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		int num = balanceBefore + amount;
		defaultParameters.Add("amount", amount.ToString());
		defaultParameters.Add("source", source.ToString());
		defaultParameters.Add("bal_bef", balanceBefore.ToString());
		defaultParameters.Add("bal_aft", num.ToString());
		defaultParameters.Add("type", "what");
		AnalyticsCenter.getInstance().logEventWithParameters("408_PearlGain", defaultParameters);
	}

	/// <summary>
	/// A loss subtracts: balanceBefore 20 and amount 5 give bal_aft 15. Here source is free text,
	/// while gains take an enum.
	/// </summary>
	public void PearlLoss(int amount, string source, int balanceBefore)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		int num = balanceBefore - amount;
		defaultParameters.Add("amount", amount.ToString());
		defaultParameters.Add("source", source);
		defaultParameters.Add("bal_bef", balanceBefore.ToString());
		defaultParameters.Add("bal_aft", num.ToString());
		defaultParameters.Add("type", "what");
		AnalyticsCenter.getInstance().logEventWithParameters("409_PearlLoss", defaultParameters);
	}

	/// <summary>
	/// Same shape as PearlGain but with a GoldSource, e.g. 100 before plus 50 gives bal_aft 150.
	/// </summary>
	public void GoldGain(int amount, GoldSource source, int balanceBefore)
	{
		int num = balanceBefore + amount;
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("amount", amount.ToString());
		defaultParameters.Add("source", source.ToString());
		defaultParameters.Add("bal_bef", balanceBefore.ToString());
		defaultParameters.Add("bal_aft", num.ToString());
		defaultParameters.Add("type", "what");
		AnalyticsCenter.getInstance().logEventWithParameters("410_GoldGain", defaultParameters);
	}

	public void GoldLoss(int amount, string source, int balanceBefore)
	{
		int num = balanceBefore - amount;
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("amount", amount.ToString());
		defaultParameters.Add("source", source);
		defaultParameters.Add("bal_bef", balanceBefore.ToString());
		defaultParameters.Add("bal_aft", num.ToString());
		defaultParameters.Add("type", "what");
		AnalyticsCenter.getInstance().logEventWithParameters("411_GoldLoss", defaultParameters);
	}

	public void ViewBubblepedia()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		AnalyticsCenter.getInstance().logEventWithParameters("412_ViewBubblepedia", defaultParameters);
	}

	public void RateGame(bool isYes)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		string value = string.Empty;
		if (isYes)
		{
			value = "yes";
		}
		else
		{
			value = "no";
		}
		// Result is sent as lowercase yes or no.
		defaultParameters.Add("Result", value);
		AnalyticsCenter.getInstance().logEventWithParameters("413_RateGame", defaultParameters);
	}

	public void VideoAdForHeart()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("FromScreen", this.lastScreenType.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("414_VideoHearts", defaultParameters);
	}

	public void ShareEvent()
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		// ShareEvent carries only the last started level.
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("415_Share", defaultParameters);
	}

	/// <summary>
	/// percentComplete is a fraction rounded to a whole percent: 0.456 becomes 46.
	/// </summary>
	public void PetUpgradeSpeedUp(string gachaId, float percentComplete, int goldSpent)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("GachaID", gachaId);
		defaultParameters.Add("PercentComplete", Mathf.RoundToInt(percentComplete * 100f).ToString());
		defaultParameters.Add("GoldSpent", goldSpent.ToString());
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		AnalyticsCenter.getInstance().logEventWithParameters("416_PetUpgradeSpeedup", defaultParameters);
	}

	/// <summary>
	/// HeartSlotID is the profile's max hearts at call time, so its value depends on whether the
	/// slot purchase was applied before this call.
	/// </summary>
	public void BuyMoreHeartSlots(int goldSpent)
	{
		Dictionary<string, string> defaultParameters = getDefaultParameters();
		defaultParameters.Add("LevelNumber", this.padZeroes(this._lastLevelStarted));
		defaultParameters.Add("HeartSlotID", PlayerProfile.GetInstance().GetMaxHearts().ToString());
		defaultParameters.Add("GoldSpent", goldSpent.ToString());
		AnalyticsCenter.getInstance().logEventWithParameters("417_BuyMoreHearts", defaultParameters);
	}

	/// <summary>
	/// Returns true only when this level has a stored play key and equals the furthest level.
	/// int.Parse throws FormatException if getFurthestLevel returns a non-numeric string.
	/// </summary>
	protected bool IsRetryingLevel(int levelnumber)
	{
		if (!PersistentStorage.Exists("001_PlayLevel" + levelnumber))
		{
			return false;
		}
		int num = int.Parse(this.getFurthestLevel());
		if (num == levelnumber)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// DeterminePercentCompletion compares against these labels, so changing a string here changes
	/// which completion formula applies. Objective types not listed give an empty string.
	/// </summary>
	protected string DetermineLevelType(int levelNumber)
	{
		// The level type comes from the map loader's objective for the level, not from the raw
		// level data.
		DiggyCubesGameScene.LevelObjectiveType levelObjectiveType = AdventureMapLoader.GetInstance().DetermineLevelObjectiveType(levelNumber);
		switch (levelObjectiveType)
		{
		case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
			return "Beat Score";
		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			return "Collect Target Cubes";
		case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			return "Drop Litters To Whirlpool";
		case DiggyCubesGameScene.LevelObjectiveType.CollectTarget:
			return "Collect Target Tiles";
		case DiggyCubesGameScene.LevelObjectiveType.Rescue:
			return "Rescue Fish";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns a 0 to 1 fraction for Beat Score, Collect Target Cubes and Collect Target Tiles
	/// levels; every other type stays 0.
	/// </summary>
	protected float DeterminePercentCompletion(DiggyCubesGameScene dcGameScene)
	{
		DiggyCubesGameScene.DCLevelData dCLevelDataProperty = dcGameScene.DCLevelDataProperty;
		DiggyCubesGameStats dCGameStats = dcGameScene.DCGameStats;
		float num = 0f;
		if (this._lastLevelType.CompareTo("Beat Score") == 0)
		{
			// For Beat Score, score 1500 against objective 2000 gives 0.75. An objective of 0
			// gives infinity, which is clamped to 1, or NaN when the score is also 0.
			num = (float)dCGameStats.Score * 1f / ((float)dCLevelDataProperty.scoreObjective * 1f);
		}
		else if (this._lastLevelType.CompareTo("Collect Target Cubes") == 0)
		{
			num = this.DeterminePercentCompleteTargetCubes(dCLevelDataProperty, dCGameStats);
		}
		else if (this._lastLevelType.CompareTo("Collect Target Tiles") == 0)
		{
			num = this.DeterminePercentCompleteTargetTiles(dcGameScene, dCLevelDataProperty, dCGameStats);
		}
		// The clamp caps overshoot such as 1.2 to 1. The NaN check after it catches 0/0 results
		// from zero objective totals.
		num = Mathf.Clamp(num, 0f, 1f);
		if (float.IsNaN(num) || num < 0f)
		{
			Debug.LogError("The code is broken. Please inform Alex. Like, right now. Inform him immediately. Like get up and tell him.");
		}
		return num;
	}

	/// <summary>
	/// Objective slot i is compared with stat i+1. Each stat is capped at its target so surplus in
	/// one objective cannot cover another, and slots at 0 or below are skipped. Example: objectives
	/// [0,10,5] with stats 2 and 3 at 4 and 9 give (4+5)/(10+5) = 0.6. With no positive objectives
	/// the result is 0/0, which is NaN.
	/// </summary>
	public float DeterminePercentCompleteTargetCubes(DiggyCubesGameScene.DCLevelData dcLevelData, GameStats dcGameStats)
	{
		int num = dcLevelData.collectCubesObjectives.Length;
		int num2 = 0;
		int num3 = 0;
		for (int i = 0; i < num; i++)
		{
			if (dcLevelData.collectCubesObjectives[i] <= 0)
			{
				continue;
			}
			int num4 = dcLevelData.collectCubesObjectives[i];
			int num5 = Mathf.Clamp(dcGameStats.GetStat(i + 1), 0, num4);
			num2 += num4;
			num3 += num5;
		}
		float result = (float)num3 / (float)num2;
		return result;
	}

	protected float DeterminePercentCompleteTargetTiles(DiggyCubesGameScene dcGameScene, DiggyCubesGameScene.DCLevelData dcLevelData, DiggyCubesGameStats dcGameStats)
	{
		int num = 0;
		int num2 = 0;
		foreach (KeyValuePair<string, int> objectiveTileGoal in dcLevelData.objectiveTileGoals)
		{
			int value = objectiveTileGoal.Value;
			// Each stat is looked up by its tile key and capped at that goal, e.g. goals 4 and 6
			// with counts 5 and 3 give (4+3)/10 = 0.7. With no goals the result is NaN.
			int objectiveStat = dcGameStats.GetObjectiveStat(objectiveTileGoal.Key);
			objectiveStat = Mathf.Clamp(objectiveStat, 0, value);
			num += value;
			num2 += objectiveStat;
		}
		float result = (float)num2 * 1f / ((float)num * 1f);
		return result;
	}
}
