/*
 * Debug window that lists one reset row for each level tutorial and each map tutorial known to
 * TutorialPool. Pressing a row resets that tutorial in PlayerProfile, keyed by the row's
 * GameObject name. The rows are built once on Awake, and the grid's content is sized to fit them.
 * The entrance and exit slide animatablePanel between hideOffset below its rest position and the
 * rest position itself.
 */
using UnityEngine;
using Holoville.HOTween;

public class TutorialControlWindow : uGUIScreen {

    [SerializeField] RectTransform animatablePanel;
    [SerializeField] float hideOffset;
    [SerializeField] GameObject resetPrefab;
    [SerializeField] RectTransform resetParent;
    [SerializeField] UnityEngine.UI.GridLayoutGroup resetGroup; 

    int resetCount;

    private void Awake(){
        Populate();
    }

    public override void EntranceAnimation(){
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        // hideOffset is a distance below rest. A value of 300 puts the panel at y = -300 before it
        // eases up to 0.
        Vector3 _hideOffset = Vector3.zero;
        _hideOffset.y -= hideOffset;
        animatablePanel.anchoredPosition3D = _hideOffset;
        TweenParms parms = new TweenParms();
        parms.Prop("anchoredPosition3D", Vector3.zero);
        parms.Ease(EaseType.EaseOutBack);
        parms.OnComplete(OnShowCompleted);
        HOTween.To(animatablePanel, 0.5f, parms);
    }

    protected override void ExitAnimation()
    {
        base.ExitAnimation();
        Vector3 _hideOffset = Vector3.zero;
        _hideOffset.y -= hideOffset;
        TweenParms parms = new TweenParms();
        parms.Prop("anchoredPosition3D", _hideOffset);
        parms.Ease(EaseType.EaseOutBack);
        parms.OnComplete(OnHideCompleted);
        HOTween.To(animatablePanel, 0.5f, parms);
    }

    /// <summary>
    /// Level and map rows share one grid, with the level rows first.
    /// </summary>
    void Populate(){
        TutorialPool.Instance.ForEachLevelTutorial(PopulateLevelTutorials);
        TutorialPool.Instance.ForEachMapTutorial(PopulateMapTutorials);

        // Adjusting Grid Container Size
        float _cellSize = resetGroup.cellSize.y;
        float _spacingSize = resetGroup.spacing.y;
        Vector2 _gridSize = resetParent.sizeDelta;
        // Height is the row count times cell plus spacing. 12 rows with 40-unit cells and 5
        // spacing give 540.
        _gridSize.y = resetCount * (_cellSize + _spacingSize);
        resetParent.sizeDelta = _gridSize;
    }

    void PopulateLevelTutorials(LevelTutorial tutorial){
        var instance = (GameObject) Instantiate(resetPrefab) as GameObject;
        // The name is also the id passed to OnResetTutorial, so the label and the reset id are the
        // same string.
        instance.name = "Level_" + tutorial.target;
        instance.transform.SetParent(resetParent, false);
        // Counted per row for the grid height that Populate computes.
        resetCount++;

        ResetCheatObject data = instance.GetComponent<ResetCheatObject>();
        data.SetText("Level_" + tutorial.target);
        data.callback = OnResetTutorial;
    }

    void PopulateMapTutorials(MapTutorialData tutorial){
        var instance = (GameObject) Instantiate(resetPrefab) as GameObject;
        instance.name = tutorial.id;
        instance.transform.SetParent(resetParent, false);
        resetCount++;

        ResetCheatObject data = instance.GetComponent<ResetCheatObject>();
        data.SetText(tutorial.id);
        data.callback = OnResetTutorial;
    }

    void OnResetTutorial(string id){
        PlayerProfile.GetInstance().ResetTutorial(id);
    }

    public void CloseWindow(){
        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
    }
}
