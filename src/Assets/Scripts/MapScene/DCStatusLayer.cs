using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class DCStatusLayer : MonoBehaviour {

    [SerializeField]
    private uMapHearts mapHearts;

    [SerializeField]
    private uHeartTimer heartTimer;

    [SerializeField]
    private Image coinImage;

    [SerializeField]
    private Image pearlImage;

    [SerializeField]
    private Text pearlText;

    [SerializeField]
    private Text goldText;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private Vector3 showPosition;

    [SerializeField]
    private Vector3 hidePosition;
    
    private Tweener showTween;
    private Tweener hideTween;

    public Image CoinImage
    {
        get { return coinImage; }
    }
    public Image PearlImage
    {
        get { return pearlImage; }
    }
    public Text PearlText
    {
        get { return pearlText; }
    }
    public Text GoldText
    {
        get { return goldText; }
    }
    /// <summary>
    /// Runs on every enable, so the values and the timer callback are refreshed each time the layer
    /// comes back.
    /// </summary>
    void OnEnable() {
        Initialize();
    }

    public void Initialize(){
        mapHearts.Initialize();
        // The heart timer calls back into UpdateHearts, so the hearts redraw whenever the timer
        // ticks.
        heartTimer.ActivateTimerUpdate(() => UpdateHearts());
        // Keys are passed exactly as written, case included, with gold and pearls as strings.
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
        UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
        UpdateHearts();
    }

    public void UpdateHearts(){
        mapHearts.RefreshHearts();
    }

    //Called when its hit to take to getgold
    public void OnGoldClick(){
        // The click goes through when there is no tutorial system or no tutorial running; during a
        // tutorial it only goes through if the tutorial accepts this button.
        if (TutorialSystem.Instance == null ||
            !TutorialSystem.Instance.IsInTutorial ||
            (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnGoldClick"))) {
            //if somebody is animating then dont open/close it
            if (uGUIScreenManager.GetInstance().IsSomebodyAnimating()){
                return;
            }

            //get a reference so its easier to work with
            uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") 
                                                        as uGetGoldScreen;
            
            //if its displayed then dont press it -> technically the if someone hit it as fast as in the
            //same frame then do nothing but meh meh meh then i wont have to keep checking this
            //i dump do this shit anyway
            if (getGoldScreen != null && getGoldScreen.IsDisplayed) {
                return;
            }
            
            AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
            AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.GoldScreen, Analytics.ScreenType.MapScreen);
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
            // The panel and return screen are only set when the screen is loaded and not in game;
            // otherwise it is shown as it already is.
            if (getGoldScreen != null && !getGoldScreen.IsInGame){
                getGoldScreen.SetPanelToGold();
                getGoldScreen.SetScreenToOpen("MapHUD");
            }
            uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
        }
    }

    //Called when hearts is hit to take to get more hearts
    public void OnGetHeartsClick(){
        if (TutorialSystem.Instance == null ||
            !TutorialSystem.Instance.IsInTutorial ||
            (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnGetHeartsClick"))) {
            //if map isnt active or somebody is animating at the current time do nothing
            if (uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") == null ||
                    uGUIScreenManager.GetInstance().IsSomebodyAnimating()) {
                return;
            }

            //if hearts are full then dont do it
            if (UserItemHandler.GetInstance().Controller.IsHeartFull()) {
                // With full hearts the click does nothing and no analytics are sent.
                return;
            }
            AnalyticsManager.GetInstance().GetAnalytics().FirstAction();

            uGUIScreenManager.GetInstance().AnimationSafeShow("GetMoreHearts");
        }
    }

    /// <summary>
    /// Pearls open the same gold screen, with the same tutorial and animation checks.
    /// </summary>
    public void OnPearlsClick(){
        OnGoldClick();
    }

    //shows the status layer, if in the middle of a hide, stop the hide and do the display instead
    public void ShowStatusLayer(){
        // A show already running is left alone; OnShowComplete clears the reference, so a finished
        // show allows a new one.
        if (showTween != null && !showTween.isComplete){
            return;
        }
        
        //if there is a hide going, kill it
        if (hideTween != null){
            hideTween.Kill();
            hideTween = null;
        }

        TweenParms tweenParams = new TweenParms();
        tweenParams.Prop("anchoredPosition3D", showPosition);
        // EaseOutBack overshoots showPosition slightly before settling, over 0.5 seconds.
        tweenParams.Ease(EaseType.EaseOutBack);
        tweenParams.OnComplete(new TweenDelegate.TweenCallback(OnShowComplete));
        showTween = HOTween.To(rectTransform, 0.5f, tweenParams);
    }

    private void OnShowComplete(){
        showTween = null;
    }

    //hides the status layer
    public void HideStatusLayer(){
        //if there is a hide going, do nothing
        if (hideTween != null && !hideTween.isComplete){
            return;
        }
        
        //if there is a show going, kill it
        if (showTween != null){
            showTween.Kill();
            showTween = null;
        }

        TweenParms tweenParams = new TweenParms();
        tweenParams.Prop("anchoredPosition3D", hidePosition);
        tweenParams.Ease(EaseType.EaseInBack);
        tweenParams.OnComplete(new TweenDelegate.TweenCallback(OnHideComplete));
        hideTween = HOTween.To(rectTransform, 0.5f, tweenParams);
    }

    private void OnHideComplete(){
        hideTween = null;
    }
}
