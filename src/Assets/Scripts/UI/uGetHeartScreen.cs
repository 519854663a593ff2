using UnityEngine;
using UnityEngine.UI;

public class uGetHeartScreen : uGUIScreen
{
	[SerializeField]
	private Text refillCostText;

	private bool isInGame;

	public bool IsInGame
	{
		get { return isInGame; }
		set { isInGame = value; }
	}

	public override void Show()
	{
		base.Show();
		refillCostText.text = GameConstants.COST_FULLHEARTS_REFILL.ToString();
	}

	public void OnRefillClicked()
	{
		UserItemController hearts = UserItemHandler.GetInstance().Controller;
		int missingHearts = hearts.GetHeartSlotCount() - hearts.Hearts;
		if (missingHearts <= 0)
		{
			OnCloseClicked();
			return;
		}

		if (PlayerProfile.GetInstance().GetGold() < GameConstants.COST_FULLHEARTS_REFILL)
		{
			uGetGoldScreen goldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			if (goldScreen != null)
			{
				goldScreen.SetPanelToGold();
				goldScreen.SetScreenToOpen("GetMoreHearts");
			}
			uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
			return;
		}

		DCPurchasingHelper.BuyHeart(GameConstants.COST_FULLHEARTS_REFILL, missingHearts, (success) =>
		{
			if (success)
			{
				hearts.AddHeart((uint)missingHearts);
				UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
				if (DCMapCanvas.GetInstance() != null)
				{
					DCMapCanvas.GetInstance().StatusLayer.UpdateHearts();
				}
				OnCloseClicked();
			}
			else
			{
				Debug.Log("Heart refill purchase failed!");
			}
		});
	}

	public void OnCloseClicked()
	{
		uGUIScreenManager.GetInstance().AnimationSafeShow(string.IsNullOrEmpty(screenToOpen) ? "MapHUD" : screenToOpen);
	}

	protected override void OnBackButtonPressed()
	{
		OnCloseClicked();
	}
}
