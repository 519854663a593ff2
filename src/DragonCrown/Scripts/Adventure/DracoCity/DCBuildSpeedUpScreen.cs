/*
 * Shows how long a structure still needs to build and what finishing it now costs in gold. SetData
 * must be called with the structure's under-construction button first, because Update reads that
 * button every frame. Each frame removes deltaTime from RemainingTime, and the setter recomputes
 * the price and completes the build once when time runs out. The static pricing helpers are also
 * used by DCBuildScreen to turn a pearl shortfall into gold.
 */
using UnityEngine;
using Holoville.HOTween;
using DracoRelics;
using UnityEngine.UI;

public class DCBuildSpeedUpScreen : uGUIScreen
{
	private int goldCost;

	[SerializeField]
	private Text timeLeftLabel;

	[SerializeField]
	private Text goldPriceLabel;

	[SerializeField]
	private Vector3 resourcesPosition;

	[SerializeField]
	private DCUnderConstructionButton underConstButt;

	/// <summary>
	/// Keeps CompleteBuildNow to one call per opening while Update keeps pushing RemainingTime
	/// below zero. EntranceAnimation and SetData reset it.
	/// </summary>
	private bool invokedBuildComplete = false;

	private float remainingTime = 0;

	public float RemainingTime
	{
		get{ return remainingTime; }
		set
		{
			remainingTime = value;
			// The cast drops the fraction, so 149.7 seconds is priced as 149, which costs 1 gold.
			goldCost = GetGoldCostFromRemaingingTime((int)remainingTime);
			goldPriceLabel.text = goldCost.ToString();
			if(remainingTime <= 0 && !invokedBuildComplete)
			{
				invokedBuildComplete = true;
				timeLeftLabel.text = "FINISHED!";
				// The arguments 1 here and 0 in the paid speed-up tell the button which way the
				// build was completed.
				underConstButt.CompleteBuildNow(true, 1);
                uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
			}
		}
	}
	
	public override void EntranceAnimation()
	{
		isAnimating = true;
		invokedBuildComplete = false;
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMax = hideOffsetMax;
		rectTransform.offsetMin = hideOffsetMin;
		rectTransform.pivot = new Vector2(0.5f, 0.5f);


		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", Vector2.zero);
		parms.Prop("offsetMin", Vector2.zero);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnShowCompleted);
		HOTween.To(rectTransform, 0.5f, parms);
	}

	protected override void ExitAnimation()
	{
		isAnimating = true;
		
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", hideOffsetMax);
		parms.Prop("offsetMin", hideOffsetMin);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnHideCompleted);
		HOTween.To(rectTransform, 0.5f, parms);
	}

	public override void Show ()
	{
		base.Show ();
	}

	public void SetData(DCUnderConstructionButton underConstButton)
	{
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
		invokedBuildComplete = false;
		underConstButt = underConstButton;
		// Assigning through the property, not the field, sets the gold price and label right away.
		RemainingTime = PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(underConstButton.GetStructureData().structureId);
	}

    protected override void Update()
    {
        base.Update();
		timeLeftLabel.text = underConstButt.GetTimeString();

        RemainingTime -= Time.deltaTime;
    }

	public void SpeedUpConstructionPls()
	{
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildSpeedUpScreen", "SpeedUpConstructionPls")))
		{
        // goldCost is the price the RemainingTime setter computed last, so the player pays the
        // price on the label.
        if(PlayerProfile.GetInstance().GetGold() >= goldCost)
			{
				var strucDat = underConstButt.GetStructureData();
				DCPurchasingHelper.BuyConstructionSpeedUp( goldCost, strucDat.structureId, (success) => {
					if(success)
						{
							// speed up!!!!
							underConstButt.CompleteBuildNow(Mathf.FloorToInt(remainingTime) <= 0, 0);

							// This is the share of the full build time that was skipped. For 900
							// seconds left of 3600 it is 25.
							var percentageReduced = Mathf.RoundToInt(remainingTime / (float)strucDat.buildTimeInSeconds * 100f);
							AnalyticsManager.GetInstance().GetAnalytics().DCStructureSpeedUpEvent(strucDat.structureId, percentageReduced, goldCost);

							var mapHud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
							mapHud.UpdateGoldCount();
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
				var screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
				screen.SetPanelToGold();
				screen.SetScreenToOpen("MapHUD");
				uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
			}
		}
	}

	public void OnCloseClicked()
	{
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial ||
		   (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildSpeedUpScreen", "OnCloseClicked")))
		{
			this.Hide();
			uGUIScreenManager.GetInstance().Show("MapHUD", false);
		}
	}

	protected override void OnBackButtonPressed()
	{
		OnCloseClicked();
	}

	/// <summary>
	/// Under an hour, each started 150 seconds costs 1 gold: 1000 seconds gives 6 plus 1 for the
	/// remainder, so 7, and 300 gives 2. Any time from 3600 to 7199 seconds costs 24. From two
	/// hours on, each extra hour adds 1, plus 1 more if the time is not a multiple of 150: 9000
	/// gives 25 and 9100 gives 26. A remaining time of zero costs 0.
	/// </summary>
	public static int GetGoldCostFromRemaingingTime(float pRemainingTimeInSeconds)
	{
		int goldCost = 0;
		
		int hours = Mathf.RoundToInt(pRemainingTimeInSeconds) / 3600;
		
		if(hours < 1)
		{
			goldCost = Mathf.RoundToInt(pRemainingTimeInSeconds) / 150;
			if(pRemainingTimeInSeconds % 150 > 0)
			{
				goldCost++;
			}
			return goldCost;
		}
		else if(hours == 1)
		{
			goldCost = 24;
			return goldCost;
		}
		else if(hours > 1)
		{
			goldCost = 24;
			hours -= 1;
			goldCost += hours;
			
			if(pRemainingTimeInSeconds % 150 > 0)
			{
				goldCost++;
			}
			return goldCost;
		}
		return 1;
	}


	/// <summary>
	/// The price is 1 gold per 4 missing pearls, and never less than 1. The extra gold for a
	/// remainder applies only above 4 pearls: 3 or 4 cost 1, 5 costs 2, 8 costs 2 and 10 costs 3. A
	/// negative shortfall costs 1.
	/// </summary>
	public static int GetGoldCostForMissingPearls(int pMissingPearls, bool unusedFlag = true)
	{
		int pearlToGo = 4;
		int goldCost = pMissingPearls/pearlToGo;
		if(goldCost <= 0)
		{
			goldCost = 1;
		}
		if(pMissingPearls > 4 && pMissingPearls % pearlToGo > 0)
		{
			goldCost++;
		}
		return goldCost;
	}
}
