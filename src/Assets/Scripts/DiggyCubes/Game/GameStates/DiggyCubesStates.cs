/*
 * This is the base for every DiggyCubes state handler. It holds the flow, the scene and the state
 * id, and supplies default hooks that subclasses override. RealOnEnter is what the flow calls on
 * entry: it closes the previous state, logs, then calls the virtual OnEnter.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class DCBaseState : DiggyState
{
    protected DiggyCubesFlow cubeFlow = null;
    protected DiggyCubesGameScene gameScene = null;
    /// <summary>
    /// This counter is shared by all handlers and numbers the entry log lines. Dispose on any
    /// handler resets it to 0.
    /// </summary>
    static int STATE_COUNTER = 0;

    DiggyCubesFlow.GameState stateId;
    public DiggyCubesFlow.GameState StateId
    {
        get
        {
            return stateId;
        }
    }

	public DCBaseState( DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId )
    {
        cubeFlow = flow;
        gameScene = scene;        
        this.stateId = stateId;
    }

    public DiggyCubesFlow GetGameFlow()
    {
        return cubeFlow;
    }
    public DiggyCubesGameScene GetGameScene()
    {
        return gameScene;
    }

    public virtual void OnEnter(GameFlow.State fromState)
    {
        CheckTutorial();
    }

    public void RealOnEnter(GameFlow.State fromState)
    {
        // A null fromState means there is no previous state, so no exit runs.
        if (fromState != null)
        {
            cubeFlow.InvokePreviousStateExit(fromState.Id);
        }
        
        if( !DiggyCubesGameScene.DISABLE_LOGS )
        {
            ++STATE_COUNTER;
            Debug.Log(STATE_COUNTER + " - " + "Entering State : " + stateId.ToString());
        }
        OnEnter(fromState);
    }

    protected void CheckTutorial()
    {
    }

    /// <summary>
    /// Returning the current state keeps the flow where it is. Subclasses return another state to
    /// move on.
    /// </summary>
    public virtual GameFlow.State OnUpdate()
    {
        return cubeFlow.CurrentState;
    }

    public virtual void OnExit()
    {
        if( !DiggyCubesGameScene.DISABLE_LOGS )
        {
            Debug.Log("Exiting State : " + stateId.ToString());
        }
    }

    public virtual void OnGUI()
    {
    }

    /// <summary>
    /// After this the handler cannot reach the flow or scene, so it must not be entered again.
    /// </summary>
    public virtual void Dispose()
    {
        STATE_COUNTER = 0;
        cubeFlow = null;
        gameScene = null;
    }
}
