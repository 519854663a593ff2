using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-level HUD: score and stars, moves, objectives, the pets' views and mana, and the animations that fly
/// scores, collected objects and moves across it.
/// </summary>
public class uInGameHUD : uGUIScreen
{
    public const float SWIM_TO_HUD_TIME = 0.75f;

    [SerializeField] private Camera uGuiCamera;
    [SerializeField] private GameObject mainView;
    [SerializeField] private IngameBriefingScreen briefingRibbon;
    [SerializeField] private uInGameObjectiveGrid objectiveGrid;
    [SerializeField] private List<uGachaponView> gachaponViews = new List<uGachaponView>();
    [SerializeField] private GameObject manaDisplay;
    [SerializeField] private Image manaFillImage;
    [SerializeField] private Text scoreLabel;
    [SerializeField] private Text scorePopupLabel;
    [SerializeField] private Transform movesDisplay;
    [SerializeField] private List<GameObject> stars = new List<GameObject>();
    [SerializeField] private InGameCheats cheats;
    [SerializeField] private GameObject cheatsButton;
    [SerializeField] private DCLanternFishResueUI rescueUI;

    public bool isManaFillPopUpDisplayed;

    private bool isStarUpAnimating;
    private bool isRescueDone;
    private int starsShown;
    private Tweener blinkingMovesTween;

    public Camera UGuiCamera
    {
        get { return this.uGuiCamera; }
    }

    public IngameBriefingScreen BriefingRibbon
    {
        get { return this.briefingRibbon; }
    }

    public bool IsStarUpAnimating
    {
        get { return this.isStarUpAnimating; }
    }

    public bool IsCheatsScreenDisplayed
    {
        get { return this.cheats != null && this.cheats.IsDisplayed; }
    }

    /// <summary>
    /// Sets up the score, stars and objectives of the level being played.
    /// </summary>
    public void Initialize()
    {
        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;

        this.starsShown = 0;
        for (int i = 0; i < this.stars.Count; i++)
        {
            this.stars[i].SetActive(false);
        }

        RawDCLevelData rawData = AdventureMapLoader.GetInstance().GetRawDCLevelData(PlayerProfile.GetInstance().SelectedLevel);
        if (this.objectiveGrid != null)
        {
            this.objectiveGrid.SetupObjectiveGrid(rawData, gameScene.GetLevelObjectiveType);
        }

        this.isRescueDone = false;
        this.rescueUI.gameObject.SetActive(gameScene.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.Rescue);
        if (this.rescueUI.gameObject.activeSelf)
        {
            this.rescueUI.SetUpObjectiveGrid(rawData, gameScene.GetLevelObjectiveType);
        }

        if (this.cheatsButton != null)
        {
            this.cheatsButton.SetActive(Debug.isDebugBuild);
        }

        this.UpdateScore(gameScene.DCGameStats.Score);
        UIDataManager.Instance.ChangeValue("MoveConstraint", gameScene.GetRemainingMoves().ToString());
    }

    /// <summary>
    /// Opens the in-level cheats (the development build's button).
    /// </summary>
    public void ShowCheats()
    {
        this.cheats.Show(this, DiggyCubesGameScene.Instance);
    }

    public override void Show()
    {
        if (this.mainView != null)
        {
            this.mainView.SetActive(true);
        }
        base.Show();
    }

