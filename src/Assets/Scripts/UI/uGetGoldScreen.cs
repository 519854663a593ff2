using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class uGetGoldScreen : uGUIScreen
{
	[SerializeField]
	private GameObject goldPanel;
	[SerializeField]
	private GameObject itemsPanel;

	private bool isInGame;
	private uInventoryScreen bubblepedia;

	public bool IsInGame
	{
		get { return isInGame; }
	}

	public override void Show()
	{
		base.Show();
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}

	public void FlagInGame()
	{
		isInGame = true;
	}

	public void SetIsInBubblepedia(uInventoryScreen inventoryScreen)
	{
		bubblepedia = inventoryScreen;
	}

	public void SetPanelToGold()
	{
		goldPanel.SetActive(true);
		itemsPanel.SetActive(false);
	}

	public void SetPanelToItems()
	{
		goldPanel.SetActive(false);
		itemsPanel.SetActive(true);
	}

	public void BuyGoldPack(int packIndex)
	{
		GetGold.BuyPack(packIndex);
	}

	public void OnCloseClicked()
	{
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());

		if (bubblepedia != null)
		{
			Hide();
			return;
		}

		uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
	}

	protected override void OnBackButtonPressed()
	{
		OnCloseClicked();
	}
}
