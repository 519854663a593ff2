using System;
using UnityEngine;
using UnityEngine.UI;

public class DCNotEnoughPearls : uGUIScreen
{
	[SerializeField]
	private Text pearlsShortText;
	[SerializeField]
	private Text goldCostText;

	private bool isInBubblepedia;
	private int goldCost;
	private string purchaseId;
	private Action<bool> onPurchase;
	private Action onCancel;

	public bool IsInBubblepedia
	{
		get { return isInBubblepedia; }
		set { isInBubblepedia = value; }
	}

	public void Initialize(int goldCost, int pearlsShort, string purchaseId, Action<bool> onPurchase, Action onCancel)
	{
		this.goldCost = goldCost;
		this.purchaseId = purchaseId;
		this.onPurchase = onPurchase;
		this.onCancel = onCancel;

		pearlsShortText.text = pearlsShort.ToString();
		goldCostText.text = goldCost.ToString();
	}

	public void OnBuyClicked()
	{
		if (PlayerProfile.GetInstance().GetGold() < goldCost)
		{
			uGetGoldScreen goldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			if (goldScreen != null)
			{
				goldScreen.SetPanelToGold();
				goldScreen.SetScreenToOpen("NotEnoughPearls");
			}
			uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
			return;
		}

		DCPurchasingHelper.BuyPubUpgrade(goldCost, purchaseId, (success) =>
		{
			Close();
			if (onPurchase != null)
			{
				onPurchase(success);
			}
		});
	}

	public void OnCancelClicked()
	{
		Close();
		if (onCancel != null)
		{
			onCancel();
		}
	}

	private void Close()
	{
		if (isInBubblepedia)
		{
			Hide();
		}
		else
		{
			uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
		}
	}

	protected override void OnBackButtonPressed()
	{
		OnCancelClicked();
	}
}
