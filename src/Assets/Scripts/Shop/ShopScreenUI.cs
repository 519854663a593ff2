/*
 * Runs the main shop panel. Each Show refreshes the price and gold labels. Each button plays the
 * HIDE tween and, when it ends, sets up the next panel, shows it and hides this one. During the
 * map tutorial every button is blocked except common, which works only at the TRIGGER_SCREEN_CLOSE
 * stage.
 */
using UnityEngine;

public class ShopScreenUI : DCUIComponent
{
	#pragma warning disable 0649 //Inspector-assigned variables
	[SerializeField]
	private UILabel commonGoldCost;
	[SerializeField]
	private UILabel superGoldCost;
	[SerializeField]
	private UILabel playerGold;
	[SerializeField]
	private TweenCreatorBundle tweenBundle;
	#pragma warning restore 0649

	protected override void Awake()
	{
		base.Awake();
	}

	void OnDestroy()
	{
		commonGoldCost = null;
		superGoldCost = null;
		tweenBundle.StopAllSequences();
		tweenBundle = null;
	}

	public override void Show()
	{
		base.Show();
		// Runs on every Show, so the gold label reflects changes made elsewhere, such as gold
		// given back after a failed draw.
		Initialize();
		tweenBundle.GetSequence("SHOW").BeginSequence(() =>
		{
			// When the SHOW tween ends, the tutorial resumes only at the TRIGGER_SCREEN_CLOSE
			// stage.
			if (MapTutorial.Instance.IsInTutorial && EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress == ((int)TriggerPoints.TRIGGER_SCREEN_CLOSE))
			{
				MapTutorial.Instance.CommenceTutorial();
			}
		});
	}
	
	// Called by button in inspector
	public void OnCloseClick()
	{
		if (MapTutorial.Instance.IsInTutorial)
		{
			return;
		}
		
		tweenBundle.GetSequence("HIDE").BeginSequence(() =>
		{
			DCUIManager.Instance.Show("InventoryScreen");
			Hide();
		});
	}
	
