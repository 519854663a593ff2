/*
 * Shows one gachapon tile in the inventory screen, with four views: locked, unlocked, upgrading
 * and ready to evolve. The inventory screen calls Initialize to read the level, then one of the
 * SetAs methods. While the tile is upgrading, Update lowers SecondsRemainingInUpgrade every frame,
 * and OnEnable and OnApplicationFocus reset it from PlayerProfile. The setter refreshes the timer
 * text and the radial fill. At zero or below it switches to ready to evolve, removes the stored
 * wait time and has the screen refresh its upgrade buttons. Select hands the tile to the screen
 * and highlights it, subject to the tutorial gate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Holoville.HOTween;

public class uGachaInventoryItem : MonoBehaviour{

    [SerializeField] 
    private float secondsRemainingInUpgrade = 0;
    public float SecondsRemainingInUpgrade {
        get { return secondsRemainingInUpgrade; }
        set {
            secondsRemainingInUpgrade = value;

            pubUpgradeTimer.text = DCConvertFloatToTimeText.Convert(secondsRemainingInUpgrade);
            // At zero the tile becomes ready to evolve, which clears isUpgrading, so Update stops
            // counting down.
            if (secondsRemainingInUpgrade <= 0){
                SetAsReadyToEvolve();
                PlayerProfile.GetInstance().RemovePubUpgradeWaitTime(gachaponId);
            }

            // Fills the total here when SetAsUnlocked has not set it: level n uses
            // upgradeTimeInSeconds[n-1], so level 2 reads element 1.
            if (totalUpgradeTimeInSeconds <= 0) {
                int index = currentGachaLevel - 1;
                totalUpgradeTimeInSeconds = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId).upgradeTimeInSeconds[index];
            }

            // The fill is remaining time over total time: 30 s left of 120 s gives 0.25.
            overlayTimer.fillAmount = (secondsRemainingInUpgrade/totalUpgradeTimeInSeconds);
        }
    }

    [SerializeField]
    private string gachaponId;
    public string GachaponId {
        get { return gachaponId; }
    }

    [SerializeField]
    public uInventoryScreen inventoryScreenReference;
    
    [SerializeField]
    private Image activeHighlight;

    [SerializeField]
    private List<Image> imagesNormal;

    [SerializeField]
    private List<Image> imagesUpgrading;

    [SerializeField]
    private Text pubLevelLabel;

    [SerializeField]
    private Text pubUpgradingLevelLabel;

    [SerializeField]
    private Text pubUpgradeTimer;

    [SerializeField]
    private GameObject viewLocked;

    [SerializeField]
    private GameObject viewUpgrading;

    [SerializeField]
    private GameObject viewUnlocked;

    [SerializeField]
    private GameObject viewReadyToEvolve;

    //information required for status in inventory
    private int currentGachaLevel = 0;
    
    [SerializeField]
    private Button button;

    [SerializeField]
    private Image overlayTimer;
    
    /// <summary>
    /// isUpgrading drives the per-frame countdown and the resets. SetAsUpgrading, SetAsUnlocked and
    /// SetAsReadyToEvolve set both flags, while SetAsLocked leaves them unchanged.
    /// </summary>
    public bool isUpgrading = false;
    public bool isReadyToEvolve = false;
    /// <summary>
    /// The upgrade duration for the current level and the divisor of the timer fill. SetAsUnlocked
    /// sets it, or the setter fills it on first use.
    /// </summary>
    private float totalUpgradeTimeInSeconds;

    void Awake() {
        
    }
    
    /// <summary>
    /// Must run before the SetAs methods, which choose images by currentGachaLevel.
    /// </summary>
    public void Initialize() {
        currentGachaLevel = PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
        pubLevelLabel.text = "LV. " + currentGachaLevel;
    }

    //shows the highlighting above the gacha item, indicating that this is the one selected
    public void SetAsSelected(bool isSelected){
        activeHighlight.gameObject.SetActive(isSelected);
    }

    //shows that the item is locked
    public void SetAsLocked(){
        overlayTimer.gameObject.SetActive(false);
        
        button.enabled = false;
        viewLocked.SetActive(true);
        viewUnlocked.SetActive(false);
        viewUpgrading.SetActive(false);
        viewReadyToEvolve.SetActive(false);

        //set level 0 = level 1
        int index = currentGachaLevel - 1;
        // Only the lower bound is clamped: level 0 uses image 0 like level 1, and a level past the
        // end of the list shows no image.
        index = Mathf.Clamp(index, 0, int.MaxValue);

        for (int i=0; i < imagesNormal.Count; i++){
            if (index == i){
                // Locked tiles show the portrait as a black silhouette.
                imagesNormal[i].color = Color.black;
                imagesNormal[i].gameObject.SetActive(true);
            }
            else{
                imagesNormal[i].gameObject.SetActive(false);
            }   
        }

        for (int i=0; i < imagesUpgrading.Count; i++){
            imagesUpgrading[i].gameObject.SetActive(false);
        }
    }

    //set the upgrading data and set as upgrading
    public void SetAsUpgrading(){
        overlayTimer.gameObject.SetActive(true);
        
        button.enabled = true;
        viewLocked.SetActive(false);
        viewUnlocked.SetActive(false);
        viewUpgrading.SetActive(true);
        viewReadyToEvolve.SetActive(false);

        pubUpgradingLevelLabel.text = "LV. " + currentGachaLevel;

        for (int i=0; i < imagesNormal.Count; i++){
            imagesNormal[i].gameObject.SetActive(false);
        }

        for (int i=0; i < imagesUpgrading.Count; i++){
            // Level n shows upgrading image n-1 in grey; level 0, or a level past the end of the
            // list, shows none.
            if (currentGachaLevel - 1 == i){
                imagesUpgrading[i].color = Color.grey;
                imagesUpgrading[i].gameObject.SetActive(true);
            }
            else{
                imagesUpgrading[i].gameObject.SetActive(false);
            }
        }

        // Setting this starts the countdown in Update. The remaining time is not set here, so it
        // comes from the setter's caller or from OnEnable.
        isUpgrading = true;
        isReadyToEvolve = false;
    }

    public float TotalUpgradeTimeInSeconds
    {
        get { return totalUpgradeTimeInSeconds; }
    }

    public void SetAsUnlocked(){
        button.enabled = true;
        overlayTimer.gameObject.SetActive(false);
        
        viewLocked.SetActive(false);
        viewUnlocked.SetActive(true);
        viewUpgrading.SetActive(false);
        viewReadyToEvolve.SetActive(false);

        //set level 0 = level 1
        int index = currentGachaLevel - 1;
        DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId);
        // The index is clamped to the upgrade time list, so with three entries level 5 uses index
        // 2; the same index also chooses the portrait.
        index = Mathf.Clamp(index, 0, gachaponData.upgradeTimeInSeconds.Count-1);

        // With no upgrade times, the clamp above can yield -1 because its maximum is below its
        // minimum, so the index and the total are reset to 0.
        if (gachaponData.upgradeTimeInSeconds.Count <= 0){
            totalUpgradeTimeInSeconds = 0;
            index = 0;
        }
        else{
            totalUpgradeTimeInSeconds = gachaponData.upgradeTimeInSeconds[index];
        }
        
        //set which image to show
        for (int i=0; i < imagesNormal.Count; i++){
            if (index == i){
                imagesNormal[i].color = Color.white;
                imagesNormal[i].gameObject.SetActive(true);
            }
            else{
                imagesNormal[i].gameObject.SetActive(false);
            }   
        }

        for (int i=0; i < imagesUpgrading.Count; i++){
            imagesUpgrading[i].gameObject.SetActive(false);
        }

        isUpgrading = false;
        isReadyToEvolve = false;
    }

    public void SetAsReadyToEvolve(){
        button.enabled = true;
        overlayTimer.gameObject.SetActive(false);
        
        viewLocked.SetActive(false);
        viewUnlocked.SetActive(false);
        viewUpgrading.SetActive(false);
        viewReadyToEvolve.SetActive(true);

        for (int i=0; i < imagesNormal.Count; i++){
            imagesNormal[i].gameObject.SetActive(false);
        }

        for (int i=0; i < imagesUpgrading.Count; i++){
            if (currentGachaLevel - 1 != i){
                imagesUpgrading[i].gameObject.SetActive(false);
            }
            else
            {
                imagesUpgrading[i].color = Color.grey;
                imagesUpgrading[i].gameObject.SetActive(true);
            }
        }
        isUpgrading = false;
        isReadyToEvolve = true;
        
        // Runs each time the tile becomes ready, including when the countdown reaches zero.
        inventoryScreenReference.UpdateUpgradeButtons();
    }

    void Update() {
        if (isUpgrading){
            // Frame time is subtracted while upgrading, and the setter repeats its full refresh
            // every frame.
            SecondsRemainingInUpgrade -= Time.deltaTime;
        }
    }

    //call to select
    public void Select() {
        // Outside a tutorial any tap selects the tile; during one, only taps the tutorial accepts
        // for this button and method do.
        if (TutorialSystem.Instance == null ||
            !TutorialSystem.Instance.IsInTutorial ||
            (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uGachaInventoryItem", "Select"))) {
            // The screen receives the tile before the tile's own highlight is turned on.
            inventoryScreenReference.OnSelectItem (this);
            SetAsSelected (true);
        }
    }

    void OnApplicationFocus(bool focusStatus){
        if (isUpgrading){
            // On a focus change the frame-counted value is replaced with the remaining time that
            // PlayerProfile reports.
            SecondsRemainingInUpgrade = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(gachaponId);
        }
    }

    void OnEnable(){
        // The same reset on enable, so a tile shown again after being inactive does not keep an
        // outdated countdown.
        if (isUpgrading){
            SecondsRemainingInUpgrade = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(gachaponId);
        }
    }
}
