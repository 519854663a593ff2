/*
 * Shows one equipment slot on the briefing screen and which gachapon it holds. It has three
 * states: filled (image and info button shown), empty, and locked (empty plus a lock view and a
 * disabled button). SetEquippedGachapon falls back to empty when the id or the sprite is missing.
 * ShowPetInformation passes the data for the held id to the shared information window.
 */
using UnityEngine;
using UnityEngine.UI;

public class DcPetEquipmentSlotButton : MonoBehaviour {
    [SerializeField]
    private Image equippedGachaponImage;
    
    [SerializeField]
    private string equippedGachapon;
    public string EquippedGachapon {
        get { return equippedGachapon; }
    }
    
    [SerializeField]
    private uMapBriefing briefScreenRef;

    [SerializeField]
    private GameObject infoButton;
    
    [SerializeField]
    private GameObject lockedView;

    [SerializeField] 
    private DcPetEquipmentInformationWindow petInformationWindow;

    [SerializeField]
    private Button buttonObject;

    public void SetEquippedGachapon (string pPubId, Sprite sprite) {
        equippedGachapon = pPubId;
        // An id without a sprite is still stored in equippedGachapon even though the slot looks
        // empty.
        if (string.IsNullOrEmpty (equippedGachapon) || sprite == null) {
            SetEmpty();
        } else {
            equippedGachaponImage.gameObject.SetActive (true);
            equippedGachaponImage.sprite = sprite;
            infoButton.SetActive(true);
        }

        buttonObject.enabled = true;
    }
    
    public void SetEmpty(){
        equippedGachaponImage.gameObject.SetActive (false);
        infoButton.SetActive(false);
        lockedView.SetActive(false);
        buttonObject.enabled = true;
    }

    public void SetLocked(){
        // SetEmpty re-enables the button and hides the lock view, so it must run before the lock
        // view is shown and the button is disabled here.
        SetEmpty();
        lockedView.SetActive(true);
        buttonObject.enabled = false;
    }

    public void ShowPetInformation(){
        petInformationWindow.Show(DCGachaponDataManager.GetInstance().GetGachaponData(equippedGachapon));
    }
}
