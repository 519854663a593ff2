/*
 * Runs the confirm step for buying a common or super egg. ShopScreenUI picks the mode with
 * SetToPurchaseCommon or SetToPurchaseSuper before showing this panel, and Show sets up the egg
 * widgets for that mode. Confirm pays through DCPurchasingHelper.BuyGachapon, then starts a draw
 * through DCGachaponTransactionHelper. The draw's callback stores the new id in
 * EggHatchingScreenCommunicator and loads the EggHatching scene. A failed draw gives back the
 * mode's price and returns the player to ShopScreen. During the map tutorial, close and cancel do
 * nothing, and confirm works only at the FINISH_SCREEN_OPENING stage.
 */
using System;
using UnityEngine;

public class ShopScreenConfirmUI : DCUIComponent
{
	/// <summary>
	/// The mode picks the widget setup, which draw runs and how much gold is given back when the
	/// draw fails.
	/// </summary>
	enum BuyMode
	{
		Common,
		Super
	}

	#pragma warning disable 0649 //Inspector-assigned variables
	[SerializeField]
	private EggIconUI eggIcon;
	[SerializeField]
	private EggInfoUI eggInfo;
	[SerializeField]
	private TweenCreatorBundle tweenBundle;
	#pragma warning restore 0649
	/// <summary>
	/// Defaults to Common and keeps the last value set, so a Show with no earlier Set call shows
	/// the common egg.
	/// </summary>
	private BuyMode buyMode = BuyMode.Common;

	protected override void Awake()
	{
		base.Awake();
	}

	void OnDestroy()
	{
		tweenBundle.StopAllSequences();
		tweenBundle = null;
	}

	public override void Show()
	{
		// The icon and info widgets are set up before the panel is shown and tweened, so the SHOW
		// animation already plays with the chosen egg.
		switch (buyMode)
		{
		case BuyMode.Common:
			eggIcon.SetupAsCommon();
			eggInfo.SetupAsCommon();
			break;
		case BuyMode.Super:
			eggIcon.SetupAsSuper();
			eggInfo.SetupAsSuper();
			break;
		}

		base.Show();
		// When the SHOW tween ends, the tutorial resumes only at the FINISH_SCREEN_OPENING stage.
		tweenBundle.GetSequence("SHOW").BeginSequence(() =>
		{
			if (MapTutorial.Instance.IsInTutorial && EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress == ((int)TriggerPoints.FINISH_SCREEN_OPENING))
			{
				MapTutorial.Instance.CommenceTutorial();
			}
		});
	}
	
	// Called by button in inspector
	public void OnCloseClick()
	{
		// The panel cannot be dismissed while the map tutorial runs.
		if (MapTutorial.Instance.IsInTutorial)
		{
			return;
		}

		tweenBundle.GetSequence("HIDE").BeginSequence(() =>
		{
			DCUIManager.Instance.Show("ShopScreen");
			Hide();
		});
	}
	
	// Called by button in inspector
	public void OnConfirmClick()
	{
		// In the map tutorial, confirm is ignored at every stage except FINISH_SCREEN_OPENING. At
		// that stage it advances the tutorial and then carries on with the normal flow below.
		if (MapTutorial.Instance.IsInTutorial && EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress != ((int)TriggerPoints.FINISH_SCREEN_OPENING))
		{
			return;
		}
		else if (MapTutorial.Instance.IsInTutorial && EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress == ((int)TriggerPoints.FINISH_SCREEN_OPENING))
		{
			MapTutorial.Instance.ProgressTutorial();
		}
		
		// While the communicator's own tutorial flag is set, no purchase is made and the
		// EggHatching scene loads directly.
		if (EggHatchingScreenCommunicator.GetInstance().isInTutorial)
		{
			string newGachaponID = String.Empty;
			Debug.LogError("TODO: Hatching nothing!");
			EggHatchingScreenCommunicator.GetInstance().GachaponId = newGachaponID;
			
			SceneTransitionManager.ChangeScene("EggHatching", false);
		}
		else
		{
			PurchaseGachapon();
		}
	}
	
