/*
 * Shows one pet choice in the equipment window, using the portrait for the player's level of its
 * gachapon. Initialize runs on enable and, when no portrait is chosen yet, from the state setters.
 * It turns on one portrait and makes it the button's target graphic. The window sets one of three
 * states on each refresh: already equipped (blue tint), can be equipped, or locked (grey, button
 * disabled). An owned pet that is not available shows the upgrading overlay instead. Equip and
 * ShowInfo pass the id to the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DcPetEquipmentWindowPetButton : MonoBehaviour {

    [SerializeField]
    private string gachaponId;
    public string GachaponId {
        get { return gachaponId; }
    }

    [SerializeField]
    private GameObject alreadyEquippedOverlay;
    
    [SerializeField]
    private GameObject lockedOverlay;

    [SerializeField]
    private GameObject upgradingOverlay;
    
    [SerializeField]
    private List<Image> portraitImages;
    /// <summary>
    /// The portrait for the current level, chosen in Initialize and null until then.
    /// </summary>
    private Image activeImage;

    [SerializeField]
    private Button buttonObject;

    [SerializeField]
    private DcPetEquipmentWindow petEquipmentWindow;

    private bool isAlreadyEquipped;
    private int currentLevel;

    void OnEnable() {
        //find all current and initialize
        Initialize();
    }

    private void Initialize() {
        for (int i=0; i < portraitImages.Count; i++){
            portraitImages[i].gameObject.SetActive(false);
        }

        currentLevel = PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
        // Level 0 or below uses the first portrait, and level n uses element n-1, so level 3 needs
        // at least three portraits.
        if (currentLevel < 1){
            activeImage = portraitImages[0];
        }else{
            activeImage = portraitImages[currentLevel-1];
        }

        activeImage.gameObject.SetActive(true);
        buttonObject.targetGraphic = activeImage;
    }

    public void ShowInfo(){
        petEquipmentWindow.ShowInfo(gachaponId);
    }

    /// <summary>
    /// Equip the pet -> look for a method for modified slot
    /// </summary>
    public void Equip(){
        petEquipmentWindow.SetEquippedPet(gachaponId, activeImage.sprite);
    }

    //return the sprite its highlighted as
    public Sprite GetSprite(){
        // Initializes again so the sprite matches the level even if the level changed since the
        // button was enabled.
        Initialize();
        return activeImage.sprite;
    }

    /// <summary>
    /// Leaves buttonObject.enabled as the previous state set it.
    /// </summary>
    public void SetAlreadyEquipped(){
        if (activeImage == null){
            Initialize();
        }
        
        isAlreadyEquipped = true;
        alreadyEquippedOverlay.SetActive(true);
        lockedOverlay.SetActive(false);
        upgradingOverlay.SetActive(false);
        // 172/255 is about 0.67 on red and green, and with full blue this gives a blue tint.
        float color = 172f / 255f;
        activeImage.color = new Color(color, color, 1, 1);
    }
    
    public void SetLocked(){
        if (activeImage == null){
            Initialize();
        }
        
        alreadyEquippedOverlay.SetActive(false);
        lockedOverlay.SetActive(true);
        buttonObject.enabled = false;
        upgradingOverlay.SetActive(false);
        // 116/255 is about 0.45 on every channel, which greys the portrait.
        float color = 116f/255f;
        activeImage.color = new Color(color, color, color, 1);
    }

    public void SetCanBeEquipped(){
        if (activeImage == null){
            Initialize();
        }

        bool isPubAvailable = PlayerProfile.GetInstance().IsPubAvailable(gachaponId);

        isAlreadyEquipped = false;
        if (!isPubAvailable){
            // SetLocked disables the button and greys the image; the lock overlay is then swapped
            // for the upgrading one.
            SetLocked();
            lockedOverlay.SetActive(false);
            upgradingOverlay.SetActive(true);
            return;
        }
        
        upgradingOverlay.SetActive(false);
        alreadyEquippedOverlay.SetActive(false);
        lockedOverlay.SetActive(false);
        buttonObject.enabled = true;
        activeImage.color = Color.white;
    }
}
