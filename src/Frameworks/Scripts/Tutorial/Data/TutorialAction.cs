/*
 * JSON-mapped single tutorial step. Each non-null sub-object or true flag makes a flow call the
 * matching TutorialSystem feature, and actionClose decides how the step ends.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialAction")]
public class TutorialAction {
	public string highlightTargetName = string.Empty;

	public string throbTarget = string.Empty;

	public BoardHighlights	boardHighlights;

	public UIHighlights		uiHighlights;

	public TutorialAnimationData animationClip;

	public MascotData		mascot;

	public MascotData		mascot2;

	public TutorialMessage	message;

	public DragAnimation	dragAnimation;

	public TutorialMapDisable mapDisable;

	public PanCamera		panCamera;

	public TriggerMethod	triggerMethod;

	public TapButtonData	tapButton;

	public bool				enableDim;

	public bool				enterPauseBoard;

	public bool				throbObjectives;

	public bool				highlightObjectives;

	public bool				showCinematicsBanner;

	public bool				hideCinematicsBanner;

	/// <summary>
	/// Steps end on any input unless the data says otherwise. The timeout is read only when the
	/// close mode is TIMEOUT or TAP_OR_TIMEOUT.
	/// </summary>
	public ActionClose		actionClose = ActionClose.ANY_INPUT;

	public float			actionCloseTimeout = 0.5f;
}
