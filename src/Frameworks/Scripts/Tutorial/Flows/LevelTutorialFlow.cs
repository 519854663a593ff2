/*
 * Runs a level tutorial one action at a time, turning each TutorialAction into calls on the shared
 * TutorialSystem and answering board queries about which tiles the player may use. StartTutorial
 * runs action 0. Each ProgressTutorial clears the system's current effects, then runs the next
 * action or, after the last one, ends the tutorial. Match actions that fail
 * TutorialSystem.VerifyMatch are skipped by moving straight on. The started and ended flags make
 * the progress methods do nothing before start and after end.
 */
using System;
using UnityEngine;

public class LevelTutorialFlow : ATutorialFlow {

	private TutorialSystem	tSystem;

	private LevelTutorial	tutorial;

	/// <summary>
	/// Index of the current action, meaningful only while the flow is started and not ended.
	/// </summary>
	private int				eventIndex;

	private bool			started;

	private bool			ended;

	/// <summary>
	/// Set when DoAction skips a match action, and reset whenever a following action exists. It
	/// therefore reaches EndTutorial as true only when the final action was skipped.
	/// </summary>
	private bool			isActionSkipped;

	private TutorialType	tutorialType;

	public LevelTutorialFlow(LevelTutorial t, TutorialSystem tutoSys) {
		tutorial	= t;
		tSystem		= tutoSys;

		// Only the exact string "Event" selects EVENT. Any other value leaves the field at the
		// enum's default.
		if(tutorial.tutorialType == "Event") {
			tutorialType = TutorialType.EVENT;
		}

		started = ended = false;
	}

	#region Getter/Setter Methods
	public override bool HasStarted() {
		return started;
	}

	public override bool HasEnded() {
		return ended;
	}

	public bool ImmediatelyShowUI {
		get {
			return tutorial.immediatelyShowUI;
		}
	}

	/// <summary>
	/// Close mode of the last action regardless of progress, or NONE when there is no tutorial or
	/// no events.
	/// </summary>
	public ActionClose LastActionClose {
		get {
			if(tutorial == null) {
				return ActionClose.NONE;
			}

			if(tutorial.events == null || tutorial.events.actions.Length == 0) {
				return ActionClose.NONE;
			}

			return tutorial.events.actions[tutorial.events.actions.Length - 1].actionClose;
		}
	}

	public override TutorialType GetType() {
		return tutorialType;
	}

	/// <summary>
	/// Before start this reports TAP. After the end it reports the last action's mode, so callers
	/// can still see how the tutorial closed.
	/// </summary>
	public override ActionClose GetActionClose() {
		if(!started) {
			return ActionClose.TAP;
		}

		if(ended) {
			return tutorial.events.actions[tutorial.events.actions.Length - 1].actionClose;
		}
		else {
			return tutorial.events.actions[eventIndex].actionClose;
		}
	}

	public override string GetTutorialId() {
		// For example, a LEVEL tutorial with target "12" gives "Level_12", while an EVENT tutorial
		// returns the target alone.
		return ((tutorialType == TutorialType.LEVEL) ? "Level_" : string.Empty) + tutorial.target;
	}

	/// <summary>
	/// The current action's flag while running, false otherwise.
	/// </summary>
	public bool EnterPauseBoard {
		get {
			if(!started || ended) {
				return false;
			}

			return tutorial.events.actions[eventIndex].enterPauseBoard;
		}
	}
	#endregion
	#region Tutorial Progress Methods
	/// <summary>
	/// Runs only once. A second call, or a call after the end, does nothing.
	/// </summary>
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

		// With 3 actions, index 1 gives hasNext true and moves to 2; index 2 gives false and the
		// tutorial ends.
		bool hasNext = eventIndex >= 0 && eventIndex + 1 < tutorial.events.actions.Length;

