using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// At the end of the level, fires a pet whose mana is full and whose power targets cubes, at random cubes.
/// </summary>
public class DCTriggerGachaState : DCBaseState
{
    private bool hasPUBForTrigger;
    private uGachaponView viewToTrigger;

    public bool HasPUBForTrigger
    {
        get { return this.hasPUBForTrigger; }
    }

    public DCTriggerGachaState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

    /// <summary>
    /// Looks for a pet with full mana whose power targets cubes.
    /// </summary>
    public void CheckIfHasPUBForTrigger()
    {
        this.viewToTrigger = null;

        for (int i = 0; i < gameScene.UGuiHUD.GachaponViewCount(); i++)
        {
            uGachaponView view = gameScene.UGuiHUD.GetGachaponView(i);
            if (view.Gachapon != null && view.Gachapon.IsManaRequirementMet && view.Gachapon.GetCurrentTargetType() == GachaponTargetType.CUBE)
            {
                this.viewToTrigger = view;
                break;
            }
        }

        this.hasPUBForTrigger = this.viewToTrigger != null;
    }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        if (this.viewToTrigger == null)
        {
            this.CheckIfHasPUBForTrigger();
        }

        if (this.viewToTrigger == null)
        {
            return;
        }

        DCGachapon gachapon = this.viewToTrigger.Gachapon;
        gameScene.Mana -= gachapon.GetCurrentManaCost();

        List<GameTile<Transform>> candidates = new List<GameTile<Transform>>();
        foreach (GameTile<Transform> gameTile in gameScene.DCGameBoardProperty.AllTilesByRow())
        {
            DCCube cube = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
            if (cube != null && !cube.IsAnItem && DiggyCubesGameScene.GetBlockerFromGameTile(gameTile) == null)
            {
                candidates.Add(gameTile);
            }
        }

        gachapon.targets.Clear();
        for (int i = 0; i < gachapon.GetCurrentNumberOfTargets() && candidates.Count > 0; i++)
        {
            int index = Random.Range(0, candidates.Count);
            gachapon.targets.Add(candidates[index]);
            candidates.RemoveAt(index);
        }

        gameScene.usedGachaponView = this.viewToTrigger;
        this.viewToTrigger = null;
        this.hasPUBForTrigger = false;
    }

    public override GameFlow.State OnUpdate()
    {
        if (gameScene.usedGachaponView == null || gameScene.usedGachaponView.Gachapon == null || gameScene.usedGachaponView.Gachapon.targets.Count == 0)
        {
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
        }

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.Gacha);
    }

    public override void Dispose()
    {
        this.viewToTrigger = null;
        base.Dispose();
    }
}
