/*
 * Main shop screen. Show writes the fixed prices, 10 for common and 30 for super, and the player's
 * current gold into labels. Both buy buttons run the same ordered checks. If every gachapon is
 * owned and maxed, a popup leads to InventoryScreen. If gold is below the price, the GetGold
 * screen opens. If the helper still allows that kind of draw, the confirm screen opens in that
 * mode. Otherwise a full popup appears. Before a target screen is shown, its loaded instance is
 * fetched to set where it returns to; that step is skipped when the instance isn't loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class uShopScreen : uGUIScreen {

    [SerializeField] private Text commonGoldCost = null;
    [SerializeField] private Text superGoldCost = null;
    [SerializeField] private Text playerGold = null;

    protected override void Awake() {
        base.Awake();
        rectTransform = GetComponent<RectTransform>();
    }

    public override void Show() {
        base.Show();
        //set price
        commonGoldCost.text = 10.ToString();
        superGoldCost.text = 30.ToString();
        playerGold.text = PlayerProfile.GetInstance().GetGold().ToString();
    }

    void OnDestroy() {
        commonGoldCost = null;
        superGoldCost = null;
        playerGold = null;
    }

    /// <summary>
    /// Passes through the helper's owned-and-maxed check, which both buy handlers test before
    /// anything else.
    /// </summary>
    public bool DoWeHaveAllGachapon() {
        return DCGachaponTransactionHelper.GetInstance().DoesPlayerHaveAllGachaponAndMaxedThem();
    }

    /// <summary>
    /// True when gold equals or exceeds the price. With 10 gold, a price of 10 passes and a price
    /// of 30 fails.
    /// </summary>
    bool CanPlayerPurchase(int priceToBuy) {
        //check currency
        int _playerGold = PlayerProfile.GetInstance().GetGold();
        if(_playerGold >= priceToBuy) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The order of checks matters. A player who owns and has maxed everything sees EggFullPopupAll
    /// even without enough gold. A player with 10 to 29 gold passes the gold check here but not in
    /// OnSuperClick.
    /// </summary>
    public void OnCommonClick() {

        //Check If Player has all gachapon AND Have most level
        if(DoWeHaveAllGachapon()) {
            screenToOpen = "EggFullPopupAll";
            uCommonPopup _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("EggFullPopupAll") as uCommonPopup;
            if(_ui != null) {
                _ui.SetScreenToOpen("InventoryScreen");
            }
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
        }
        // Check if player can purchase anything
        else if(!CanPlayerPurchase(10)) { // we're using common buy price because this is the lowest atm for any gachapon
            Debug.Log("Player does not have enough gold!");
            screenToOpen = "GetGold";
            uGetGoldScreen _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
            if(_ui != null) {
                _ui.SetScreenToOpen("ShopScreen");
            }
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
        }
        //Check if we can still purchase gachapon
        else if(DCGachaponTransactionHelper.GetInstance().CanStillPurchaseCommonGachapon()) {
            //set to purchase the eggs we purchased
            uShopScreenConfirm _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("ShopScreenConfirm") as uShopScreenConfirm;
            // When the confirm screen isn't loaded, no mode is set and it keeps its previous one,
            // which is Common at first.
            if(_ui != null) {
                _ui.SetToPurchaseCommon();
            }

            screenToOpen = "ShopScreenConfirm";
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);

        }
        // show popup if one or all gachapon is full
        else {
            // Reached when the helper refuses further common draws. This popup is set to return to
            // ShopScreen, not InventoryScreen.
            screenToOpen = "EggFullPopupCommon";
            uCommonPopup _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("EggFullPopupCommon") as uCommonPopup;
            if(_ui != null) {
                _ui.SetScreenToOpen("ShopScreen");
            }
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
        }


    }

    /// <summary>
    /// Same chain of checks as OnCommonClick, using the super price of 30, the super draw check,
    /// SetToPurchaseSuper and EggFullPopupSuper.
    /// </summary>
    public void OnSuperClick() {

        //Check If Player has all gachapon AND Have most level
        if(DoWeHaveAllGachapon()) {
            screenToOpen = "EggFullPopupAll";
            uCommonPopup _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("EggFullPopupAll") as uCommonPopup;
            if(_ui != null) {
                _ui.SetScreenToOpen("InventoryScreen");
            }
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
        }
        // Check if player can purchase anything
        else if(!CanPlayerPurchase(30)) {
            Debug.Log("Player does not have enough gold!");
            screenToOpen = "GetGold";
            uGetGoldScreen _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
            if(_ui != null) {
                _ui.SetScreenToOpen("ShopScreen");
            }
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
        }
        //Check if we can still purchase gachapon
        else if(DCGachaponTransactionHelper.GetInstance().CanStillPurchaseSuperGachapon()) {
            //set to purchase the eggs we purchased
            uShopScreenConfirm _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("ShopScreenConfirm") as uShopScreenConfirm;
            if(_ui != null) {
                _ui.SetToPurchaseSuper();
            }

            screenToOpen = "ShopScreenConfirm";
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);

        }
        // show popup if one or all gachapon is full
        else {
            screenToOpen = "EggFullPopupSuper";
            uCommonPopup _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("EggFullPopupSuper") as uCommonPopup;
            if(_ui != null) {
                _ui.SetScreenToOpen("ShopScreen");
            }
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
        }

    }

    /// <summary>
    /// Opens GetGold set to return to ShopScreen, the same steps the not-enough-gold branches take.
    /// </summary>
    public void OnGoldClick() {
        screenToOpen = "GetGold";
        uGetGoldScreen _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
        if(_ui != null) {
            _ui.SetScreenToOpen("ShopScreen");
        }
        uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);

    }

    /// <summary>
    /// Opens the gachapon list and sets it to return to ShopScreen.
    /// </summary>
    public void OnHelperListClick() {
        screenToOpen = "ShopScreenList";
        uShopScreenListUI _ui = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("ShopScreenList") as uShopScreenListUI;

        if(_ui != null) {
            _ui.SetScreenToOpen("ShopScreen");
        }

        uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);

    }

    /// <summary>
    /// Always goes to InventoryScreen and ignores screenToOpen.
    /// </summary>
    public void CloseWindow() {
        uGUIScreenManager.GetInstance().AnimationSafeShow("InventoryScreen");

    }

}
