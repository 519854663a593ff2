/*
 * Runs the DiggyCubes game as a state machine built on GameFlow. Each GameState value is an index
 * into the states array made in the constructor. InitStates pairs each index with a DCBaseState
 * handler and registers that handler's RealOnEnter and OnUpdate as the state's transition and
 * update delegates. The handlers are kept in baseStates, which the flow searches by id to run
 * exit, GUI and dispose calls on the right one. The calls go in this order: constructor,
 * InitStates, then Start, with DisposeStates ending use.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiggyCubesFlow : GameFlow
{
    //  Order based on Flow Design
    public enum GameState
    {
        // INITIALIZATION
        LoadBoard,
        Briefing,
        InitializeBoard,
        WaitForUserInput,
        Shuffle,
        NoValidMoves,
        Pause,
        Gacha,
        DetermineRemovables,
        PauseBoardTutorial,

        // USER ACTION
        SwapCubes,
        UndoSwap,
        ClearRemovables,
        OnGachaFilled,
        SpawnCubes,
        NoMoreMoves,
        BoardSwitch,
        TriggerBombs,
        TriggerGacha,
        ConvertMoves,
        CubeCollectCompensation,
        EndGame,
        GachaSelectTarget,
        GachaExecuteAction,
        ComboCommendation,

        BoardAnimation,

        Roulette,

        /// <summary>
        /// Count is a sentinel, not a playable state. Its value (27) is the length of the states
        /// array, so each value above it is a valid index. A new state must go before Count and
        /// needs a matching handler in InitStates.
        /// </summary>
        Count
    }

    private DCLoadBoardState loadBoardState;
    private DCBriefingState briefingState;
    private DCInitializeState initState;
    private DCWaitForInputState inputState;
    private DCShuffleState shuffleState;
    private DCNovalidMovesState noValidMovesState;
    private DCPauseState pauseState;
    private DCGachaState gachaState;
    private DCDetermineRemovables determineRemovables;
    private DCClearRemovables clearRemovables;
    private DCOnGachaFilledState onGachaFilled;
    private DCUndoSwapState undoSwapState;
    private DCSwapCubesState swapCubesState;
    private DCSpawnCubesState spawnState;
    private DCNoMoreMovesState noMoreMovesState;
    private DCBoardSwitchState boardSwitchState;
    private DCTriggerBombsState triggerBombsState;
    private DCTriggerGachaState triggerGachaState;
    private DCCollectCubeCompensation collectCubesState;
    private DCConvertMovesState convertMovesState;
    private DCEndGameState endGameState;
    private DCGachaSelectTargetState gachaSelectTargetState;
    private DCGachaExecuteActionState gachaExecuteActionState;
    private DCComboCommendation comboCommendationState;
    private DCBoardAnimationState boardAnimationState;
    private DCRouletteState rouletteState;
    private DCPauseBoardTutorialState pauseBoardTutorial;

    /// <summary>
    /// This is the registry the flow searches by state id for exit, GUI and dispose calls. It is
    /// filled by InitStates and set to null by DisposeStates, so those lookups may only run between
    /// the two.
    /// </summary>
    List<DCBaseState> baseStates = new List<DCBaseState>();

    public DiggyCubesFlow()
    {
        // The array is sized by Count so that casting any real GameState to int gives a valid
        // slot, for example Briefing to 1.
        states = new GameFlow.State[ (int) GameState.Count ];

        //  build all the states
        foreach( GameState gState in System.Enum.GetValues( typeof( GameState ) ) )
        {
            // Count would index one past the end of the array, so it gets no State.
            if( gState == GameState.Count )
            {
                continue;
            }

            Debug.Log("gState: " + gState.ToString() );

            states[ (int) gState ] = new GameFlow.State( (int) gState );
            // This is a placeholder update that looks up the State for the enum value. InitStates
            // later replaces it with the handler's OnUpdate through SetUpdateDelegate.
            states[ (int) gState ].Update =
                () =>
                {
                    return GetState( gState );
                };
        }
    }

    /// <summary>
    /// This creates one handler for every GameState except Count, 27 in all, each bound to this
    /// flow, the scene and its own id. It then hooks the handlers into the base flow. It must run
    /// after the constructor, which made the State slots being wired here.
    /// </summary>
    public void InitStates( DiggyCubesGameScene gameScene )
    {
        loadBoardState = new DCLoadBoardState( this, gameScene, GameState.LoadBoard );
        briefingState = new DCBriefingState( this, gameScene, GameState.Briefing );
        initState = new DCInitializeState( this, gameScene, GameState.InitializeBoard );
        inputState = new DCWaitForInputState( this, gameScene, GameState.WaitForUserInput );
        shuffleState = new DCShuffleState( this, gameScene, GameState.Shuffle );
        noValidMovesState = new DCNovalidMovesState( this, gameScene, GameState.NoValidMoves );
        pauseState = new DCPauseState( this, gameScene, GameState.Pause );
        gachaState = new DCGachaState( this, gameScene, GameState.Gacha );
        determineRemovables = new DCDetermineRemovables( this, gameScene, GameState.DetermineRemovables );
        clearRemovables = new DCClearRemovables( this, gameScene, GameState.ClearRemovables );
        onGachaFilled = new DCOnGachaFilledState( this, gameScene, GameState.OnGachaFilled );
        undoSwapState = new DCUndoSwapState( this, gameScene, GameState.UndoSwap );
        swapCubesState = new DCSwapCubesState( this, gameScene, GameState.SwapCubes );
        comboCommendationState = new DCComboCommendation( this, gameScene, GameState.ComboCommendation );
        boardAnimationState = new DCBoardAnimationState( this, gameScene, GameState.BoardAnimation );
        rouletteState = new DCRouletteState( this, gameScene, GameState.Roulette );
        spawnState = new DCSpawnCubesState( this, gameScene, GameState.SpawnCubes );
        noMoreMovesState = new DCNoMoreMovesState( this, gameScene, GameState.NoMoreMoves );
        boardSwitchState = new DCBoardSwitchState( this, gameScene, GameState.BoardSwitch );
        triggerBombsState = new DCTriggerBombsState( this, gameScene, GameState.TriggerBombs );
        triggerGachaState = new DCTriggerGachaState( this, gameScene, GameState.TriggerGacha );
        convertMovesState = new DCConvertMovesState( this, gameScene, GameState.ConvertMoves );
        endGameState = new DCEndGameState( this, gameScene, GameState.EndGame );
        gachaSelectTargetState = new DCGachaSelectTargetState( this, gameScene, GameState.GachaSelectTarget );
        gachaExecuteActionState = new DCGachaExecuteActionState( this, gameScene, GameState.GachaExecuteAction );
        collectCubesState = new DCCollectCubeCompensation( this, gameScene, GameState.CubeCollectCompensation );
        pauseBoardTutorial = new DCPauseBoardTutorialState( this, gameScene, GameState.PauseBoardTutorial );

        baseStates.Add( loadBoardState );
        baseStates.Add( briefingState );
        baseStates.Add( initState );
        baseStates.Add( inputState );
        baseStates.Add( shuffleState );
        baseStates.Add( noValidMovesState );
        baseStates.Add( pauseState );
        baseStates.Add( gachaState );
        baseStates.Add( determineRemovables );
        baseStates.Add( pauseBoardTutorial );
        baseStates.Add( clearRemovables );
        baseStates.Add( onGachaFilled );
        baseStates.Add( undoSwapState );
        baseStates.Add( comboCommendationState );
        baseStates.Add( boardAnimationState );
        baseStates.Add( rouletteState );
        baseStates.Add( swapCubesState );
        baseStates.Add( spawnState );
        baseStates.Add( noMoreMovesState );
        baseStates.Add( boardSwitchState );
        baseStates.Add( triggerBombsState );
        baseStates.Add( triggerGachaState );
        baseStates.Add( convertMovesState );
        baseStates.Add( endGameState );
        baseStates.Add( gachaSelectTargetState );
        baseStates.Add( gachaExecuteActionState );
        baseStates.Add( collectCubesState );

        foreach( DCBaseState state in baseStates )
        {
            // RealOnEnter is registered rather than OnEnter, so entering any state first runs
            // OnExit on the state being left and only then the new handler's OnEnter.
            SetTransitionDelegate( state.RealOnEnter, state.StateId );
            SetUpdateDelegate( state.OnUpdate, state.StateId );
        }
    }

    /// <summary>
    /// This is a linear search over the handlers. It returns null when no handler has the id, for
    /// example 27 (Count).
    /// </summary>
    public DCBaseState GetBaseState(int stateId)
    {
        foreach( DCBaseState state in baseStates )
        {
            if( (int) state.StateId == stateId )
            {
                return state;
            }
        }

        return null;
    }

    /// <summary>
    /// This calls OnExit on the handler whose id matches and stops there. An id with no handler
    /// does nothing.
    /// </summary>
    public void InvokePreviousStateExit(int fromStateId)
    {
        foreach( DCBaseState state in baseStates )
        {
            if( (int) state.StateId == fromStateId )
            {
                state.OnExit();
                break;
            }
        }
    }

    /// <summary>
    /// The overloads below cast the enum to its int index and forward to GameFlow.
    /// </summary>
    public GameFlow.State GetState( GameState state )
    {
        return base.GetState( (int) state );
    }

    public void SetUpdateDelegate( GameFlow.State.UpdateDelegate update, GameState state )
    {
        SetUpdateDelegate( update, (int) state );
    }

    public void SetTransitionDelegate( GameFlow.State.TransitionDelegate transition, GameState state )
    {
        SetTransitionDelegate( transition, (int) state );
    }

    //  hook up the system
    public void Start( GameState state )
    {
        base.Start( (int) state );
    }

    /// <summary>
    /// This override is empty, so it adds no output of its own on state changes. Entry and exit
    /// logging happens in DCBaseState.
    /// </summary>
    protected override void PrintDebugStateChanges( GameFlow.State nextState )
    {
    }

	/// <summary>
	/// This forwards to the OnGUI of whichever handler owns CurrentState, and does nothing if none
	/// matches.
	/// </summary>
	public void OnGUI ()
    {
        foreach( DCBaseState state in baseStates )
        {
            if( (int) state.StateId == CurrentState.Id )
            {
                state.OnGUI();
                break;
            }
        }
	}

    /// <summary>
    /// Each handler drops its flow and scene references. The list is then cleared and set to null,
    /// so GetBaseState, InvokePreviousStateExit and OnGUI must not run afterwards.
    /// </summary>
    public void DisposeStates()
    {
        baseStates.ForEach( (dcStates) => dcStates.Dispose() );
        baseStates.Clear();
        baseStates = null;
    }
}
