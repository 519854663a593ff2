using UnityEngine;

/// <summary>
/// Waits for the player: a cube picked and dragged or tapped onto a neighbour starts a swap; a pet picked for
/// its power, the pause menu, no moves left and a stuck board lead to their own states.
/// </summary>
public class DCWaitForInputState : DCBaseState
{
    private bool hasTutorial;

    public bool HasTutorial
    {
        get { return this.hasTutorial; }
    }

    public DCWaitForInputState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) { }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);

        gameScene.ResetTilesInteracted();
        gameScene.ResetSwapTiles();
        gameScene.FindValidMoves();
        DCInputManager.GetInstance().ResetHoldTime();

        string selectedLevel = PlayerProfile.GetInstance().SelectedLevel.ToString();
        this.hasTutorial = TutorialPool.Instance.GetLevelTutorial(selectedLevel) != null
            && !PlayerProfile.GetInstance().IsTutorialComplete("Level_" + selectedLevel);

        if (gameScene.Tutorial_System.HasActiveTutorial && !gameScene.Tutorial_System.TutorialStarted)
        {
            gameScene.Tutorial_System.StartTutorial();
        }
    }

    public override GameFlow.State OnUpdate()
    {
        if (DCPauseState.IS_DISPLAYED)
        {
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.Pause);
        }

        if (gameScene.usedGachaponView != null && gameScene.usedGachaponView.IsSelectingTarget)
        {
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.GachaSelectTarget);
        }

        if (gameScene.usedGachaponView != null && gameScene.usedGachaponView.IsReadyToFire)
        {
            gameScene.usedGachaponView.IsReadyToFire = false;
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.Gacha);
        }

        if (gameScene.GetRemainingMoves() <= 0)
        {
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.NoMoreMoves);
        }

        if (gameScene.takeMeToShufflePleaseJM || !gameScene.HasValidMoves)
        {
            gameScene.takeMeToShufflePleaseJM = false;
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.Shuffle);
        }

        if (gameScene.CheckIfCubesAreMoving())
        {
            return GetGameFlow().CurrentState;
        }

        if (this.CheckForSwap())
        {
            return GetGameFlow().GetState(DiggyCubesFlow.GameState.SwapCubes);
        }

        return GetGameFlow().CurrentState;
    }

    /// <summary>
    /// Picks the touched cube, and takes a neighbour touched or dragged onto next as the cube to swap with.
    /// </summary>
    private bool CheckForSwap()
    {
        DCInputManager input = DCInputManager.GetInstance();
        bool inputPressed = input.GetInputPressed();
        bool inputHeld = input.GetInputHold();
        bool inputReleased = input.GetInputReleased();

        if (!inputPressed && !inputHeld && !inputReleased)
        {
            return false;
        }

        GameTile<Transform> touchedTile = this.GetTouchedTile(input);
        GameTile<Transform> pickedTile = gameScene.PickedGameTile;

        if (touchedTile != null && pickedTile != null && touchedTile.IsAdjacentTo(pickedTile) && (inputPressed || inputHeld))
        {
            if (!DCMatchCheck.IsGameTileSwappable(gameScene, touchedTile))
            {
                return false;
            }

            if (gameScene.Tutorial_System.IsInTutorial
                && !(gameScene.Tutorial_System.IsPickedTile((int)pickedTile.X, (int)pickedTile.Y) && gameScene.Tutorial_System.IsTileToSwap((int)touchedTile.X, (int)touchedTile.Y))
                && !(gameScene.Tutorial_System.IsPickedTile((int)touchedTile.X, (int)touchedTile.Y) && gameScene.Tutorial_System.IsTileToSwap((int)pickedTile.X, (int)pickedTile.Y)))
            {
                gameScene.ResetTilesInteracted();
                return false;
            }

            gameScene.TileToSwap = touchedTile;
            return gameScene.TileToSwap != null;
        }

        if (inputPressed && touchedTile != null && (pickedTile == null || !touchedTile.IsSameTile(pickedTile)))
        {
            gameScene.ResetTilesInteracted();

            if (DCMatchCheck.IsGameTileSwappable(gameScene, touchedTile))
            {
                gameScene.SetPickedTile((int)touchedTile.X, (int)touchedTile.Y);

                DCCube cube = GameScene.GetCubeFromGameTile(touchedTile) as DCCube;
                if (cube != null)
                {
                    cube.AnimateTapAndHold(DCInputManager.HOLD_TIMEOUT);
                }
            }
        }

        if (inputReleased)
        {
            input.ResetHoldTime();
        }

        return false;
    }

    private GameTile<Transform> GetTouchedTile(DCInputManager input)
    {
        Vector2 tileIndex = input.GetGameTileIndex();
        if (tileIndex.x < 0 || tileIndex.y < 0 || tileIndex.x >= gameScene.BoardWidth || tileIndex.y >= gameScene.BoardHeight)
        {
            return null;
        }

        return gameScene.DCGameBoardProperty[(int)tileIndex.x, (int)tileIndex.y];
    }
}
