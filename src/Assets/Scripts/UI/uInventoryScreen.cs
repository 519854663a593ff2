/*
 * Runs the gachapon inventory screen. On Awake it reads the player's inventory and equipped list,
 * puts every list button in a locked, unlocked, upgrading or ready-to-evolve state, and selects
 * the gachapon in the first equipped slot, or else the first button. Each assignment to
 * SelectedPubButton re-runs UpdateUpgradeButtons, which turns on one action state for the
 * selection: speed-up, upgrade, complete evolution, max level, not yet unlocked or the bubble
 * warning. SpeedUp, Upgrade and Evolve change PlayerProfile and then refresh the buttons, and each
 * of them, like CloseWindow, first passes the same tutorial gate. Update keeps the speed-up price
 * current and treats Escape as a close request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This screen shows a list of gachapons that the player has, allows them to Upgrade and equip the Gachapon in the Inventory.
/// </summary>
public class uInventoryScreen : MonoBehaviour
{
	/// <summary>
	/// Scene name that Evolve loads once the upgrade has been completed in PlayerProfile.
	/// </summary>
	private const string EVOLUTION_SCREEN	= "EvolutionScreen";
	
	// Variables
	#region Serializable variables
	[SerializeField]
	private RectTransform panelRectTransform;
	[SerializeField]
	private GameObject buttonsParent;
    [SerializeField]
    protected Vector3 screenPosition;
	[SerializeField]
	private List<uGachaInventoryItem> pubButtonList;
	[SerializeField]
	private DCBubblepediaPUBInformation pubinfo;
	
	[SerializeField]
	private GameObject goSpeedUpButt;
	[SerializeField]
	private GameObject goUpgradeButt;
	[SerializeField]
	private GameObject goCompleteEvolutionButt;
	[SerializeField]
	private GameObject goMaxLevel;
	[SerializeField]
	private GameObject goNotYetUnlocked;
	[SerializeField]
	private Text speedUpPriceLabel;
	[SerializeField]
	private Text upgradePriceLabel;
	
	[SerializeField]
	private GameObject warningPanel;
	[SerializeField]
	private Text warningLabel;
	#endregion
	
	#region Non-serializable variables
    private float HIDE_VALUE = 802f;
    private float showOrHideSpeed = .5f;
	
	private string[] allPubIds;
	/// <summary>
	/// Inventory ids copied in Initialize; a button whose id is not in this list is shown as
	/// locked.
	/// </summary>
	private List<string> gachaponInInv;
	/// <summary>
	/// Equipped ids as read in Initialize. Awake uses only index 0 to choose the initial selection,
	/// and an empty string marks an unequipped slot.
	/// </summary>
	private string[] equippedPubs;
	#endregion

	private uGachaInventoryItem selectedPubButt = null;
	/// <summary>
	/// The setter refreshes the action buttons on every assignment so they always match the
	/// selection. Assigning null leaves them unchanged, because UpdateUpgradeButtons returns early
	/// on null.
	/// </summary>
	private	uGachaInventoryItem	SelectedPubButton
	{
		get	{   return selectedPubButt; }
		set
		{
			selectedPubButt	= value;
			UpdateUpgradeButtons();
		}
	}
	
    protected void Awake()
    {
		// Creates the GetGold screen up front so that Start, SpeedUp and OnWarningTapped can fetch
		// it with GetLoadedScreenInstance.
		uGUIScreenManager.GetInstance().PreInstantiateScreen("GetGold");
		
		allPubIds = DCGachaponDataManager.GetInstance().GetGachaponIds();
		// Must run before the loop below, because Initialize fills equippedPubs and sets each
		// button's state.
		Initialize();
		for(int x = 0; x < pubButtonList.Count; ++x)
		{
			string gachaponId = pubButtonList[x].GachaponId;
			// Only the first equipped slot decides the selection. Every other button is explicitly
			// deselected so that no highlight is left over.
			if( equippedPubs.Length >= 1 && gachaponId == equippedPubs[0])
			{
				SelectedPubButton = pubButtonList[x];
				pubinfo.DisplayedPub = gachaponId;
				pubButtonList[x].SetAsSelected(true);
			}
			else
			{
				pubButtonList[x].SetAsSelected(false);
			}
		}
		
		// Fallback when slot 0 is missing or empty: the first button is selected, so pubButtonList
		// needs at least one entry. If slot 0 holds an id that no button has, nothing is selected.
		if(equippedPubs.Length <= 0 || string.IsNullOrEmpty(equippedPubs[0]))
		{
			SelectedPubButton = pubButtonList[0];
			pubinfo.DisplayedPub = pubButtonList[0].GachaponId;
			pubButtonList[0].SetAsSelected(true);
		}

		AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.Bubblepedia,AnalyticsManager.GetInstance().GetAnalytics().lastScreenType);
    }

    void Start()
    {
		// Puts the preloaded GetGold screen in gold mode and hands it this screen.
		uGetGoldScreen panel = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
		panel.SetPanelToGold();
		panel.SetIsInBubblepedia(this);
		UpdateUpgradeButtons();
		BCTransitionHandler.Instance.HideActiveScreen();
		
		// The intro tutorial is looked up only in the bubblepedia scene and only until it is
		// marked complete. It starts only if CheckForTutorial made one active.
		if( TutorialSpecialConditions.IsBubblePediaScene() && !PlayerProfile.GetInstance().IsTutorialComplete("IntroduceBubblePediaScene"))
		{
			TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP,"IntroduceBubblePediaScene");
			if( TutorialSystem.Instance.HasActiveTutorial)
			{
				TutorialSystem.Instance.StartTutorial(null);
			}			
		}
    }

	private void Initialize()
	{
		// Takes a copy, so the Contains checks below work on a snapshot of the profile's list.
		gachaponInInv = new List<string>(PlayerProfile.GetInstance().GetListOfPubInInventory());
		
		// Hides all three action buttons. UpdateUpgradeButtons later shows the right one for the
		// selection.
		goSpeedUpButt.SetActive(false);
		goUpgradeButt.SetActive(false);
		goCompleteEvolutionButt.SetActive(false);
		
		equippedPubs = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();
		for(int x = 0; x < pubButtonList.Count; ++x)
		{
			string gachaponId = pubButtonList[x].GachaponId;
			pubButtonList[x].Initialize();
			
			// Check if there is any upgrades waiting to be completed
			if( gachaponInInv.Contains(gachaponId))
			{
				// Derives a mutually exclusive state. With time > 0 the pub is upgrading. With
				// time <= 0 and not available it is ready to evolve. With time <= 0 and available
				// it is unlocked. For example, 90 seconds left gives upgrading, and 0 seconds on
				// an unavailable pub gives ready to evolve.
				float timeRemaining = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(gachaponId);
				bool isAvailable = PlayerProfile.GetInstance().IsPubAvailable(gachaponId);
				
				pubButtonList[x].isReadyToEvolve = !isAvailable && timeRemaining <= 0;
				pubButtonList[x].isUpgrading = !pubButtonList[x].isReadyToEvolve && timeRemaining > 0f;
				
				if( pubButtonList[x].isReadyToEvolve && !pubButtonList[x].isUpgrading)
				{
					pubButtonList[x].SetAsReadyToEvolve();
				}
				else if(pubButtonList[x].isUpgrading && !pubButtonList[x].isReadyToEvolve)
				{
					pubButtonList[x].SecondsRemainingInUpgrade = timeRemaining;
					pubButtonList[x].SetAsUpgrading();
				}
				else
				{
					pubButtonList[x].SetAsUnlocked();
				}
			}
			else
			{
				pubButtonList[x].SetAsLocked();
			}
		}
	}

	public void	UpdateUpgradeButtons()
	{
		// Nothing to show until a button has been selected.
		if( SelectedPubButton == null)
			return;
		
		// A level below zero reaches the not-yet-unlocked branch further down.
		int	level	= PlayerProfile.GetInstance().GetGachaponLevel(SelectedPubButton.GachaponId);
		
		goMaxLevel.SetActive(false);
		goNotYetUnlocked.SetActive(false);
		
		DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(SelectedPubButton.GachaponId);
		// At or above maxLevel every action is hidden and only the max-level marker stays.
		if(level >= gachaponData.maxLevel)
		{
			// Max level
			goSpeedUpButt.SetActive(false);
			goUpgradeButt.SetActive(false);
			goCompleteEvolutionButt.SetActive(false);
			upgradePriceLabel.text = "MAX LEVEL!";
			
			goMaxLevel.SetActive(true);
			
			warningPanel.SetActive(false);
		}
		else
		{
			// The timer comes from PlayerProfile, not from the button, so a running upgrade always
			// shows speed-up first.
			float	timeRemaining	= PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(SelectedPubButton.GachaponId);
			bool	isUpgrading		= timeRemaining > 0.0f;
			if (isUpgrading == true)
			{
				goSpeedUpButt.SetActive(true);
				goUpgradeButt.SetActive(false);
				goCompleteEvolutionButt.SetActive(false);
				
				warningPanel.SetActive(false);
				// Priced once here. While the button is upgrading, Update reprices it every frame
				// from the button's own seconds.
				speedUpPriceLabel.text	= DCBuildSpeedUpScreen.GetGoldCostFromRemaingingTime(timeRemaining).ToString();
			}
			else
			{
				// This flag is stored on the button. Initialize and the SpeedUp callback set it,
				// not this method.
				bool isReadyToEvolve = SelectedPubButton.isReadyToEvolve;
				if( isReadyToEvolve)
				{
					goCompleteEvolutionButt.SetActive(true);
					goSpeedUpButt.SetActive(false);
					goUpgradeButt.SetActive(false);
					warningPanel.SetActive(false);
				}
				else
				{
					// The mana requirement is indexed by the current level, clamped to the list.
					// For example, level 5 with 3 entries reads index 2.
					int nextLevelIndex	= Mathf.Clamp(level, 0, gachaponData.chargeUpTime.Count-1);
					if( level < 0)
					{
						goCompleteEvolutionButt.SetActive(false);
						goSpeedUpButt.SetActive(false);
						goUpgradeButt.SetActive(false);
						goNotYetUnlocked.SetActive(true);
						warningPanel.SetActive(false);
					}
					else if(PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana < gachaponData.chargeUpTime[nextLevelIndex])
					{
						goCompleteEvolutionButt.SetActive(false);
						goSpeedUpButt.SetActive(false);
						goUpgradeButt.SetActive(false);
						goNotYetUnlocked.SetActive(false);
						warningPanel.SetActive(true);
						// Example: a requirement of 12 with maxMana 9 gives 3, shown as "YOU NEED
						// 3 MORE BUBBLES TO UPGRADE."
						int bubblesMissing	= gachaponData.chargeUpTime[nextLevelIndex] - PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana;
						if(bubblesMissing == 1)
						{
							warningLabel.text	= "YOU NEED " + bubblesMissing + " MORE BUBBLE TO UPGRADE.";
						}
						else
						{
							warningLabel.text	= "YOU NEED " + bubblesMissing + " MORE BUBBLES TO UPGRADE.";
						}
					}
					else
					{
						goCompleteEvolutionButt.SetActive(false);
						goSpeedUpButt.SetActive(false);
						goUpgradeButt.SetActive(true);
						warningPanel.SetActive(false);
						
						// The pearl cost uses level - 1, clamped. Level 1 reads index 0, and level
						// 0 is also clamped to index 0.
						int upgradeIndex	= Mathf.Clamp(level - 1, 0, gachaponData.pearlUpgradeCost.Count - 1);
						upgradePriceLabel.text	= gachaponData.pearlUpgradeCost[upgradeIndex].ToString();
					}
				}
			}
		}

		// Runs on every refresh that got past the null check, so the pearl counter follows
		// upgrades.
		UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
	}

	public void	OnSelectItem(uGachaInventoryItem pSelectedPub)
	{
		// Only the old button is deselected here. The new button's highlight is not set by this
		// method.
		if( SelectedPubButton != null)
		{
			SelectedPubButton.SetAsSelected(false);
		}
		// The info panel is updated before the property assignment, which then refreshes the
		// action buttons.
		pubinfo.DisplayedPub	= pSelectedPub.GachaponId;
		SelectedPubButton		= pSelectedPub as uGachaInventoryItem;
	}

	public void	CloseWindow()
	{
		// Tutorial gate: the action goes ahead when there is no tutorial system, no tutorial is
		// running, or the running tutorial accepts this screen and button name. OnButtonClick is
		// consulted only during a tutorial.
		if( TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen","CloseWindow"))
		)
		{
			// The map load is passed as a callback, so it runs only once the loading screen is
			// shown.
			BCTransitionHandler.Instance.ShowLoadingScreen(LoadAdventureMap);
		}
	}
	
	void LoadAdventureMap()
	{
		// Uses async loading when the license allows it, and a blocking load otherwise.
		if(Application.HasProLicense())
		{
			Application.LoadLevelAsync("AdventureMap_BC2");
		}
		else
		{
			Application.LoadLevel("AdventureMap_BC2");
		}
	}

	/// <summary>
	/// Speed up the current upgrade
	/// </summary>
	public void	SpeedUp()
	{
		if( TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen","SpeedUp"))
		)
		{
			DCGachaponData gachaponData	= DCGachaponDataManager.GetInstance().GetGachaponData(SelectedPubButton.GachaponId);
			
			// The cost uses the button's remaining seconds, the same value Update uses for the
			// label.
			int	goldCost	= DCBuildSpeedUpScreen.GetGoldCostFromRemaingingTime(SelectedPubButton.SecondsRemainingInUpgrade);
			// This is the share of time still remaining. For example, 30 seconds left of 120 gives
			// 25.
			int percentComplete	= Mathf.RoundToInt((SelectedPubButton.SecondsRemainingInUpgrade/SelectedPubButton.TotalUpgradeTimeInSeconds) * 100);
			// Identifies the level being reached. A pub at level 2 gives the id with the suffix
			// _3.
			int level	= PlayerProfile.GetInstance().GetGachaponLevel(SelectedPubButton.GachaponId) + 1;
			string pubSpeedUpId	= SelectedPubButton.GachaponId + "_" + level;
			
			// Gold is checked locally before the purchase. If it falls short, the GetGold screen
			// opens instead.
			if( PlayerProfile.GetInstance().GetGold() >= goldCost)
			{
				DCPurchasingHelper.BuyUpgradeSpeedup( goldCost, pubSpeedUpId, (success) =>
				{
					if(success)
					{
						// On success the wait time is cleared, the buttons are refreshed, the
						// button is marked ready to evolve, and the gold label is updated.
						PlayerProfile.GetInstance().RemovePubUpgradeWaitTime(SelectedPubButton.GachaponId);
						
						UpdateUpgradeButtons();
						SelectedPubButton.SetAsReadyToEvolve();
						UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());

						AnalyticsManager.GetInstance().GetAnalytics().PetUpgradeSpeedUp(pubSpeedUpId, percentComplete, goldCost);
					}
					else
					{
						Debug.LogError("Error completing upgrade speedup.");
					}
				});
			}
			else
			{
				uGetGoldScreen panel = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
				panel.SetPanelToGold();
				panel.SetIsInBubblepedia(this);
				uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
				UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
			}
		}
	}

	/// <summary>
	/// Start an upgrade
	/// </summary>
	public void	Upgrade()
	{
		if( TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen","Upgrade"))
		)
		{
			
			int	level		= PlayerProfile.GetInstance().GetGachaponLevel(SelectedPubButton.GachaponId);

			// Checking if enough pearls
			DCGachaponData gachaponData	= DCGachaponDataManager.GetInstance().GetGachaponData(SelectedPubButton.GachaponId);
			// The cost index here is level - 1 without clamping, so level 1 pays entry 0.
			int	pearlsNeededForUpgrade	= gachaponData.pearlUpgradeCost[level-1];
			// This is negative when the player can afford the upgrade. It is used only in the
			// not-enough-pearls branch.
			int pearlsShort				= pearlsNeededForUpgrade - PlayerProfile.GetInstance().Pearls;
			int levelAfterUpgrade		= level + 1;
			
			if( PlayerProfile.GetInstance().Pearls >= pearlsNeededForUpgrade)
			{
				// Both analytics calls run before the deduction, so PearlLoss records the balance
				// from before the spend.
				AnalyticsManager.GetInstance().GetAnalytics().DCPubUpgradeEvent(SelectedPubButton.GachaponId, levelAfterUpgrade, 0, pearlsNeededForUpgrade);
				
				// Pearl Loss Analytics
				AnalyticsManager.GetInstance().GetAnalytics().PearlLoss(pearlsNeededForUpgrade, SelectedPubButton.GachaponId+"_"+levelAfterUpgrade, PlayerProfile.GetInstance().Pearls);
				
				// The timer starts only after the pearls are taken, and the button's countdown is
				// then read back from the profile.
				PlayerProfile.GetInstance().Pearls -= pearlsNeededForUpgrade;
				PlayerProfile.GetInstance().StartPubUpgrade(SelectedPubButton.GachaponId);
				
				SelectedPubButton.SecondsRemainingInUpgrade	= PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(SelectedPubButton.GachaponId);
				SelectedPubButton.SetAsUpgrading();
				UpdateUpgradeButtons();
				UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());

			}
			else
			{
				// Display not enough pearls panel
				DCNotEnoughPearls npPanel = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("NotEnoughPearls") as DCNotEnoughPearls;
				npPanel.IsInBubblepedia = true;
				// Prices only the missing pearls in gold. The panel handles the purchase and
				// reports through the callbacks below.
				int	goldCost	= DCBuildSpeedUpScreen.GetGoldCostForMissingPearls(pearlsShort, true);	
				npPanel.Initialize(goldCost, pearlsShort, SelectedPubButton.GachaponId+"_"+levelAfterUpgrade, 
					(success) => 
					{
						if(success)
						{
							// On a successful purchase, all remaining pearls are logged as spent
							// and set to zero, because the gold covered the shortfall. The upgrade
							// then starts as in the affordable branch.
							AnalyticsManager.GetInstance().GetAnalytics().PearlLoss(PlayerProfile.GetInstance().Pearls, SelectedPubButton.GachaponId+"_"+levelAfterUpgrade, PlayerProfile.GetInstance().Pearls);
							PlayerProfile.GetInstance().Pearls	= 0;
							AnalyticsManager.GetInstance().GetAnalytics().DCPubUpgradeEvent(SelectedPubButton.GachaponId, levelAfterUpgrade, goldCost, 0);
							
							PlayerProfile.GetInstance().StartPubUpgrade(SelectedPubButton.GachaponId);
							SelectedPubButton.SecondsRemainingInUpgrade	= PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(SelectedPubButton.GachaponId);
							SelectedPubButton.SetAsUpgrading();
							UpdateUpgradeButtons();
						}
						// The gold label is refreshed whether or not the purchase succeeded, and
						// also on cancel.
						UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
					}, 
					() =>
					{	// Cancel
						UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
					});
				uGUIScreenManager.GetInstance().AnimationSafeShow("NotEnoughPearls");
			}
		}
	}

	/// <summary>
	/// Complete an upgrade
	/// </summary>
	public void	Evolve()
	{
		if( TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen","Evolve"))
		)
		{
			// All of the completion work happens inside the loading-screen callback, just before
			// the evolution scene loads.
			BCTransitionHandler.Instance.ShowLoadingScreen(
				()=>{
				
					// Static field that passes the evolving pub's id to the evolution scene.
					DCEvolutionScreen.pubIdToEvolve = SelectedPubButton.GachaponId;
					
					// The order is: complete the upgrade in the profile, reset and unlock the
					// button, refresh the buttons, auto-equip, then load the scene.
					PlayerProfile.GetInstance().CompletePubUpgrade(SelectedPubButton.GachaponId);
					SelectedPubButton.Initialize();
					SelectedPubButton.SetAsUnlocked();
					
					UpdateUpgradeButtons();
					
					EquipPubIfTheresAFreeSlot(SelectedPubButton.GachaponId);
					
					if(Application.HasProLicense())
					{
						Application.LoadLevelAsync(EVOLUTION_SCREEN);
					}
					else
					{
						Application.LoadLevel(EVOLUTION_SCREEN);
					}
				});
			// Runs immediately, before the deferred callback above.
			UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
		}
	}
	
	/// <summary>
	/// If there's a slot available, this will equip the newly unlocked
	/// gachapon to a slot
	/// </summary>
	private void	EquipPubIfTheresAFreeSlot(string pubId)
	{
		// The local list shadows the equippedPubs field and is read fresh from the profile.
		List<string>	equippedPubs	= new List<string>(PlayerProfile.GetInstance().GetCurrentlyEquippedPubs());
		if( equippedPubs.Contains(pubId))
			return;
		
		// The first empty slot is reused. Otherwise the pub is appended while fewer entries exist
		// than unlocked slots. If neither applies, the unchanged array is saved again.
		if( equippedPubs.Contains(string.Empty)) // Equip on the made empty slot since unequipping puts an empty string at the slot
		{
			int emptyIndex 		= equippedPubs.IndexOf(string.Empty);
			equippedPubs[emptyIndex]	= pubId;
		}
		else if(equippedPubs.Count < PlayerProfile.GetInstance().GetNumberOfPubSlots())
		{
			equippedPubs.Add(pubId);
		}
		
		PlayerProfile.GetInstance().SetEquippedGachapon(equippedPubs.ToArray());
		PlayerProfile.GetInstance().Save();
	}

	void	Update()
	{
		// Repriced every frame while the selection is upgrading, so the label follows the
		// countdown.
		if( SelectedPubButton != null && SelectedPubButton.isUpgrading)
		{
			speedUpPriceLabel.text	= DCBuildSpeedUpScreen.GetGoldCostFromRemaingingTime(SelectedPubButton.SecondsRemainingInUpgrade).ToString();
		}

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape is ignored while the not-enough-pearls panel is displayed, so it does not
			// close the screen behind it.
			DCNotEnoughPearls panel = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("NotEnoughPearls") as DCNotEnoughPearls;
			if( panel.IsDisplayed)
			{
				return;
			}
			
			CloseWindow();
		}
	}

	public void	OnWarningTapped()
	{
		if( TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uInventoryScreen","OnWarningTapped"))
		)
		{
			uGetGoldScreen panel = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			// Opens GetGold in items mode, where SpeedUp uses gold mode.
			panel.SetPanelToItems();
			panel.SetIsInBubblepedia(this);
			uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
		}
	}

	#region DEBUG PURPOSES
	/// <summary>
	/// Debug helper that grants gold equal to the first COST_PER_SLOT entry and refreshes the gold
	/// label.
	/// </summary>
	public void	RewardWithGoldFromEventSlot()
	{
		int previousGold	= PlayerProfile.GetInstance().GetGold();
		PlayerProfile.GetInstance().DebugGiveGold(GameConstants.COST_PER_SLOT[0]);
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}

	/// <summary>
	/// Debug helper that grants gold equal to the first COST_PER_MANA entry.
	/// </summary>
	public void	RewardWithGoldFromEventMana()
	{
		int previousGold	= PlayerProfile.GetInstance().GetGold();
		PlayerProfile.GetInstance().DebugGiveGold(GameConstants.COST_PER_MANA[0]);
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}
	#endregion
}
