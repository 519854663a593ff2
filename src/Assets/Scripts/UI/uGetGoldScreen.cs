using System;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class uGetGoldScreen : uGUIScreen
{
	[SerializeField]
	private GameObject goldPanel;
	[SerializeField]
	private GameObject itemsPanel;
	[SerializeField]
	private GameObject manaItem;
	[SerializeField]
	private Text manaPriceText;
	[SerializeField]
	private GameObject slotItem;
	[SerializeField]
	private Text slotPriceText;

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
		DCPlayerSaveData data = PlayerProfile.GetInstance().GetPlayerSavedData().Data;
		ShowItemPrice(manaItem, manaPriceText, GameConstants.COST_PER_MANA, data.maxMana - GameConstants.MIN_MANA_COUNT);
		ShowItemPrice(slotItem, slotPriceText, GameConstants.COST_PER_SLOT, data.extraPUBSlot);
	}

	private void ShowItemPrice(GameObject item, Text priceText, int[] prices, int bought)
	{
		item.SetActive(bought < prices.Length);
		if (bought < prices.Length)
		{
			priceText.text = prices[bought].ToString();
		}
	}

	public void BuyMoreMana()
	{
		DCPlayerSaveData data = PlayerProfile.GetInstance().GetPlayerSavedData().Data;
		DCPurchasingHelper.BuyMoreManaWhichIProbablyWontFillToMax(GameConstants.COST_PER_MANA[data.maxMana - GameConstants.MIN_MANA_COUNT], data.maxMana + 1,
			success => OnItemBought(success, () => data.maxMana++));
	}

	public void BuyExtraPUBSlot()
	{
		DCPlayerSaveData data = PlayerProfile.GetInstance().GetPlayerSavedData().Data;
		DCPurchasingHelper.BuyExtraPUBSlotEvenIfICantUseThemAll(GameConstants.COST_PER_SLOT[data.extraPUBSlot], GameConstants.MIN_SLOT_COUNT + data.extraPUBSlot + 1,
			success => OnItemBought(success, () => data.extraPUBSlot++));
	}

	private void OnItemBought(bool success, Action addItem)
	{
		if (!success)
		{
			SetPanelToGold();
			return;
		}
		addItem();
		PlayerProfile.GetInstance().Save();
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
		SetPanelToItems();
		if (bubblepedia != null)
		{
			bubblepedia.UpdateUpgradeButtons();
		}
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