	// Called by button in inspector
	public void OnCommonClick()
	{
		// In the tutorial, common works only at TRIGGER_SCREEN_CLOSE, where it also advances the
		// tutorial.
		if (MapTutorial.Instance.IsInTutorial && EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress != ((int)TriggerPoints.TRIGGER_SCREEN_CLOSE))
		{
			return;
		}
		else if (MapTutorial.Instance.IsInTutorial && EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress == ((int)TriggerPoints.TRIGGER_SCREEN_CLOSE))
		{
			MapTutorial.Instance.ProgressTutorial();
		}
		
		// The checks run in order: everything owned and maxed, then gold, then the common limit. A
		// player with 9 gold who has not maxed everything goes to GetGold.
		if (DoWeHaveAllGachapon())
		{
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				DCTweenBundledDCUIComponent dcUiComponent = DCUIManager.Instance.GetUIComponent( "EggFullPopupAll" ) as DCTweenBundledDCUIComponent;
				dcUiComponent.ReturningUi = "InventoryScreen";
				DCUIManager.Instance.Show("EggFullPopupAll");
				Hide();
			});
			return;
		}
		
		if(!CanPlayerPurchase(10))
		{
			Debug.Log("Player does not have enough gold!");
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				GetGold dcUiComponent = DCUIManager.Instance.GetUIComponent( "GetGold" ) as GetGold;
				dcUiComponent.returningUi = "ShopScreen";
				DCUIManager.Instance.Show("GetGold");
				Hide();
			});
		}
		else if(DCGachaponTransactionHelper.GetInstance().CanStillPurchaseCommonGachapon())
		{
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				// The mode must be set before Show, because ShopScreenConfirmUI.Show reads it to
				// set up its widgets.
				ShopScreenConfirmUI dcUiComponent = (ShopScreenConfirmUI)DCUIManager.Instance.GetUIComponent("ShopScreenConfirm");
				dcUiComponent.SetToPurchaseCommon();
				DCUIManager.Instance.Show("ShopScreenConfirm");
				Hide();
			});
		}
		else
		{
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				DCTweenBundledDCUIComponent dcUiComponent = DCUIManager.Instance.GetUIComponent( "EggFullPopupCommon" ) as DCTweenBundledDCUIComponent;
				dcUiComponent.ReturningUi = "ShopScreen";
				DCUIManager.Instance.Show("EggFullPopupCommon");
				Hide();
			});
		}
	}
	
	public bool DoWeHaveAllGachapon()
	{
		return DCGachaponTransactionHelper.GetInstance().DoesPlayerHaveAllGachaponAndMaxedThem();
	}

	// Called by button in inspector
	public void OnSuperClick()
	{
		// Unlike common, super is fully blocked during the map tutorial.
		if (MapTutorial.Instance.IsInTutorial)
		{
			return;
		}
		
		if (DoWeHaveAllGachapon())
		{
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				DCTweenBundledDCUIComponent dcUiComponent = DCUIManager.Instance.GetUIComponent( "EggFullPopupAll" ) as DCTweenBundledDCUIComponent;
				dcUiComponent.ReturningUi = "InventoryScreen";
				DCUIManager.Instance.Show("EggFullPopupAll");
				Hide();
			});
			return;
		}
		
		// Needs 30 gold, so 25 gold goes to GetGold and 30 passes.
		if(!CanPlayerPurchase(30))
		{
			Debug.Log("Player does not have enough gold!");
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				GetGold dcUiComponent = DCUIManager.Instance.GetUIComponent( "GetGold" ) as GetGold;
				dcUiComponent.returningUi = "ShopScreen";
				DCUIManager.Instance.Show("GetGold");
				Hide();
			});
		}
		else if(DCGachaponTransactionHelper.GetInstance().CanStillPurchaseSuperGachapon())
		{
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				ShopScreenConfirmUI dcUiComponent = (ShopScreenConfirmUI)DCUIManager.Instance.GetUIComponent("ShopScreenConfirm");
				dcUiComponent.SetToPurchaseSuper();
				DCUIManager.Instance.Show("ShopScreenConfirm");
				Hide();
			});
		}
		else
		{
			tweenBundle.GetSequence("HIDE").BeginSequence(() =>
			{
				DCTweenBundledDCUIComponent dcUiComponent = DCUIManager.Instance.GetUIComponent( "EggFullPopupSuper" ) as DCTweenBundledDCUIComponent;
				dcUiComponent.ReturningUi = "ShopScreen";
				DCUIManager.Instance.Show("EggFullPopupSuper");
				Hide();
			});
		}
	}
	
	/// <summary>
	/// ShopScreenConfirmUI also calls this after a failed payment.
	/// </summary>
	public void OnGoldClick()
	{
		if (MapTutorial.Instance.IsInTutorial)
		{
			return;
		}
		tweenBundle.GetSequence("HIDE").BeginSequence(() =>
		{
			GetGold dcUiComponent = DCUIManager.Instance.GetUIComponent( "GetGold" ) as GetGold;
			dcUiComponent.returningUi = "ShopScreen";
			DCUIManager.Instance.Show("GetGold");
			Hide();
		});
	}

	public void OnHelperListClick()
	{
		if (MapTutorial.Instance.IsInTutorial)
		{
			return;
		}
		
		tweenBundle.GetSequence("HIDE").BeginSequence(() =>
		{
			ShopScreenListUI dcUiComponent = DCUIManager.Instance.GetUIComponent( "ShopScreenList" ) as ShopScreenListUI;
			dcUiComponent.returningUi = "ShopScreen";
			DCUIManager.Instance.Show("ShopScreenList");
			Hide();
		});
	}

	private void Initialize()
	{
		// These fixed prices match the CanPlayerPurchase checks and the amounts
		// ShopScreenConfirmUI gives back.
		commonGoldCost.text = "" + 10;
		superGoldCost.text = "" + 30;
		playerGold.text = "" + PlayerProfile.GetInstance().GetGold();
	}
	
	private bool CanPlayerPurchase(int priceToBuy)
	{
		int currentGold = PlayerProfile.GetInstance().GetGold();
		// The check is inclusive, so exactly 10 gold allows a common purchase.
		return (currentGold >= priceToBuy);
	}
}
