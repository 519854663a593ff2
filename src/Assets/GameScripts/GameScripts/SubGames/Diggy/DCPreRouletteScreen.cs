/*
 * A panel shown between rounds. It summarizes objective progress (a score label or a collect
 * grid), hearts and gold, and offers buttons for gold, hearts, a paid five-move continue, or a
 * switch to the roulette state. Show runs Initialize, slides the main view and body into place,
 * then scales up the mini roulette once the body arrives. HideAndClose reverses this: it shrinks
 * the roulette before sliding the main view off-screen and deactivating it. isInRouletteScreen
 * records whether the body was dismissed through the lucky spin, and chooses which screen type is
 * logged before the gold shop opens.
 */
using UnityEngine;
using System.Collections.Generic;

// now this script is essentially a pop-up with information from the previous round, plus a transition to the roulette screen
public class DCPreRouletteScreen : MonoBehaviour {
    [SerializeField] private DiggyCubesGameScene gameScene;
    [SerializeField] private GameObject mainView;
    [SerializeField] private GameObject bodyView;
    [SerializeField] private GameObject miniRoulette;
    [SerializeField] private HeartTimer heartTimer;
    [SerializeField] private List<GameObject> heartIcons;
    
    // objective grid, for level, bar, etc..
    [SerializeField] private EndGameObjectiveGridUI objectiveGrid;

    // score objective
    [SerializeField] private UILabel scoreLabel;

    /// <summary>
    /// Reset to false by Initialize on every Show, and set true only by ShowRoulette.
    /// </summary>
    private bool isInRouletteScreen;

    private void Awake() {
        // Running HideAndClose here leaves the main view off-screen at y -2400 and inactive once
        // its tweens finish. Both objective widgets stay hidden until Initialize picks one.
        HideAndClose();

        scoreLabel.gameObject.SetActive(false);
        objectiveGrid.Grid.SetActive(false);
    }

    public void CloseButtonAction() {
        HideAndClose();
    }

    public void CheckButtonAction() {
        HideAndClose();
    }

    public void PlusGoldButtonAction() {
        // The analytics screen type must be set before the shop opens, and it is chosen from
        // isInRouletteScreen.
        if(isInRouletteScreen) {
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.NoMoreMovesScreen;
        } else {
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.RouletteScreen;
        }
        
        DCUIManager.Instance.Show("GetGold");
    }

    public void PlusHeatButtonAction() {
        DCUIManager.Instance.Show("GetMoreHearts");
    }

    public void PlusFiveMovesButtonActioin() {
        // 12 gold is both the threshold and the price passed to BuyAdditionalMoves. With less, the
        // player is routed to the gold shop instead of buying.
        if (PlayerProfile.GetInstance().GetGold() < 12) {
            GetGold getGoldComponent = DCUIManager.Instance.GetUIComponent("GetGold") as GetGold;
            getGoldComponent.returningUi = string.Empty;

            if(isInRouletteScreen) {
                AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.NoMoreMovesScreen;
            } else {
                AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.RouletteScreen;
            }
            
            DCUIManager.Instance.Show("GetGold");
        } else {
            // On success the moves are added, this panel slides away, and the roulette screen's
            // EndButtonAction marks the roulette complete and shows the in-game HUD, so play
            // resumes.
            DCPurchasingHelper.BuyAdditionalMoves(12, (bool success) => {
                if (success) {
                    gameScene.AddFiveMoves();
                    HideAndClose();
                    gameScene.URouletteScreen.EndButtonAction();
                    AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(false, true);
                }
                else {
                    Debug.LogWarning("The player has no more gold!");
                }
            });
        }
    }

    public void LuckySpinButtonAction() {
        ShowRoulette();
        
        if(PlayerProfile.GetInstance().IsVideoAdAvailable()) {
        }
    }
    
    public void Show() {
        // Initialize must run first so the labels, grid and hearts are filled before the panel
        // slides in.
        Initialize();

        gameObject.SetActive(true);
        mainView.gameObject.SetActive(true);

        // hide the roulette screen first while displaying the body portion
        miniRoulette.transform.localScale = Vector3.zero;

        // animate main view to slide up
        Holoville.HOTween.HOTween.To(mainView.transform,
                                     1.0f,
                                     new Holoville.HOTween.TweenParms()
                                     .Prop("localPosition", new Vector3(0.0f,0.0f,0.0f))
                                     .Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
                                     .OnComplete(()=>{
                                     })
                                    );

        // ShowBody scales the mini roulette up only after its own 1 s slide completes, so the
        // roulette appears after the body has arrived.
        ShowBody();
    }