		// Effects are cleared before the next action runs. The first argument is true only on the
		// final clear.
		tSystem.Clear(!hasNext, false);
		if(hasNext) {
			isActionSkipped = false;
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

		TutorialAction curAction	= tutorial.events.actions[eventIndex];

		bool doAction				= true;
		// A MATCH action with board data first asks TutorialSystem to verify the move. Any other
		// action always runs.
		if(curAction.actionClose == ActionClose.MATCH && curAction.boardHighlights != null) {
			doAction = tSystem.VerifyMatch(curAction.boardHighlights);
		}

		// A rejected action is skipped by progressing at once. One call can chain through several
		// rejected actions in a row.
		if(!doAction) {
			isActionSkipped = true;
			ProgressTutorial();
			return;
		}

		if(curAction.boardHighlights != null) {
			CreateBoardHighlights(curAction.boardHighlights);
		}

		if(curAction.uiHighlights != null) {
			CreateUIHighlights(curAction.uiHighlights);
		}

		if(curAction.animationClip != null) {
			tSystem.CreateAnimation(curAction.animationClip);
		}

		// Each action either sets or clears both mascot slots, so an earlier mascot disappears
		// unless this action names one again.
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

		if(curAction.message != null) {
			tSystem.CreateMessage(curAction.message);
		}

		if(curAction.enableDim) {
			tSystem.EnableDim();
		}

		// Only the timed close modes start the timer.
		if(curAction.actionClose == ActionClose.TIMEOUT || curAction.actionClose == ActionClose.TAP_OR_TIMEOUT) {
			tSystem.BeginEndOnTimeOut(curAction.actionCloseTimeout);
		}

		if(curAction.throbObjectives) {
			tSystem.ThrobObjectives();
		}

		// The empty default means there is no throb target.
		if(curAction.throbTarget != string.Empty) {
			tSystem.ThrobTarget(curAction.throbTarget);
		}

		if(curAction.highlightTargetName != null) {
			tSystem.HighlightTargetObject(curAction.highlightTargetName);
		}

		if(curAction.highlightObjectives) {
			tSystem.HighlightGameObjectives();
		}

		if(curAction.dragAnimation != null) {
			tSystem.CreateDragAnimation(curAction.dragAnimation);
		}

		if(curAction.tapButton != null) {
			tSystem.TapButtonAction(curAction.tapButton);
		}

		// While running, GetActionClose is the current action's mode. The hand direction is
		// derived from the picked tile and the swap tile.
		if(GetActionClose() == ActionClose.MATCH && curAction.boardHighlights != null) {
			tSystem.AnimateHandOnPickedTile(GetMatchDirection(curAction.boardHighlights), curAction.boardHighlights.pickedTile);
		}
	}

	/// <summary>
	/// Applies board data in three independent passes: grids, round masks, then throb targets.
	/// </summary>
	private void CreateBoardHighlights(BoardHighlights boardHighlights) {
		//Highlights
		if(boardHighlights.grids != null) {
			// Merged grids become one rectangle around their bounding box, padded by 0.75 cells.
			// Unmerged grids are highlighted one tile at a time.
			if(boardHighlights.mergeGrids) {
				//Find the bounding rectangle of the grids
				int minX = -1;
				int maxX = -1;
				int minY = -1;
				int maxY = -1;

				// An empty grids array leaves all four bounds at -1, which yields
				// HighlightBoard(-1, 1, 1.75, 1.75).
				foreach(GridPosition grid in boardHighlights.grids) {
					if(minX == -1 || grid.x < minX) {
						minX = grid.x;
					}
					if(maxX == -1 || grid.x > maxX) {
						maxX = grid.x;
					}
					if(minY == -1 || grid.y < minY) {
						minY = grid.y;
					}
					if(maxY == -1 || grid.y > maxY) {
						maxY = grid.y;
					}
				}

				{
					// For grids (2,3) and (4,5): width is 4+1-2+0.75 = 3.75, height is 3.75, and
					// the centre is (3,4). The call becomes HighlightBoard(3, -4, 3.75, 3.75),
					// with y negated.
					float width		= maxX + 1 - minX + 0.75f;
					float height	= maxY + 1 - minY + 0.75f;
					float posX		= (maxX + minX) * 0.5f;
					float posY		= (maxY + minY) * 0.5f;

					tSystem.HighlightBoard(posX, -posY, width, height);
				}
			}
			else {
				foreach(GridPosition grid in boardHighlights.grids) {
					tSystem.HighlightTile(grid, false);
				}
			}
		}

		//Round Masks
		if(boardHighlights.roundMask != null) {
			// Round masks use the same single-tile highlight, with the flag set to true.
			foreach(GridPosition grid in boardHighlights.roundMask) {
				tSystem.HighlightTile(grid, true);
			}
		}

		//ThrobTargets
		if(boardHighlights.throbTarget != null) {
			foreach(GridPosition grid in boardHighlights.throbTarget) {
				tSystem.ThrobCubeTarget(grid);
			}
		}
	}

