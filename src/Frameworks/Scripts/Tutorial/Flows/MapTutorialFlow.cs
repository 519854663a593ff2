/*
 * Runs a map tutorial one action at a time, applying each TutorialAction to the shared
 * TutorialSystem. It follows the same start, progress and end cycle as the level flow, but without
 * match checks or board highlights. Instead it drives map input switches, camera pans, method
 * triggers and the cinematics banner. Ending the tutorial stores its id as complete in
 * PlayerProfile.
 */
using System;
using UnityEngine;

public class MapTutorialFlow : ATutorialFlow {

	private TutorialSystem	tSystem;

	private MapTutorialData	tutorial;

	private int				eventIndex;

	private bool			started;

	private bool			ended;

	public MapTutorialFlow(MapTutorialData t, TutorialSystem tutoSys) {
		tutorial = t;
		tSystem = tutoSys;

		started = ended = false;
	}

	#region Getter/Setter Methods
	/// <summary>
	/// A map flow always reports MAP.
	/// </summary>
	public override TutorialType GetType() {
		return TutorialType.MAP;
	}

	/// <summary>
	/// TAP is reported both before start and after the end.
	/// </summary>
	public override ActionClose GetActionClose() {
		if(!started || ended) {
			return ActionClose.TAP;
		}

		return tutorial.events.actions[eventIndex].actionClose;
	}

	public override string GetTutorialId() {
		return tutorial.id;
	}

	public override bool HasStarted() {
		return started;
	}

	public override bool HasEnded() {
		return ended;
	}
	#endregion
	#region Tutorial Progress Methods
	public override void StartTutorial() {
		if(started || ended) {
			return;
		}

		started		= true;
		eventIndex	= 0;
		DoAction();
	}

	public override void ProgressTutorial() {
		if(!started || ended) {
			return;
		}

		// With 2 actions, index 0 moves on to 1, and index 1 ends the tutorial.
		bool hasNext = eventIndex >= 0 && eventIndex + 1 < tutorial.events.actions.Length;

		tSystem.Clear(!hasNext, false);
		if(hasNext) {
			eventIndex++;
			DoAction();
		}
		else {
			EndTutorial();
		}
	}

	protected override void DoAction() {
		if(!started || ended) {
			return;
		}

		TutorialAction curAction = tutorial.events.actions[eventIndex];

		if(curAction.uiHighlights != null) {
			CreateUIHighlights(curAction.uiHighlights);
		}

		if(curAction.animationClip != null) {
			tSystem.CreateAnimation(curAction.animationClip);
		}

		if(curAction.mascot != null && !string.IsNullOrEmpty(curAction.mascot.mascotToUse)) {
			tSystem.UseMascot(curAction.mascot, true);
		}
		else {
			tSystem.ClearMascot(true);
		}

		if(curAction.mascot2 != null && !string.IsNullOrEmpty(curAction.mascot2.mascotToUse)) {
			tSystem.UseMascot(curAction.mascot2, false);
		}
		else {
			tSystem.ClearMascot(false);
		}

		// A message is shown only when its text is non-empty.
		if(curAction.message != null && !string.IsNullOrEmpty(curAction.message.text)) {
			tSystem.CreateMessage(curAction.message);
		}

		if(curAction.mapDisable != null) {
			tSystem.UpdateMapDisabledComponents(curAction.mapDisable);
		}

		if(curAction.enableDim) {
			tSystem.EnableDim();
		}

		if(curAction.actionClose == ActionClose.TIMEOUT || curAction.actionClose == ActionClose.TAP_OR_TIMEOUT) {
			tSystem.BeginEndOnTimeOut(curAction.actionCloseTimeout);
		}

		if(curAction.panCamera != null) {
			// The pan call gets the PanCamera data and two null arguments.
			tSystem.PanCameraAction(curAction.panCamera, null, null);
		}

		if(curAction.triggerMethod != null) {
			tSystem.TriggerMethodAction(curAction.triggerMethod);
		}

		if(curAction.tapButton != null) {
			tSystem.TapButtonAction(curAction.tapButton);
		}

		// When an action sets both banner flags, ShowCinematicsBanner is called before
		// HideCinematicsBanner.
		if(curAction.showCinematicsBanner) {
			tSystem.ShowCinematicsBanner();
		}

		if(curAction.hideCinematicsBanner) {
			tSystem.HideCinematicsBanner();
		}
	}

	private void CreateUIHighlights(UIHighlights uiHighlights) {
		foreach(TutorialUIData uiData in uiHighlights.highlights) {
			tSystem.HighlightUI(uiData);
		}
	}

	/// <summary>
	/// Runs once. The system's tutorial end comes first, then PlayerProfile stores the id as
	/// complete.
	/// </summary>
	protected override void EndTutorial() {
		if(!started || ended) {
			return;
		}

		ended = true;
		tSystem.EndTutorial();

		PlayerProfile.GetInstance().SetTutorialComplete(tutorial.id);
	}
	#endregion
	/// <summary>
	/// Visits every action in order, and does nothing when the tutorial, its events or its action
	/// array is null.
	/// </summary>
	public override void ForEach(Action<TutorialAction> onLoop) {
		if(tutorial == null) {
			return;
		}
		if(tutorial.events == null) {
			return;
		}
		if(tutorial.events.actions == null) {
			return;
		}
		foreach(TutorialAction action in tutorial.events.actions) {
			onLoop(action);
		}
	}
}