    public void HideAndClose() {
        // The tweens are chained: a 0.5 s shrink, then a 1 s slide to y -2400, so mainView
        // deactivates about 1.5 s after the call. Only mainView is deactivated; this component's
        // own GameObject stays active.
        Holoville.HOTween.HOTween.To(miniRoulette.transform, 0.5f, new Holoville.HOTween.TweenParms()
                                 .Prop("localScale", Vector3.zero)
                                 .Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
                                 .OnComplete(() => {
                                     Holoville.HOTween.HOTween.To(mainView.transform,
                                                                  1.0f,
                                                                  new Holoville.HOTween.TweenParms()
                                                                  .Prop("localPosition", new Vector3(0.0f,-2400.0f,0.0f))
                                                                  .Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
                                                                  .OnComplete(()=>{ 
                                                                      mainView.gameObject.SetActive(false);
                                                                  })
                                    );
                                 }));
    }
    
    private void ShowRoulette() {
        // Only the body leaves; mainView stays on screen.
        HideBody();
        isInRouletteScreen = true;    // change to roulette screen
    }

    private void HideBody() {
        // shrink the mini roulette first, then slide the body down
        Holoville.HOTween.HOTween.To(miniRoulette.transform, 0.25f, new Holoville.HOTween.TweenParms()
                                 .Prop("localScale", Vector3.zero)
                                 .Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
                                 .OnComplete(() => {
                                     Holoville.HOTween.HOTween.To(bodyView.transform,
                                                                  1.0f,
                                                                  new Holoville.HOTween.TweenParms()
                                                                  .Prop("localPosition", new Vector3(0.0f,-2400.0f,0.0f))
                                                                  .Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
                                                                  .OnComplete(()=>{ 
                                                                      bodyView.gameObject.SetActive(false);
                                                                  })
                                    );
                                 }));
    }

    private void ShowBody() {
        // HideBody may have deactivated the body, so it is activated before it slides back to the
        // origin.
        bodyView.gameObject.SetActive(true);
        Holoville.HOTween.HOTween.To(bodyView.transform,
                                     1.0f,
                                     new Holoville.HOTween.TweenParms()
                                     .Prop("localPosition", new Vector3(0.0f,0.0f,0.0f))
                                     .Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
                                     .OnComplete(()=>{
             Holoville.HOTween.HOTween.To(miniRoulette.transform, 0.25f, new Holoville.HOTween.TweenParms()
                     .Prop("localScale", Vector3.one)
                     .Ease(Holoville.HOTween.EaseType.EaseInOutQuad));
                                     })
                                    );
    }

    private void Initialize() {
        // re-set all scoreObjective, collectCube, and collectItem
        scoreLabel.gameObject.SetActive(false);
        objectiveGrid.Grid.SetActive(false);

        // At most one of the score label or the objective grid ends up visible. Objective types
        // not listed here leave both hidden.
        switch (gameScene.GetLevelObjectiveType) {
            case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
                scoreLabel.gameObject.SetActive(true);

                int score = gameScene.DCGameStats.Score;
                int scoreGoal = gameScene.DCLevelDataProperty.scoreObjective;
                // Example: a score of 1200 against a goal of 3000 displays "1200/3000". The score
                // is not clamped to the goal.
                scoreLabel.text = score + "/" + scoreGoal;
                break;
            case DiggyCubesGameScene.LevelObjectiveType.CollectTarget:
            case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
            case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
            case DiggyCubesGameScene.LevelObjectiveType.Rescue:
                objectiveGrid.Grid.SetActive(true);
                // The grid runs its own switch on the objective type to choose between the cube
                // array and the tile goals.
                objectiveGrid.SetupObjectiveGrid(gameScene);
            break;

            default:
                break;
        }

        isInRouletteScreen = false; // default for now

        // timer update
        heartTimer.ActivateTimerUpdate(() => {
            UpdateHeartsDisplay();
        });

        // update the amount of gold to display
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
    }
    
    // update the hearts amount display
    public void UpdateHeartsDisplay() {
        int num = PlayerProfile.GetInstance().GetHearts();

        for (int i = 0; i < heartIcons.Count; ++i) {
            // Icon i is shown while i + 1 <= hearts. Example: 3 hearts with 5 icons shows the
            // first three. Any count at or above the icon count shows all icons.
            if(i + 1 <= num) {
                heartIcons[i].SetActive(true);
            } else {
                heartIcons[i].SetActive(false);
            }
        }
    }

}