	private void CreateUIHighlights(UIHighlights uiHighlights) {
		foreach(TutorialUIData uiData in uiHighlights.highlights) {
			tSystem.HighlightUI(uiData);
		}
	}

	/// <summary>
	/// Runs once. A skipped final action is reported to TutorialSystem before the end call.
	/// </summary>
	protected override void EndTutorial() {
		if(!started || ended) {
			return;
		}

		ended = true;

		if(isActionSkipped) {
			tSystem.ActionSkipped();
		}

		tSystem.EndTutorial();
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

	#region Match Grid Leveltutorial 
	/// <summary>
	/// Outside a running tutorial, or on an action without board data, every tile counts as
	/// allowed.
	/// </summary>
	public bool IsPickedTile(int _x, int _y) {
		if(!started || ended) {
			return true;
		}

		BoardHighlights curBoard = tutorial.events.actions[eventIndex].boardHighlights;

		if(curBoard == null) {
			return true;
		}

		return (curBoard.IsPickedTile (_x, _y));
	}

	/// <summary>
	/// Uses the same fallbacks as IsPickedTile, but checks against the swap tile.
	/// </summary>
	public bool IsTileToSwap(int _x, int _y) {
		if(!started || ended) {
			return true;
		}

		BoardHighlights curBoard = tutorial.events.actions[eventIndex].boardHighlights;

		if(curBoard == null) {
			return true;
		}

		return (curBoard.IsTileToSwap (_x, _y));
	}

	/// <summary>
	/// Turns the offset from the swap tile to the picked tile into a code: an x difference of 1
	/// gives 4 and -1 gives 2, then a y difference of 1 gives 3 and -1 gives 1. Anything else,
	/// including missing board data or tiles, gives -1.
	/// </summary>
	private int GetMatchDirection(BoardHighlights boardHighlights) {
		if(boardHighlights == null) {
			return -1;
		}

		if(boardHighlights.pickedTile == null || boardHighlights.tileToSwap == null) {
			return -1;
		}
		
		int x = boardHighlights.pickedTile.x - boardHighlights.tileToSwap.x;
		if(x == 1) {
			return 4;
		}
		if(x == -1) {
			return 2;
		}

		// Reached only when the x difference is not 1 or -1. For example, picked (3,5) and swap
		// (3,4) give y = 1 and return 3, while picked (4,5) and swap (3,4) already returned 4
		// above.
		int y = boardHighlights.pickedTile.y - boardHighlights.tileToSwap.y;
		if(y == 1) {
			return 3;
		}
		if(y == -1) {
			return 1;
		}

		return -1;
	}

	/// <summary>
	/// Tiles are matched to grids by truncating the tile's X and Y to int. With no running
	/// tutorial, no board data or no grids, every tile counts as highlighted.
	/// </summary>
	public bool IsTileHighlighted(GameTile<Transform> gameTile) {
		if(!started || ended) {
			return true;
		}

		BoardHighlights curBoard = tutorial.events.actions[eventIndex].boardHighlights;

		if(curBoard == null || curBoard.grids == null) {
			return true;
		}

		foreach(GridPosition grid in curBoard.grids) {
			if(grid.x == (int)gameTile.X && grid.y == (int)gameTile.Y) {
				return true;
			}
		}

		return false;
	}
	#endregion
}
