/// <summary>
/// Runs a booster item through three numbered states on top of GameFlow, and each wrapper here
/// turns an ItemState into its int index before calling the base. The constructor makes one State
/// per ItemState. Their default Update delegates return WaitForInput after Activate, Resolve after
/// WaitForInput, and WaitForInput again after Resolve, so after activation the flow cycles between
/// waiting and resolving. A subclass changes this by swapping a delegate through SetUpdateDelegate.
/// Activate starts the flow at its first state.
/// </summary>
public abstract class BoosterFlow : GameFlow
{
	public enum ItemState
	{
		Activate = 0,
		WaitForInput = 1,
		Resolve = 2,
		
		/// <summary>
		/// Count sizes the states array, so any new state must take a value below it.
		/// </summary>
		Count = 3,
	}

	public BoosterFlow()
	{
		states = new State[(int)ItemState.Count];

		states[(int)ItemState.Activate] = new State((int)ItemState.Activate);
		states[(int)ItemState.WaitForInput] = new State((int)ItemState.WaitForInput);
		states[(int)ItemState.Resolve] = new State((int)ItemState.Resolve);

		states[(int)ItemState.Activate].Update = () => { return GetState(ItemState.WaitForInput); };
		states[(int)ItemState.WaitForInput].Update = () => { return GetState(ItemState.Resolve); };
		states[(int)ItemState.Resolve].Update = () => { return GetState(ItemState.WaitForInput); };
	}

	public State GetState(ItemState state)
	{
		return base.GetState((int)state);
	}

	public void SetUpdateDelegate(State.UpdateDelegate update, ItemState state)
	{
		base.SetUpdateDelegate(update, (int)state);
	}

	public void SetTransitionDelegate(State.TransitionDelegate transition, ItemState state)
	{
		base.SetTransitionDelegate(transition, (int)state);
	}

	public void Start(ItemState state)
	{
		base.Start((int)state);
	}

	public virtual void Activate()
	{
		Start(ItemState.Activate);
	}
}
