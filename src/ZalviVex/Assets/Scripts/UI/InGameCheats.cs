/*
 * Cheat panel that slides in to fill its parent and slides back out to the hideOffsetMin and
 * hideOffsetMax offsets. Show stores the HUD and game scene the cheats act on, so Show must run
 * before any cheat is used. The win and lose cheats move the score to a level threshold and raise
 * a static flag on DiggyCubesGameScene. The other cheats call scene cheat hooks, and all but
 * AddFiveMoves and RestartGame close the panel afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class InGameCheats : MonoBehaviour
{
    [SerializeField] RectTransform rectTransform;
    [SerializeField] Vector2 hideOffsetMin;
    [SerializeField] Vector2 hideOffsetMax;

    /// <summary>
    /// Set by Show and cleared only when the hide tween completes, so Show is ignored while the
    /// panel is still sliding out.
    /// </summary>
    bool isDisplayed = false;
    public bool IsDisplayed {
        get { return isDisplayed; }
    }

    uInGameHUD hud;
    DiggyCubesGameScene gameScene;

    public void Show(uInGameHUD hud, DiggyCubesGameScene gameScene)
    {
        if(isDisplayed) return;

        this.hud = hud;
        this.gameScene = gameScene;
        isDisplayed = true;
        TweenParms parms = new TweenParms();
        parms.Prop("offsetMin", Vector2.zero);
        parms.Prop("offsetMax", Vector2.zero);
        parms.Ease(EaseType.EaseOutBack);
        HOTween.To(transform, 0.5f, parms);
    }

    /// <summary>
    /// Hide has no isDisplayed check, so it tweens even when the panel is already hidden.
    /// </summary>
    public void Hide()
    {
        TweenParms parms = new TweenParms();
        parms.Prop("offsetMin", hideOffsetMin);
        parms.Prop("offsetMax", hideOffsetMax);
        parms.Ease(EaseType.EaseOutBack);
        parms.OnComplete(() =>
        {
            isDisplayed = false;
        });
        HOTween.To(transform, 0.5f, parms);
    }


    public void AutoWin3Stars()
    {
        DiggyCubesGameScene.winFromCheats = true;
        // Passes the gap to the threshold so the score lands exactly on it. With scoreGold 5000
        // and a score of 3200, it tracks 1800.
        gameScene.DCGameStats.TrackScore(gameScene.DCLevelDataProperty.scoreGold - gameScene.DCGameStats.Score);
        hud.UpdateScore(gameScene.DCGameStats.Score);
        Hide();
    }

    public void AutoWin2Stars()
    {
        DiggyCubesGameScene.winFromCheats = true;
        gameScene.DCGameStats.TrackScore(gameScene.DCLevelDataProperty.scoreSilver - gameScene.DCGameStats.Score);
        hud.UpdateScore(gameScene.DCGameStats.Score);
        Hide();
    }

    public void AutoWin1Star()
    {
        DiggyCubesGameScene.winFromCheats = true;
        gameScene.DCGameStats.TrackScore(gameScene.DCLevelDataProperty.scoreObjective - gameScene.DCGameStats.Score);
        hud.UpdateScore(gameScene.DCGameStats.Score);
        Hide();
    }

    public void AutoLose()
    {
        DiggyCubesGameScene.loseFromCheats = true;
        // Zeroes the score, then sets it to 80% of the objective, rounded down. An objective of
        // 1000 gives 800, which is below the one-star threshold.
        gameScene.DCGameStats.TrackScore(-gameScene.DCGameStats.Score);
        gameScene.DCGameStats.TrackScore(Mathf.FloorToInt(gameScene.DCLevelDataProperty.scoreObjective * 0.8f));
        hud.UpdateScore(gameScene.DCGameStats.Score);
        // Records one move for each remaining move, so none are left.
        for(int i = gameScene.GetRemainingMoves(); i > 0; i--){
            gameScene.DCGameStats.TrackMove();
        }
        UIDataManager.Instance.ChangeValue("MoveConstraint", "0");
        Hide();
    }

    public void AutoMovesCompen()
    {
        // Runs the one-star win with this extra flag raised first.
        DiggyCubesGameScene.goToMovesCompensation = true;
        AutoWin1Star();
    }

    public void EnableUndoSwap()
    {
        gameScene.CheatToggleUndoSwap(true);
        Hide();
    }

    public void DisableUndoSwap()
    {
        gameScene.CheatToggleUndoSwap(false);
        Hide();
    }

    public void ShuffleBoard()
    {
        gameScene.CheatForceShuffle();
        Hide();
    }

    /// <summary>
    /// Leaves the panel open.
    /// </summary>
    public void AddFiveMoves()
    {
        gameScene.AddFiveMoves();
    }

    public void ReduceMovesToOne()
    {
        gameScene.CheatTakeMeDownToOne();
        Hide();
    }

    public void FillGachapon()
    {
        // Adds 10 mana, then refreshes the mana fill and every gachapon charge fill so they show
        // the new value.
        gameScene.Mana += 10;
        DiggyCubesGameScene.Instance.UGuiHUD.UpdateManaFillImage();
        hud.UpdateAllGachaponViewChargeFills();
        DCSoundManager.GetInstance().PlaySfx("GetMana", true, 0f);
        Hide();
    }

    public void ConvertNextCubeToVBomb()
    {
        gameScene.CheatConvertNextCubeToBomb(CubeStatus.BombLineVertical);
        Hide();
    }

    public void ConvertNextCubeToHBomb()
    {
        gameScene.CheatConvertNextCubeToBomb(CubeStatus.BombLineHorizontal);
        Hide();
    }

    public void ConvertNextCubeToAreaBomb()
    {
        gameScene.CheatConvertNextCubeToBomb(CubeStatus.BombArea);
        Hide();
    }

    public void ConvertNextCubeToColorBomb()
    {
        gameScene.CheatConvertNextCubeToBomb(CubeStatus.BombColor);
        Hide();
    }

    public void RestartGame()
    {
        // Grants one heart before retrying the level, and leaves the panel open.
        UserItemHandler.GetInstance().Controller.AddHeart(1);
        gameScene.RetryLevel();
    }
}
