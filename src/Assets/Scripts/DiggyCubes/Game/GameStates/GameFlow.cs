using UnityEngine;

/// <summary>
/// A state machine: states by id, the current state, and the switch from one state to the next.
/// </summary>
public class GameFlow
{
    public class State
    {
        public delegate State UpdateDelegate();
        public delegate void TransitionDelegate(State fromState);

        private int id;

        public UpdateDelegate Update;
        public TransitionDelegate Transition;

        public State(int id)
        {
            this.id = id;
        }

        public int Id
        {
            get { return this.id; }
        }
    }

    protected State[] states;

    private State currentState;

    public State CurrentState
    {
        get { return this.currentState; }
    }

    public State GetState(int id)
    {
        return this.states[id];
    }

    public void SetUpdateDelegate(State.UpdateDelegate update, int id)
    {
        this.states[id].Update = update;
    }

    public void SetTransitionDelegate(State.TransitionDelegate transition, int id)
    {
        this.states[id].Transition = transition;
    }

    /// <summary>
    /// Enters the given state; the flow has no previous state.
    /// </summary>
    public void Start(int id)
    {
        this.currentState = null;
        this.ChangeState(this.states[id]);
    }

    /// <summary>
    /// Updates the current state and moves to the state it returns.
    /// Returns false once the flow has no state left to run.
    /// </summary>
    public bool Update()
    {
        if (this.currentState == null)
        {
            return false;
        }

        State nextState = this.currentState.Update != null ? this.currentState.Update() : this.currentState;

        if (nextState != this.currentState)
        {
            this.ChangeState(nextState);
        }

        return this.currentState != null;
    }

    private void ChangeState(State nextState)
    {
        this.PrintDebugStateChanges(nextState);

        State fromState = this.currentState;
        this.currentState = nextState;

        if (nextState != null && nextState.Transition != null)
        {
            nextState.Transition(fromState);
        }
    }

    protected virtual void PrintDebugStateChanges(State nextState)
    {
        Debug.Log("GameFlow: " + (this.currentState != null ? this.currentState.Id.ToString() : "none") + " -> " + (nextState != null ? nextState.Id.ToString() : "none"));
    }
}
