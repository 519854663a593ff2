/*
 * Slides the game scene's board transform sideways, either out to an off-screen point or in from
 * it, using a HOTween Sequence, and shows the win or lose screen once an exit finishes.
 * SetupGameSceneBoard must run before any switch, because CommenceBoardSwitch reads both the scene
 * reference and the current sequence. Each switch forces an unfinished sequence to its end before
 * building a fresh one, so only one board move is active at a time. IsBoardMoving is set when a
 * tween starts and cleared in BoardSwitchComplete, and ParticleManager's follow-cube update runs
 * on every tween update.
 */
using UnityEngine;
using LorroRix.Core;
using LorroRix.Core.Enums;
using LorroRix.Core.Events;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCBoardSwitchAnimation : MonoBehaviour 
{
	private DiggyCubesGameScene gameScene;
	private Sequence switchSequence;
	
	private bool isBoardMoving;
	public bool IsBoardMoving { get { return isBoardMoving; } }
	
	[SerializeField] private float boardEdge = 16;
	[SerializeField] private float switchSpeed = 1.5f;
	[SerializeField] private float switchDelay = 1.5f;

	#region " Setup "

	public void SetupGameSceneBoard(DiggyCubesGameScene gameScene)
	{
		this.gameScene = gameScene;
		// Creates an empty sequence so the first CommenceBoardSwitch has a non-null sequence whose
		// isComplete it can test.
		this.switchSequence = new Sequence();
	}

	#endregion

	public void CommenceBoardSwitch(bool isExiting = false)
	{
		if(!this.switchSequence.isComplete)
		{
			this.switchSequence.Complete();
		}
		
		// The exit's end point and the entrance's start point are the same: with boardEdge 16 the
		// board leaves to x = -16 and later enters from x = -16, keeping the scene's BoardYOffset
		// on y.
		float xPosition = -this.boardEdge;
		float yPosition = this.gameScene.BoardYOffset;
		
		this.switchSequence = new Sequence();

		if(isExiting)
		{
			this.CommenceBoardExit( new Vector3(xPosition, yPosition, this.gameScene.transform.localPosition.z));
		}
		else
		{
			this.CommenceBoardEntrance( new Vector3(xPosition, yPosition, this.gameScene.transform.localPosition.z));
		}
	}
	
	private void CommenceBoardExit( Vector3 switchVector)
	{
		TweenParms exitTween = new TweenParms();

		// The win state and the win screen are read once, before the tween, and the completion
		// lambda uses those captured values; progress is updated immediately rather than after the
		// slide.
		bool gameWon = DiggyCubesGameScene.Instance.IsLevelWon();
        uWinResultUI winScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("WinScreen") as uWinResultUI;
        if(winScreen != null && gameWon)
        {
            winScreen.UpdateUserProgress();
        }
		
        exitTween.Prop("localPosition", switchVector);
		exitTween.Ease(EaseType.EaseInOutQuad);
		exitTween.OnUpdate(ParticleManager.Instance.UpdateFollowCube);
        exitTween.OnComplete(()=>{ BoardSwitchComplete(false);
										 if(gameWon)
										 {
                                            if(winScreen != null)
                                                winScreen.SetupUI();

											 uGUIScreenManager.GetInstance().Show("WinScreen", false);
										 }
										 else
										 {
                                             uLoseResultUI loseScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("LoseScreen") as uLoseResultUI;
                                             if(loseScreen != null)
                                                 loseScreen.SetupUI();
                                             
                                             uGUIScreenManager.GetInstance().Show("LoseScreen", false);
										 }});

		// The exit always takes 1 second with no delay, while the entrance uses switchSpeed and
		// switchDelay.
		this.switchSequence.Append(HOTween.To(this.gameScene.transform, 1f, exitTween));
		this.isBoardMoving = true;
		this.switchSequence.Play();
	}
	
	private void CommenceBoardEntrance(Vector3 switchVector)
	{
		// Snaps the board to the off-screen start before tweening, so the entrance always begins
		// from the same place whatever the previous position was.
		this.gameScene.transform.localPosition = switchVector;
		TweenParms exitTween = new TweenParms();

		// The entrance ends at x 0 and z 0 even though it started at the scene's current z.
		exitTween.Prop("localPosition", new Vector3(0, this.gameScene.BoardYOffset, 0));
		exitTween.Ease(EaseType.EaseOutQuad);
		exitTween.Delay(this.switchDelay);

		exitTween.OnUpdate(ParticleManager.Instance.UpdateFollowCube);
		exitTween.OnComplete(()=>{ BoardSwitchComplete(true); });

		this.switchSequence.Append(HOTween.To(this.gameScene.transform, this.switchSpeed, exitTween));
		this.isBoardMoving = true;

        Debug.Log("Commencing Board Switch Entrance");
        this.switchSequence.Play();
	}

	/// <summary>
	/// Called from both tweens' OnComplete; only an exit releases followed cubes and stops all
	/// particles.
	/// </summary>
	private void BoardSwitchComplete(bool didBoardEnter)
	{
		this.isBoardMoving = false;

		if(!didBoardEnter)
		{
			ParticleManager.Instance.UnfollowAllCubes();
			ParticleManager.Instance.StopAllParticles();
		}
	}

	#region " Clean Up "

	/// <summary>
	/// Kills the sequence so its tweens stop driving the transform once this component is
	/// destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if( this.switchSequence != null)
		{
			this.switchSequence.Kill();
			this.switchSequence = null;
		}
		this.gameScene = null;
	}

	#endregion
}