    public void HideMainView()
    {
        if (this.mainView != null)
        {
            this.mainView.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the HUD back on its place on the screen.
    /// </summary>
    public void CheckProperPosition()
    {
        this.transform.localPosition = this.screenPosition;
    }

    #region Gachapon
    /// <summary>
    /// Hides the pets' slots until a pet is put in one.
    /// </summary>
    public void InitGachaponSlots()
    {
        for (int i = 0; i < this.gachaponViews.Count; i++)
        {
            this.gachaponViews[i].gameObject.SetActive(false);
        }
    }

    public int GachaponViewCount()
    {
        return this.gachaponViews.Count;
    }

    public uGachaponView GetGachaponView(int index)
    {
        return this.gachaponViews[index];
    }

    public void UpdateAllGachaponViewChargeFills()
    {
        for (int i = 0; i < this.gachaponViews.Count; i++)
        {
            this.gachaponViews[i].UpdateChargeFill();
        }
    }

    public void UpdateManaFillImage()
    {
        if (this.manaFillImage == null)
        {
            return;
        }

        int maxMana = PlayerProfile.GetInstance().GetMaxMana();
        this.manaFillImage.fillAmount = maxMana > 0 ? (float)DiggyCubesGameScene.Instance.Mana / maxMana : 0f;
    }

    public void HideManaDisplay()
    {
        if (this.manaDisplay != null)
        {
            this.manaDisplay.SetActive(false);
        }
    }
    #endregion

    #region Score and objectives
    /// <summary>
    /// Shows the score and lights the stars it has reached.
    /// </summary>
    public void UpdateScore(int score)
    {
        if (this.scoreLabel != null)
        {
            this.scoreLabel.text = score.ToString();
        }

        DiggyCubesGameScene.DCLevelData levelData = DiggyCubesGameScene.Instance.DCLevelDataProperty;
        int starsReached = 0;
        if (score >= levelData.scoreObjective) starsReached++;
        if (score >= levelData.scoreSilver) starsReached++;
        if (score >= levelData.scoreGold) starsReached++;

        while (this.starsShown < starsReached && this.starsShown < this.stars.Count)
        {
            GameObject star = this.stars[this.starsShown];
            star.SetActive(true);
            star.transform.localScale = Vector3.zero;
            this.isStarUpAnimating = true;
            HOTween.To(star.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)
                .OnComplete(() => { this.isStarUpAnimating = false; }));
            this.starsShown++;
        }

        if (this.objectiveGrid != null)
        {
            this.objectiveGrid.UpdateCollectCubeData();
        }
    }

    /// <summary>
    /// Counts what was collected; on a rescue level the key fills and the cage shakes, and opens once all is collected.
    /// </summary>
    public void UpdateObjectives()
    {
        if (this.objectiveGrid != null)
        {
            this.objectiveGrid.UpdateCollectCubeData();
        }

        if (this.rescueUI.gameObject.activeSelf && !this.isRescueDone)
        {
            this.rescueUI.UpdateCollectCubeData();
            this.rescueUI.AnimateCollectionJiggle();
            this.isRescueDone = DiggyCubesGameScene.Instance.HasAchievedAllObjectives();
            if (this.isRescueDone)
            {
                this.rescueUI.AnimateFreedom(null);
            }
        }
    }

    /// <summary>
    /// Pops the points gained up from the given world position.
    /// </summary>
    public void AnimateScore(Vector3 worldPosition, string score)
    {
        if (this.scorePopupLabel == null)
        {
            return;
        }

        Text popup = Instantiate(this.scorePopupLabel);
        popup.transform.SetParent(this.transform, false);
        popup.transform.position = this.WorldToHud(worldPosition);
        popup.text = score;
        popup.gameObject.SetActive(true);

        HOTween.To(popup.transform, 1f, new TweenParms().Prop("position", popup.transform.position + Vector3.up).Ease(EaseType.EaseOutQuad)
            .OnComplete(() => { Destroy(popup.gameObject); }));
    }

    /// <summary>
    /// Flies a copy of the collected object from the board to the objectives, then calls onComplete.
    /// </summary>
    public void PlaySwimToHudAnimation(Vector3 worldPosition, GameObject collectedObject, bool isCube, Action onComplete)
    {
        GameObject swimmer = new GameObject(collectedObject.name + "_SwimToHud");
        SpriteRenderer look = collectedObject.GetComponentInChildren<SpriteRenderer>(true);
        if (look != null)
        {
            swimmer.AddComponent<SpriteRenderer>().sprite = look.sprite;
        }
        swimmer.transform.SetParent(this.transform, false);
        swimmer.transform.position = this.WorldToHud(worldPosition);

        Vector3 target = this.objectiveGrid != null ? this.objectiveGrid.transform.position : this.transform.position;
        HOTween.To(swimmer.transform, SWIM_TO_HUD_TIME, new TweenParms().Prop("position", target).Ease(EaseType.EaseInQuad)
            .OnComplete(() =>
            {
                Destroy(swimmer);
                if (onComplete != null)
                {
                    onComplete();
                }
            }));
    }
    #endregion

    #region Moves
    public void AnimateDroppedMove()
    {
        if (this.movesDisplay == null)
        {
            return;
        }

        this.movesDisplay.localScale = Vector3.one * 1.2f;
        HOTween.To(this.movesDisplay, 0.25f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutQuad));
    }

    /// <summary>
    /// Makes the moves display throb while few moves are left.
    /// </summary>
    public void PlayBlinkingMoves(int remainingMoves)
    {
        if (this.movesDisplay == null || this.blinkingMovesTween != null)
        {
            return;
        }

        this.blinkingMovesTween = HOTween.To(this.movesDisplay, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 1.1f).Loops(-1, LoopType.Yoyo));
    }

    public void StopBlinkingMoves()
    {
        if (this.blinkingMovesTween != null)
        {
            this.blinkingMovesTween.Kill();
            this.blinkingMovesTween = null;
        }

        if (this.movesDisplay != null)
        {
            this.movesDisplay.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Flies a move from the moves display to the given HUD position, then calls onComplete.
    /// </summary>
    public void ShootMovesProjectile(Vector3 hudPosition, float duration, Action onComplete)
    {
        GameObject projectile = new GameObject("MovesProjectile");
        projectile.transform.SetParent(this.transform, false);
        projectile.transform.position = this.movesDisplay != null ? this.movesDisplay.position : this.transform.position;

        HOTween.To(projectile.transform, duration, new TweenParms().Prop("position", hudPosition).Ease(EaseType.EaseInOutQuad)
            .OnComplete(() =>
            {
                Destroy(projectile);
                if (onComplete != null)
                {
                    onComplete();
                }
            }));
    }
    #endregion

    private Vector3 WorldToHud(Vector3 worldPosition)
    {
        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;
        if (gameScene == null || gameScene.MainCamera == null || this.uGuiCamera == null)
        {
            return worldPosition;
        }

        Vector3 hudPosition = this.uGuiCamera.ScreenToWorldPoint(gameScene.MainCamera.WorldToScreenPoint(worldPosition));
        hudPosition.z = 0;
        return hudPosition;
    }
}
