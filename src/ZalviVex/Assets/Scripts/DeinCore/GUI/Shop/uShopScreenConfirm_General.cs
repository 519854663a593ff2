/*
 * Confirmation screen for buying a common or super egg draw. The shop screen picks the mode with
 * SetToPurchaseCommon or SetToPurchaseSuper before showing it, and Show sets the egg icon and info
 * to match that mode. Confirming first spends gold through DCPurchasingHelper and then starts the
 * draw. A successful draw stores the new id on EggHatchingScreenCommunicator and switches to the
 * EggHatching scene. A failed draw shows GachaponPurchaseFailed and gives back that mode's gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class uShopScreenConfirm : uGUIScreen {

	enum BuyMode { Common, Super };

	[SerializeField] EggIconUI eggIcon;
	[SerializeField] EggInfoUI eggInfo;

	/// <summary>
	/// Starts as Common, the enum's first value, so a screen shown without either setter confirms a
	/// common purchase.
	/// </summary>
	private BuyMode buyMode;

	protected override void Awake() {
		base.Awake();
		rectTransform = GetComponent<RectTransform>();
	}

	public override void Show() {
		base.Show();
		switch(buyMode)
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
	}

	void OnDestroy() {
		eggIcon = null;
		eggInfo = null;
	}
	
	public void OnConfirmClick()
	{
		PurchaseGachapon();
	}

	/// <summary>
	/// Runs after the gold purchase succeeds. It first flags super or common for the hatching
	/// scene, then starts the draw. AsyncPurchaseScreen stays up while the draw runs; if the draw
	/// call returns false, GachaponPurchaseFailed is shown at once.
	/// </summary>
	private void OnPurchaseGachaponComplete() {
		switch(buyMode) {
		case BuyMode.Common:
			EggHatchingScreenCommunicator.GetInstance().isSuperEgg = false;
			if(DCGachaponTransactionHelper.GetInstance().DrawCommonGachapon(GachaponDrawOnCompleteCallback)) {
				screenToOpen = "AsyncPurchaseScreen";
				uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			}
			else {
				screenToOpen = "GachaponPurchaseFailed";
				uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			}
			break;
		case BuyMode.Super:
			EggHatchingScreenCommunicator.GetInstance().isSuperEgg = true;
			if(DCGachaponTransactionHelper.GetInstance().DrawSuperGachapon(GachaponDrawOnCompleteCallback)){
				screenToOpen = "AsyncPurchaseScreen";
				uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			}
			else {
				screenToOpen = "GachaponPurchaseFailed";
				uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			}
			break;
		}
	}

	/// <summary>
	/// Gives back the same amounts the shop charges, 10 gold for common and 30 for super, after a
	/// draw fails.
	/// </summary>
	private void RefundGold() {
		switch(buyMode) {
		case BuyMode.Common:
			PlayerProfile.GetInstance().DebugGiveGold(10);
			break;
		case BuyMode.Super:
			PlayerProfile.GetInstance().DebugGiveGold(30);
			break;
		}

	}

	public void GachaponDrawOnCompleteCallback(bool isSuccess, string newGachapon) {

		// An empty id counts as a failure even when isSuccess is true.
		if(!(isSuccess) || (newGachapon == string.Empty)) {
			screenToOpen = "GachaponPurchaseFailed";
			uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			RefundGold();
			return;
		}

		TrackGachaPurchase(newGachapon, EggHatchingScreenCommunicator.GetInstance().isSuperEgg);
		EggHatchingScreenCommunicator.GetInstance().GachaponId = newGachapon;
		SceneTransitionManager.ChangeScene("EggHatching", false);
	}



	public void OnCancelClick()
	{
		screenToOpen = "ShopScreen";
		uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
	}

	public void SetToPurchaseCommon(){
		buyMode = BuyMode.Common;
	}

	public void SetToPurchaseSuper(){
		buyMode = BuyMode.Super;

	}

	/// <summary>
	/// A failed gold purchase sends the player to the GetGold screen instead of drawing.
	/// </summary>
	private void PurchaseGachapon(){
		DCPurchasingHelper.BuyGachapon(buyMode == BuyMode.Super, success => {
			if(success) {
				OnPurchaseGachaponComplete();
			}
			else {
				OnGoldClicked();
			}
		});
	}
	
	
	private void TrackGachaPurchase(string gachaID, bool isSuperEgg) {

		DCGachaponData _data = DCGachaponDataManager.GetInstance().GetGachaponData(gachaID);

		DCActivityFeedHelper.GetInstance().GachaObtained();
	}

	public void OnGoldClicked() {
		screenToOpen = "GetGold";
		uGetGoldScreen _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
		if(_ui != null) {
			_ui.SetScreenToOpen("ShopScreen");
		}
		uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
	}

}
