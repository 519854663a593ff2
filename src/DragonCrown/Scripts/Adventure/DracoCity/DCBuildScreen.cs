/*
 * Runs the build panel for one map structure, which is paid for with pearls or, when pearls fall
 * short, with gold. StructureData must be set before the screen opens, because UpdateDisplay and
 * both build methods read it. A successful build goes through BuildStructure, which stores the
 * finish time, saves the profile, refreshes the structure on the map and updates the HUD, and then
 * MapHUD is shown. Being short of pearls swaps the main panel for a second panel that gives the
 * gold price. Each button handler runs only if no tutorial is active or the active tutorial
 * accepts that click.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using UnityEngine.UI;
using DracoRelics;
public class DCBuildScreen : uGUIScreen
{
	[SerializeField]
	private DCStructureData structureData;

	[SerializeField]
	private DCMapResourcesController mapResourcesController;

	[SerializeField]
	private Image structureSilhouette;

	[SerializeField]
	private Text pearlCost;

	[SerializeField]
	private Text goldCost;

	[SerializeField]
	private RectTransform mainPanel;

	[SerializeField]
	private Vector2 mainHideOffsetMin;

	[SerializeField]
	private Vector2 mainHideOffsetMax;
	
	[SerializeField]
	private RectTransform notEnoughPearl;

	[SerializeField]
	private Vector2 topHideOffsetMin;

	[SerializeField]
	private Vector2 topHideOffsetMax;

	[SerializeField]
	private Text pearlsText;
	
	[SerializeField]
	private Text goldText;
	
	[SerializeField]
	private Text pearlsMissing;

	/// <summary>
	/// Write-only. Setting it redraws the cost text right away, so a screen that is already open
	/// shows the new structure.
	/// </summary>
	public DCStructureData StructureData
	{
		set
		{
			this.structureData = value;
			UpdateDisplay();
		}
	}

	/// <summary>
	/// When nothing is assigned, the first read searches the scene for a DCMapResourcesController
	/// and keeps it for later reads.
	/// </summary>
	public DCMapResourcesController MapResourcesController
	{
		get{
			if(mapResourcesController == null)
			{
				mapResourcesController = GameObject.FindObjectOfType(typeof(DCMapResourcesController)) as DCMapResourcesController;
			}
			return mapResourcesController;
		}
		set
		{
			mapResourcesController = value;
		}
	}

	/// <summary>
	/// A positive cost shows as "owned/needed", so 3 pearls against a cost of 10 shows "3/10". A
	/// cost of zero or less shows only the cost.
	/// </summary>
	private void UpdateDisplay()
	{
		if(structureData.pearlCost > 0)
		{
			pearlCost.text = PlayerProfile.GetInstance().Pearls +"/"+ structureData.pearlCost.ToString();
		}
		else
		{
			pearlCost.text = structureData.pearlCost.ToString();
		}
		Debug.LogError("TODO: Update silhouette sprite");
	}

	public void BuildUsingResources()
	{
		// The check passes when there is no tutorial system, when no tutorial is running, or when
		// the running tutorial accepts this button by screen and method name.
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildScreen", "BuildUsingResources")))
		{
			int pearlCost = structureData.pearlCost;

			if(PlayerProfile.GetInstance().Pearls >= pearlCost)
			{
				// Logged before the deduction, so the analytics call receives the balance as it
				// was before paying.
				AnalyticsManager.GetInstance().GetAnalytics().
					PearlLoss(pearlCost, structureData.structureId, PlayerProfile.GetInstance().Pearls);
				
				// The deduction comes before BuildStructure because that method saves the profile,
				// so the save includes the spent pearls.
				PlayerProfile.GetInstance().Pearls -= pearlCost;
				BuildStructure();

				AnalyticsManager.GetInstance().GetAnalytics().DCCreateStructureEvent(structureData.structureId, 0, pearlCost);
				uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
			}
			else
			{
				// For a cost of 10 with 3 owned this gives 7, and GetGoldCostForMissingPearls(7)
				// returns 2. That gold price is placed on the panel before it slides in.
				int missingPearls = pearlCost - PlayerProfile.GetInstance().Pearls;
				pearlsMissing.text = "You need "+missingPearls+" more pearls!";
				goldCost.text = DCBuildSpeedUpScreen.GetGoldCostForMissingPearls(missingPearls).ToString();
				ShowNotEnoughResources();
			}
		}
	}

	/// <summary>
	/// Hides the main panel without its completion callback, so the screen stays open while the
	/// shortfall panel slides to zero offsets.
	/// </summary>
	private void ShowNotEnoughResources()
	{
		HideAnimation(false);
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", Vector2.zero);
		parms.Prop("offsetMin", Vector2.zero);
		parms.Ease(EaseType.EaseOutBack);
		HOTween.To(notEnoughPearl, 0.3f, parms);
	}

	/// <summary>
	/// Reverses ShowNotEnoughResources. The shortfall panel returns to its top hidden offsets and
	/// the main panel comes back without firing OnShowCompleted.
	/// </summary>
	public void HideNotEnoughResources()
	{
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", topHideOffsetMax);
		parms.Prop("offsetMin", topHideOffsetMin);
		HOTween.To(notEnoughPearl, 0.3f, parms);
		ShowAnimation(false);
	}

	public void BuildUsingGold()
	{
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildScreen", "BuildUsingGold")))
		{
			// When the player already has enough pearls this is zero or negative, and the gold
			// price then falls to the minimum of 1.
			int missingPearls = structureData.pearlCost - PlayerProfile.GetInstance().Pearls;
			int goldCost = DCBuildSpeedUpScreen.GetGoldCostForMissingPearls(missingPearls);
			if(PlayerProfile.GetInstance().GetGold() >= goldCost)
			{
				DCPurchasingHelper.BuyStructureConstruction(
				goldCost, structureData.structureId, (success) => {
					if(success)
						{
						// Gold covers only the shortfall, so every pearl the player holds is spent
						// as well. The full balance is logged as lost, and then pearls are set to
						// zero.
						AnalyticsManager.GetInstance().GetAnalytics().PearlLoss(PlayerProfile.GetInstance().Pearls, structureData.structureId, PlayerProfile.GetInstance().Pearls);
						PlayerProfile.GetInstance().Pearls = 0;
						BuildStructure();

						AnalyticsManager.GetInstance().GetAnalytics().DCCreateStructureEvent(structureData.structureId, goldCost, 0);
						uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
						}
					else
						{
						Debug.LogError("Map Gold Purchase failed!");
						}
				});
			}
			else
			{
				// Not enough gold opens the GetGold screen on its gold panel and has it return to
				// MapHUD.
				var screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
				screen.SetPanelToGold();
				screen.SetScreenToOpen("MapHUD");
				uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
			}
		}
	}

	private void BuildStructure()
	{
		// The finish time is local time plus the build duration, and the profile keeps it per
		// structure id.
		DateTime lDT = System.DateTime.Now.AddSeconds(structureData.buildTimeInSeconds);
		PlayerProfile.GetInstance().SetStructureBuildStatus(structureData.structureId, lDT);
		PlayerProfile.GetInstance().Save();
		MapResourcesController.RefreshStructure(structureData.structureId);

		var mapHud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
        mapHud.UpdateGoldCount();
		mapHud.UpdatePearls();
	}

	/// <summary>
	/// Stretches the screen to fill its parent and slides the main panel in. UpdateDisplay runs
	/// again so the pearl count is current.
	/// </summary>
	public override void EntranceAnimation()
	{
		isAnimating = true;

		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot = new Vector2(0.5f, 0.5f);

		ShowAnimation(true);
		UpdateDisplay();
	}

	private void ShowAnimation(bool triggerOnComplete)
	{
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", Vector2.zero);
		parms.Prop("offsetMin", Vector2.zero);
		parms.Ease(EaseType.EaseOutBack);
		if(triggerOnComplete)
		{
			parms.OnComplete(OnShowCompleted);
		}
		HOTween.To(mainPanel, 0.5f, parms);
	}

	/// <summary>
	/// Hides the main panel with the completion callback. At the same time the shortfall panel
	/// moves back to its hidden offsets, in case it was showing.
	/// </summary>
	protected override void ExitAnimation()
	{
		isAnimating = true;
		
		HideAnimation(true);

		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", topHideOffsetMax);
		parms.Prop("offsetMin", topHideOffsetMin);
		HOTween.To(notEnoughPearl, 0.3f, parms);

	}

	private void HideAnimation(bool triggerOnComplete)
	{
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", mainHideOffsetMax);
		parms.Prop("offsetMin", mainHideOffsetMin);
		parms.Ease(EaseType.EaseOutBack);
		if(triggerOnComplete)
		{
			parms.OnComplete(OnHideCompleted);
		}
		HOTween.To(mainPanel, 0.5f, parms);
	}

	public void OnCloseClicked()
	{
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildScreen", "OnCloseClicked")))
		{
			this.Hide();
			uGUIScreenManager.GetInstance().Show("MapHUD", false);
		}
	}

	protected override void OnBackButtonPressed()
	{
		OnCloseClicked();
	}

}
