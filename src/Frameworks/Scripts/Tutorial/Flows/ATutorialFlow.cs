/*
 * Common contract for running a tutorial as an ordered list of actions. A flow can be started,
 * advanced, queried for state, type, id and the current close mode, and walked action by action.
 * Subclasses perform each action in DoAction and finish in EndTutorial.
 */
using System;

public abstract class ATutorialFlow {
	/// <summary>
	/// Returns a TutorialType and hides object.GetType for code that holds a flow reference.
	/// </summary>
	public abstract TutorialType	GetType();

	public abstract ActionClose		GetActionClose();

	public abstract string			GetTutorialId();

	public abstract bool			HasStarted();

	public abstract bool			HasEnded();

	public abstract void			StartTutorial();

	public abstract void			ProgressTutorial();

	protected abstract void			DoAction();

	protected abstract void			EndTutorial();

	public abstract void			ForEach(Action<TutorialAction> onLoop);
}
