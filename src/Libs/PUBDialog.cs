/*
 * Shows or hides a map character's dialog trigger according to the state of its linked structure.
 * It starts the dialog either on a tap or automatically. A static flag shared by every instance is
 * true from the moment a dialog starts until its completion callback runs.
 */
using System;
using UnityEngine;

public class PUBDialog : MonoBehaviour
{
    [SerializeField]
    private MapTutorialData dialog;
    [SerializeField]
    private DCStructure structure;
    [SerializeField]
    private bool activateWhenCaged;
    [SerializeField]
    private bool activateWhenFreed;
    [SerializeField]
    private bool activateWhenBuilt;

    private static bool isAPUBMonologuing = false;
    public static bool IsAPUBMonologuing { get { return isAPUBMonologuing; } }

    private void Start()
    {
        this.UpdateActiveDialog();
    }

    public void UpdateActiveDialog()
    {
        if (this.structure == null)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            DCStructureData structureData = this.structure.StructureData;
            // Example with unlockingLevel 10 and the structure not built: a last unlocked level of
            // 10 is the caged state and 11 is the freed state. Each state shows the object only if
            // its inspector flag is set.
            bool flag1 = !PlayerProfile.GetInstance().IsStructureBuilt(structureData.structureId) && PlayerProfile.GetInstance().GetLastUnlockedLevel() <= structureData.unlockingLevel && this.activateWhenCaged;
            bool flag2 = !PlayerProfile.GetInstance().IsStructureBuilt(structureData.structureId) && PlayerProfile.GetInstance().GetLastUnlockedLevel() > structureData.unlockingLevel && this.activateWhenFreed;
            bool flag3 = PlayerProfile.GetInstance().IsStructureBuilt(structureData.structureId) && this.activateWhenBuilt;
            this.gameObject.SetActive(flag1 || flag2 || flag3);
            // A freed-state dialog whose tutorial id is not complete starts on its own, unless the
            // map is zooming. It passes fromEvent true, which skips the HUD and interaction
            // checks.
            if (flag2 && !PlayerProfile.GetInstance().IsTutorialComplete(this.dialog.id) && !AdventureMapController.GetInstance().IsZooming)
            {
                this.OnInteractivePUBTapped(true);
            }
        }
    }

    public void OnInteractivePUBTapped(bool fromEvent = false)
    {
        uMapHUDView mapHud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
        if (!fromEvent)
        {
            // A tap is ignored while the loaded MapHUD is hidden, while
            // PUBDialogHandler.ALLOW_INTERACTION is false, or while the map is zooming. A MapHUD
            // that is not loaded does not block the tap.
            if ((mapHud != null && !mapHud.IsDisplayed) ||
                (!PUBDialogHandler.ALLOW_INTERACTION || AdventureMapController.GetInstance().IsZooming)) //Ignore interactivity check if called from event
            {
                return;
            }
        }

        isAPUBMonologuing = true;
        TutorialSystem.Instance.StartMapPUBDialog(this.dialog, new Action(this.OnDialogComplete));
    }

    private void OnDialogComplete()
    {
        PlayerProfile.GetInstance().IsTutorialComplete(this.dialog.id);
        isAPUBMonologuing = false;

    }
}