	/// <summary>
	/// Runs only after payment succeeds. isSuperEgg is written before the draw because
	/// GachaponDrawOnCompleteCallback reads it for tracking. A true return means the draw started
	/// and its result arrives in the callback. A false return gives the gold back right away. The
	/// panel hides in both cases.
	/// </summary>
	void OnPurchaseGachaponComplete()
	{
		tweenBundle.GetSequence("HIDE").BeginSequence(() =>
		{
			switch (buyMode)
			{
			case BuyMode.Common:
			{
				EggHatchingScreenCommunicator.GetInstance().isSuperEgg = false;
				if(DCGachaponTransactionHelper.GetInstance().DrawCommonGachapon(GachaponDrawOnCompleteCallback))
				{
					DCUIManager.Instance.Show( "AsyncronousPurchasingScreen" );
				}
				else
				{
					RefundGold();
					DCUIManager.Instance.Show("GachaponPurchaseFailedPopUp");
					DCUIManager.Instance.Show("ShopScreen");
				}
			}
			break;
			case BuyMode.Super:
			{
				EggHatchingScreenCommunicator.GetInstance().isSuperEgg = true;
				DCUIManager.Instance.Show( "AsyncronousPurchasingScreen" );
				if(DCGachaponTransactionHelper.GetInstance().DrawSuperGachapon(GachaponDrawOnCompleteCallback))
				{
					DCUIManager.Instance.Show( "AsyncronousPurchasingScreen" );
				}
				else
				{
					RefundGold();
					DCUIManager.Instance.Show("ShopScreen");
				}
			}
			break;
			}
			
			Hide();
		});
	}

	/// <summary>
	/// Adds back 10 gold for Common or 30 for Super, the same prices ShopScreenUI shows and checks.
	/// </summary>
	private void RefundGold()
	{
		switch(buyMode)
		{
		case BuyMode.Common:

			PlayerProfile.GetInstance().DebugGiveGold(10);
					break;
		case BuyMode.Super:

			PlayerProfile.GetInstance().DebugGiveGold(30);
					break;
		}

	}

	/// <summary>
	/// An unsuccessful draw or an empty id counts as failure: the shop and the failure popup are
	/// shown and the price is given back. On success the id goes to the communicator before the
	/// scene change, so EggHatching can read it.
	/// </summary>
	public void GachaponDrawOnCompleteCallback(bool isSuccess, string newGachapon)
    {
    	if (isSuccess == false || newGachapon == string.Empty)
    	{
			DCUIManager.Instance.Show("ShopScreen");
			DCUIManager.Instance.Show("GachaponPurchaseFailedPopUp");
			RefundGold();
    		return;
    	}
    	
    	TrackGachaPurchase(newGachapon, EggHatchingScreenCommunicator.GetInstance().isSuperEgg);
		EggHatchingScreenCommunicator.GetInstance().GachaponId = newGachapon;
		SceneTransitionManager.ChangeScene("EggHatching", false);
    }


	// Called by button in inspector
	public void OnCancelClick()
	{
		// Cancel acts the same as close, including the tutorial guard.
		if (MapTutorial.Instance.IsInTutorial)
		{
			return;
		}
		
		OnCloseClick();
	}

	public void SetToPurchaseCommon()
	{
		buyMode = BuyMode.Common;
	}
	
	public void SetToPurchaseSuper()
	{
		buyMode = BuyMode.Super;
	}
	

	/// <summary>
	/// If payment fails, this panel hides and ShopScreen's OnGoldClick opens the GetGold screen.
	/// OnGoldClick does nothing during the map tutorial.
	/// </summary>
	private void PurchaseGachapon()
	{
		DCPurchasingHelper.BuyGachapon(buyMode == BuyMode.Super, success =>
		{
			if (success)
			{
				OnPurchaseGachaponComplete();
				return;
			}
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				DCUIManager.Instance.Show("ShopScreen");
				Hide();
				((ShopScreenUI)DCUIManager.Instance.GetUIComponent("ShopScreen")).OnGoldClick();
			});
		});
	}
	
	private void TrackGachaPurchase(string gachaID, bool isSuperEgg)
	{
		DCGachaponData gacha = DCGachaponDataManager.GetInstance().GetGachaponData(gachaID);
		DCActivityFeedHelper.GetInstance().GachaObtained();
	}
}
