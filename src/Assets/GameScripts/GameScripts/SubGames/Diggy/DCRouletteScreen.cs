/*
 * A prize wheel offered when moves run out. Free spins are gated by a video-ad cooldown kept in
 * PlayerProfile, and paid spins need gold. Spinning loops a 360° rotation until StopAction picks a
 * random slot, kills the loop and eases the wheel to that slot. When that tween completes, the
 * reward is read from the slot's sprite name, granted and logged. The buttons then switch to end
 * mode on +5 moves, or back to free or paid spin mode otherwise. Update polls the cooldown once
 * per second through RouletteSecondsCooldown; its setter refreshes the countdown text and switches
 * to free-spin mode at zero unless a spin is running.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class DCRouletteScreen : MonoBehaviour {
    /// <summary>
    /// Seconds between cooldown polls in Update.
    /// </summary>
    private const float timeSecInterval = 1.0f;
    
    [SerializeField] private DiggyCubesGameScene gameScene;
    [SerializeField] private GameObject kingPuffyIdle;
    [SerializeField] private GameObject kingPuffyTransformation;
    [SerializeField] private GameObject kingPuffySleep;    
    [SerializeField] private Transform rouletteMainTransform;
    [SerializeField] private List<UISprite> prizeIcons;
    [SerializeField] private GameObject freeSpinButton;
    [SerializeField] private GameObject paidSpinButton;
    [SerializeField] private GameObject rouletteEndPreSpinButton;
    [SerializeField] private GameObject stopButton;
    [SerializeField] private GameObject rouletteEndButton;
    [SerializeField] private GameObject mainView;

    /// <summary>
    /// GetRewardFromPrizeIndex never returns Gold. GrantReward sends Gold to its default branch,
    /// which only logs.
    /// </summary>
    public enum RouletteReward {
        Fail,
        Heart,
        PlusFiveMoves,
        Gold
    };

    public GameObject MainView {
        get {
            return mainView;
        }
    }

    /// <summary>
    /// Kept so StopAction can kill the looping tween. Only BeginSpinAnimation assigns it.
    /// </summary>
    private Holoville.HOTween.Tweener rouletteInfiniSpinTween;

    [SerializeField] GameObject rouletteTimerParent;

    /// <summary>
    /// Set when a spin starts and read when it completes, to choose the analytics flags and the
    /// Plus5Moves source.
    /// </summary>
    bool freeSpin;
    
    bool freeRouletteFinished;
    
    /// <summary>
    /// Cleared by Initialize and set by EndButtonAction.
    /// </summary>
    public bool isRouletteScreenComplete;

    /// <summary>
    /// True from BeginSpinAnimation until the stop tween completes. The cooldown setter checks it
    /// so the buttons are not swapped mid-spin.
    /// </summary>
    bool isSpinning;

    float secSinceLastInterval;
    float rouletteSecondsCooldown;

    // default
    private void Awake () {
        // Hide slides the view to y 2400 and deactivates it, so the wheel starts off-screen.
        Initialize();
        Hide();
    }

    public void FreeSpinAction() {
        // cooldown
        DateTime nextDate = DateTime.Now;
        nextDate = nextDate.AddSeconds(GameConstants.VIDEO_AD_COOLDOWN_SECONDS);
        PlayerProfile.GetInstance().SetVideoAdCooldownDate(nextDate);

        freeSpin = true;

        BeginSpinAnimation();
    }

    public void PaidSpinAction() {
        freeSpin = false;

        // display what payment is wanted
        if (PlayerProfile.GetInstance().GetGold() < 2) {
            // With fewer than 2 gold, the player is sent to the gold shop, logged as coming from
            // the roulette screen.
            GetGold getGoldComponent = DCUIManager.Instance.GetUIComponent("GetGold") as GetGold;
            getGoldComponent.returningUi = string.Empty;

            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.RouletteScreen;
            DCUIManager.Instance.Show("GetGold");
        } else {
            Debug.LogError("No more code for purchasing roulette!");
            
        }
    }

    public void StopAction() {
        // The slot is drawn only when the player stops. Killing the infinite loop before starting
        // the stop tween keeps two tweens from driving localEulerAngles at once.
        int prizeIndexToGoTo = DrawRandomPrizeIndex();
        rouletteInfiniSpinTween.Kill();
        SpinToIndex(prizeIndexToGoTo);
        SetDisplayToCurrentlyStopping();
    }

    public void EndButtonAction() {
        isRouletteScreenComplete = true;
        
        DCUIManager.Instance.Show("InGameHUD");
    }

    private void BeginSpinAnimation() {
        isSpinning = true;

        SetDisplayToStopMode();
        AnimatePuffyWakey();

        // The target is the current Z plus 360 with a linear ease and infinite loops. Each loop
        // ends where it began, so the repeat looks like one continuous turn every 0.75 s.
        Vector3 newEuler = new Vector3(0.0f, 0.0f, 360.0f) + rouletteMainTransform.localEulerAngles;

        // need to keep rotating the individual component if necessary
        rouletteInfiniSpinTween = Holoville.HOTween.HOTween.To(rouletteMainTransform,
                                     0.75f,
                                     new Holoville.HOTween.TweenParms()
                                     .Prop("localEulerAngles", newEuler)
                                     .Ease(Holoville.HOTween.EaseType.Linear)
                                     .Loops(-1)
                                     .OnUpdate(()=>{
                                         // Runs every tween update so the icons counter-rotate
                                         // against the wheel.
                                         KeepIconsFacingUp();
                                     })
                                    );
    }
    
    private void KeepIconsFacingUp() {
        for(int i = 0; i < prizeIcons.Count; ++i) {
            // Zero world rotation keeps each icon upright whatever the wheel's angle.
            prizeIcons[i].transform.eulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// The reward is captured before the tween so the completion callback grants exactly the slot
    /// being landed on. Each slot spans 360 / Count degrees, and the target is absolute, not
    /// relative to the loops already run. Example: 8 slots give 45° each, so index 3 targets Z =
    /// -135.
    /// </summary>
    private void SpinToIndex(int pIndexToGoTo) {
        // grab the prize FIRST
        RouletteReward rouletteWinnings = GetRewardFromPrizeIndex(pIndexToGoTo);
        
        // angle is the angle of inidividual items on the wheel
        float angle = 360.0f / prizeIcons.Count;

        
        // make the turning angle an absolute angle without any infinite turns
        Vector3 newEuler = new Vector3(0.0f, 0.0f, - angle * pIndexToGoTo);

        Holoville.HOTween.HOTween.To(rouletteMainTransform,
                                     2.0f,
                                     new Holoville.HOTween.TweenParms()
                                         .Prop("localEulerAngles", newEuler)
                                         .Ease(Holoville.HOTween.EaseType.EaseOutElastic)
                                         .OnComplete(() => {
                                             // The reward is granted before analytics and before
                                             // the button mode is chosen.
                                             GrantReward(rouletteWinnings);
                                                                      
                                             string watchAdString = "NO";
                                             string goldForSpinString = "NO";
                                             string extraHeartString = "NO";
                                             string plus5MovesString = "NO";

                                             if(rouletteWinnings == RouletteReward.Heart) {
                                                 extraHeartString = "YES";
                                             }
                                             if(rouletteWinnings == RouletteReward.PlusFiveMoves) {
                                                 plus5MovesString = "YES";
                                             }

                                             if(freeSpin) {
                                                watchAdString = "YES";
                                             } else {
                                                goldForSpinString = "YES";
                                             }
                                             AnalyticsManager.GetInstance().GetAnalytics().Roulette(watchAdString, goldForSpinString, extraHeartString, plus5MovesString);

                                             // A +5 moves win leaves only the end button. Any
                                             // other result offers another spin: free if an ad is
                                             // available, paid otherwise.
                                             if(rouletteWinnings == RouletteReward.PlusFiveMoves) {
                                                 SetDisplayToRouletteEnd();
                                             } else if(PlayerProfile.GetInstance().IsVideoAdAvailable()) {  // if within cooldown
                                                 SetDisplayFreeSpinMode();
                                             } else {
                                                 SetDisplayToPaidMode();
                                             }

                                             // Cleared last, so any cooldown poll during the spin
                                             // only hides the timer instead of switching buttons.
                                             isSpinning = false;
                                         })
                                        .OnUpdate(() => {       // this is so that the free icons never bottom themselves out and would appear as facing down
                                            KeepIconsFacingUp();
                                        })
                            );
    }

    private void SetDisplayToRouletteEnd() {
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(true);
        rouletteEndPreSpinButton.SetActive(false);
        stopButton.SetActive(false);
    }

    private void SetDisplayToCurrentlyStopping() {
        // make all buttons disappear
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(false);

        stopButton.SetActive(false);
    }

    /// <summary>
    /// Paid mode shows the countdown timer and the sleeping puffy alongside the paid spin button.
    /// </summary>
    private void SetDisplayToPaidMode() {
        rouletteTimerParent.SetActive(true);
        AnimatePuffySleepy();
        // free spin no showing gc
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(true);
        rouletteEndButton.SetActive(false);

        // spin appear
        rouletteEndPreSpinButton.SetActive(true);
        stopButton.SetActive(false);
    }
    
    private void SetDisplayToStopMode() {
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(false);

        // button to stop
        stopButton.SetActive(true);

        rouletteTimerParent.SetActive(false);
    }

    /// <summary>
    /// Free mode hides the countdown and shows the awake puffy with the free spin button.
    /// </summary>
    private void SetDisplayFreeSpinMode() {
        rouletteTimerParent.SetActive(false);
        AnimatePuffyWakey();

        freeSpinButton.SetActive(true);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);

        // spin appear
        rouletteEndPreSpinButton.SetActive(true);
        stopButton.SetActive(false);

        freeRouletteFinished = false;
    }
    
    private void AnimatePuffyWakey() {
        kingPuffySleep.SetActive(false);
        kingPuffyTransformation.SetActive(false);
        kingPuffyIdle.SetActive(true);
    }
    
    private void AnimatePuffySleepy() {
        kingPuffySleep.SetActive(true);
        kingPuffyTransformation.SetActive(false);
        kingPuffyIdle.SetActive(false);
    }

    private void GrantReward(RouletteReward reward) {
        switch (reward) {
            case RouletteReward.Fail:
                break;

            case RouletteReward.Heart:
                // Adds one heart by writing the current count plus one through DebugSetHearts.
                PlayerProfile.GetInstance().DebugSetHearts(PlayerProfile.GetInstance().GetHearts() + 1);
                break;

            case RouletteReward.PlusFiveMoves:
                gameScene.AddFiveMoves();

                // Plus5Moves receives (true, false) for a free spin and (false, true) for a paid
                // one. The pre-roulette paid continue also passes (false, true).
                if(freeSpin) {
                    AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(true, false);
                } else {
                    AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(false, true);
                }
                
                break;

            default:
                Debug.LogError("The reward " + reward + "is not yet supported!");
                break;
        }
    }

    // need to be done AFTER the spin animation begins
    private int DrawRandomPrizeIndex() {
        // The int overload of Random.Range excludes its max, so each slot 0 to Count - 1 is
        // equally likely. The odds of each reward depend on how many slots carry its sprite.
        int rand = UnityEngine.Random.Range(0, prizeIcons.Count);

        return rand;
    }

    // grab the reward from the actual sprite
    private RouletteReward GetRewardFromPrizeIndex(int index) {
        UISprite sprite = prizeIcons[index];

        // The reward is decided by the slot's sprite name. Any name not listed logs an error and
        // falls through to Fail.
        string spriteNameThing = sprite.spriteName;

        // we are necessarily matching this to the notification sprite names
        switch (spriteNameThing) {
            case "ui_roulette_icon_fail":
                return RouletteReward.Fail;
            
            case "ui_roulette_icon_heart":
                return RouletteReward.Heart;
            
            case "ui_roulette_icon_plus5":
                return RouletteReward.PlusFiveMoves;
            
            default:
                Debug.LogError("No such \"" + spriteNameThing + "\" prize exists, bitch! You'd better complain this to Morgan!");
                break;
        }

        return RouletteReward.Fail;
    }

    private void OnAwake() {
        Initialize();
    }

    /// <summary>
    /// The setter has side effects: it republishes the countdown text and can switch the buttons.
    /// </summary>
    private float RouletteSecondsCooldown {
        get {
            return rouletteSecondsCooldown;
        }
        set {
            rouletteSecondsCooldown = value;

            // Example: 125.7 s gives seconds = (int)5.7 = 5 and minutes = (int)2.095 = 2, shown as
            // "02:05".
            int seconds = (int)(rouletteSecondsCooldown % 60.0f);
            int minutes = (int)(rouletteSecondsCooldown / 60.0f);

            UIDataManager.Instance.ChangeValue("RouletteCooldown", "" + minutes.ToString("D2") + ":" + seconds.ToString("D2"));

            // This branch runs on every poll while the cooldown stays at or below zero, not only
            // when it first reaches zero.
            if (rouletteSecondsCooldown <= 0.0f) {
                if(isSpinning) {
                    rouletteTimerParent.SetActive(false);
                }else {
                    SetDisplayFreeSpinMode();
                }
            }
        }
    }

    private void Update() {
        // Accumulates frame time. When the interval is reached it resets to zero rather than
        // carrying the remainder over.
        secSinceLastInterval += Time.deltaTime;

        if (secSinceLastInterval >= timeSecInterval) {
            // The cooldown is re-read from the profile each second and pushed through the setter.
            RouletteSecondsCooldown = RouletteSecondsCooldown = PlayerProfile.GetInstance().GetVideoAdCooldownTimeInSeconds();
            secSinceLastInterval = 0.0f;
        }
    }

    // to be done on every time we show the roulette
    private void Initialize() {
        // we update the gold amount once more
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());

        // init cooldown
        RouletteSecondsCooldown = PlayerProfile.GetInstance().GetVideoAdCooldownTimeInSeconds();

        // The cooldown setter above may already have switched to free mode. The check below then
        // settles the final mode either way.
        isRouletteScreenComplete = false;

        if (PlayerProfile.GetInstance().IsVideoAdAvailable()) {
            SetDisplayFreeSpinMode();
        } else {
            SetDisplayToPaidMode();
        }
    }
    
    public void Show() {
        Initialize();
        
        // The wheel's current rotation is left as it is. Only the view is activated and slid to
        // the origin.
        mainView.gameObject.SetActive(true);

        // animate the actual thing to show up
        Holoville.HOTween.HOTween.To(mainView.transform,
                                     1.0f,
                                     new Holoville.HOTween.TweenParms()
                                     .Prop("localPosition", new Vector3(0.0f,0.0f,0.0f))
                                     .Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
                                     .OnComplete(()=>{
                                     })
                                    );
    }

    public void Hide() {
        // Slides up to y 2400 over 1 s, then deactivates the view.
        Holoville.HOTween.HOTween.To(mainView.transform,
                                     1.0f,
                                     new Holoville.HOTween.TweenParms()
                                     .Prop("localPosition", new Vector3(0.0f,2400.0f,0.0f))
                                     .Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
                                     .OnComplete(()=>{
                                         mainView.gameObject.SetActive(false);
                                     })
                                    );
    }
}
