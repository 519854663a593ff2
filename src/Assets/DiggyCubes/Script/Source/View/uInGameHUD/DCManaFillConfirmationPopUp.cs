/*
 * Slides a confirmation pop-up in and out to refill mana for gold. Its tutorial hooks decide
 * whether a button press is allowed. The hidden height is recorded in Awake from the starting
 * position, so the pop-up must begin off screen. Show and Hide set the HUD's visibility flag at
 * the start of the slide, not at the end. If gold is short, the pop-up closes and the gold
 * purchase screen opens instead.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCManaFillConfirmationPopUp : MonoBehaviour 
{
    [SerializeField]
    uInGameHUD inGameHudRef;

    float hideY;

    void Awake()
    {
        hideY = transform.localPosition.y;
    }

    public void OpenGetGoldScreen()
    {
        uGetGoldScreen screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
		screen.SetPanelToGold();
		// The gold screen is told to return to the in-game HUD when it closes.
		screen.SetScreenToOpen("InGameHUD");
        screen.FlagInGame();
		Hide();
		uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
    }

    public void Show()
    {
        HOTween.To (transform, 0.5f, new TweenParms()
                                            .Prop ("localPosition", Vector3.zero)
                                            .Ease (EaseType.EaseInOutBack));
        // The flag is set as soon as the slide begins.
        inGameHudRef.isManaFillPopUpDisplayed = true;
    }

    public void CloseWindow()
    {
        // With no tutorial running, the pop-up always closes. During a tutorial, it closes only if
        // the tutorial accepts this button press or reports that the window is closed.
        if (TutorialSystem.Instance == null	|| !TutorialSystem.Instance.IsInTutorial
            || (TutorialSystem.Instance.IsInTutorial && (TutorialSystem.Instance.OnButtonClick("DCManaFillConfirmationPopUp", "CloseWindow")
            || TutorialSystem.Instance.IsWindowClosed)))
        	Hide();
    }

    public void BuyFillMana()
    {  
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
            || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCManaFillConfirmationPopUp", "BuyFillMana")))
        {
            // The pop-up is gated on 5 gold. That matches the amount logged in the analytics
            // event.
            if (PlayerProfile.GetInstance().GetGold() >= 5)
            {
                DCPurchasingHelper.BuyManaFill((bool success) =>
                {
                    if (success)
                    {
                        AnalyticsManager.GetInstance().GetAnalytics().DCInstaFillManaEvent(5); 

				        // Adds the maximum mana to the current mana rather than setting it to the
				        // maximum.
				        DiggyCubesGameScene.Instance.Mana += PlayerProfile.GetInstance().GetMaxMana();
				        inGameHudRef.UpdateAllGachaponViewChargeFills();
				        inGameHudRef.UpdateManaFillImage();
                        DCSoundManager.GetInstance().PlaySfx("InstantFill", true, 0f);
                    }
                    else
                    {
                        Debug.LogError("Error encountered while purchasing mana fill!");
                    }
                });
                
                // Gold is read right after BuyManaFill is called, whether or not its callback has
                // run yet.
                string gold = PlayerProfile.GetInstance().GetGold().ToString();
                UIDataManager.Instance.ChangeValue("gold", gold);

                Hide();
            }
            else
            {
                OpenGetGoldScreen();
            }
        }
    }

    public void Hide()
    {
        var position = transform.localPosition;
        position.y = hideY;
        // Returns only the y coordinate to the recorded hidden height; x and z stay where they
        // are.
        HOTween.To (transform, 0.5f, new TweenParms()
                                            .Prop ("localPosition", position)
                                            .Ease (EaseType.EaseInOutBack)
                                            .OnComplete(OnHideComplete));
        inGameHudRef.isManaFillPopUpDisplayed = false;
    }

    /// <summary>
    /// Runs after the slide-out finishes, so the tutorial is told of the close only once the pop-up
    /// is out of view.
    /// </summary>
    void OnHideComplete()
    {
        if (TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.IsWindowClosed)
        {
            TutorialSystem.Instance.OnWindowClosed();
        }
    }
}
