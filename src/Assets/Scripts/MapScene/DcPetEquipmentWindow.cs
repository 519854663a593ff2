/*
 * Lets the player choose a pet for one briefing slot. Show records which slot was clicked, moves
 * the highlighter onto it and refreshes the pet buttons. It slides the window up from y -500 to 0
 * only if the window was not already open. A pet button's Equip calls SetEquippedPet, which clears
 * that pet from any other slot, fills the clicked slot, saves through the briefing screen and
 * refreshes the buttons. UpdateDisplay uses the inventory list cached by Show, so Show must run
 * before SetEquippedPet or any refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DcPetEquipmentWindow : MonoBehaviour {

    /// <summary>
    /// Local y positions for the hidden and shown window; the slide tweens between them.
    /// </summary>
    private const float HIDE_Y = -500;
    private const float SHOW_Y = 0f;

    [SerializeField]
    private GameObject highlighter;

    [SerializeField]
    private List<DcPetEquipmentWindowPetButton> petButtons;

    [SerializeField] 
    private DcPetEquipmentInformationWindow petInfoWindow;

    [SerializeField]
    private uMapBriefing briefScreen;

    [SerializeField]
    private GameObject viewGameObject;

    /// <summary>
    /// The slot chosen by the last Show call; SetEquippedPet writes into it.
    /// </summary>
    private DcPetEquipmentSlotButton modifiedSlot;
    /// <summary>
    /// An inventory snapshot taken in Show; an equip does not refresh it, and only the equipped
    /// list is read again.
    /// </summary>
    private List<string> gachaponInInv;
    /// <summary>
    /// The number of slots the player owns; SetEquippedPet scans only this many slots for
    /// duplicates.
    /// </summary>
    private int playerSlotCount;
    private bool isShown;

    public void Show(int index) {
        playerSlotCount = PlayerProfile.GetInstance().GetNumberOfPubSlots();
        PlayerProfile.GetInstance().PrintOutGachaponInventory();
        gachaponInInv = new List<string>(PlayerProfile.GetInstance().GetListOfPubInInventory());
        List<string> equippedGachapons = new List<string>(PlayerProfile.GetInstance().GetCurrentlyEquippedPubs());

        //get the clicked slot
        modifiedSlot = briefScreen.EquipmentSlots[index];

        highlighter.SetActive(true);
        highlighter.transform.localPosition = modifiedSlot.transform.localPosition;

        UpdateDisplay();

        // If the window is already open, the slot and highlight are updated but the slide is not
        // restarted.
        if (isShown){
            return;
        }

        isShown = true;
        // The window snaps to the hidden height first, so the tween always rises from -500 to 0
        // while scaling to full size.
        viewGameObject.transform.localPosition = new Vector3(viewGameObject.transform.localPosition.x, HIDE_Y, viewGameObject.transform.localPosition.z);

        viewGameObject.SetActive(true);
        HOTween.To(viewGameObject.transform, 0.25f, 
            new TweenParms().
            Prop("localScale", Vector3.one).
            Prop("localPosition", new Vector3(viewGameObject.transform.localPosition.x, SHOW_Y, viewGameObject.transform.localPosition.z)).
            OnComplete(
            () => {
            }));
    }

    /// <summary>
    /// Returns the portrait of the first button whose id matches, or null when no button has that
    /// id.
    /// </summary>
    public Sprite GetPortraitSprite (string pubId) {
        for (int i=0; i < petButtons.Count; i++){
            if (petButtons[i].GachaponId == pubId){
                return petButtons[i].GetSprite();
            }
        }
        return null;
    }

    public void SetEquippedPet (string petId, Sprite spriteToUse) {
        //before we equip i must check if the gachapon is already equipped somewhere, is so unslot it
        string oldValue = modifiedSlot.EquippedGachapon;
        // A pet may sit in only one slot: moving pet A from slot 0 to slot 2 empties slot 0 first.
        // If the clicked slot already holds the pet, it is cleared and then filled again below.
        // Slots at or beyond playerSlotCount are not checked.
        for (int i = 0; i < playerSlotCount; i++) {
            if (briefScreen.EquipmentSlots[i].EquippedGachapon == petId) {
                briefScreen.EquipmentSlots[i].SetEquippedGachapon (string.Empty, null);
            }
        }

        modifiedSlot.SetEquippedGachapon (petId, spriteToUse);
        briefScreen.SaveEquippedGachapon ();

        // UpdateDisplay reads the equipped list from PlayerProfile again, so it runs after the
        // save.
        UpdateDisplay();
    }

    private void UpdateDisplay(){
        //get what is currently equipped
        List<string> equippedGachapon = new List<string>(PlayerProfile.GetInstance().GetCurrentlyEquippedPubs());

        // The order of checks sets priority: equipped beats owned, and owned beats locked. A
        // button found among the equipped pets is never checked against the inventory.
        for (int i = 0; i < petButtons.Count; i++) {
            bool isFoundInEquip = false;

            //first search in whats currently equipped
            for (int j = 0; j < equippedGachapon.Count; j++) {
                if (petButtons[i].GachaponId == equippedGachapon[j]) {
                    petButtons[i].SetAlreadyEquipped();
                    isFoundInEquip = true;
                    break;
                }
            }
            if (isFoundInEquip) {
                continue;
            }

            //then search in inventory
            for (int j = 0; j < gachaponInInv.Count; j++) {
                if (petButtons[i].GachaponId == gachaponInInv[j]) {
                    petButtons[i].SetCanBeEquipped();
                    isFoundInEquip = true;
                    break;
                }
            }

            if (isFoundInEquip) {
                continue;
            }

            //if we dont find it then its locked
            petButtons[i].SetLocked();
        }
    }

    public void Hide() {
        if (!isShown){
            return;
        }
        isShown = false;
        highlighter.SetActive(false);
        // The window snaps to the shown height so the shrink always drops from 0 to -500.
        viewGameObject.transform.localPosition = new Vector3(viewGameObject.transform.localPosition.x, SHOW_Y, viewGameObject.transform.localPosition.z);

        HOTween.To(viewGameObject.transform, 0.25f, 
            new TweenParms().
            Prop("localScale", Vector3.zero).
            Prop("localPosition", new Vector3(viewGameObject.transform.localPosition.x, HIDE_Y, viewGameObject.transform.localPosition.z)).
            OnComplete(
            () => {
                // The info popup closes when the slide ends even if Show reopened the window
                // meanwhile; only the deactivation is skipped in that case.
                petInfoWindow.Hide();
                if (isShown) {
                    return;
                }
                viewGameObject.SetActive(false);
            }));
    }

    /// <summary>
    /// Opens the info popup for any id, whether or not it is equipped or owned.
    /// </summary>
    public void ShowInfo(string petId){
        petInfoWindow.Show(DCGachaponDataManager.GetInstance().GetGachaponData(petId));
    }
}
