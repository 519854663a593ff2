/*
 * Drives one game cube's visuals and special status: it tweens position and scale with HOTween,
 * turns the cube into bomb variants, plays its destroy, idle and throb animations, and manages an
 * attached cage. Movement tweens raise the scene's movingCubesCounter and lower it when they
 * complete, and bomb conversions add the cube to the scene's convertingCubes list until their
 * animation calls back. Every status change goes through CubeStatusProperty, so AssignParticle
 * re-runs and swaps the conversion animation each time. Tween updates, and every frame while the
 * status is not Normal, raise OnCubeModifiedEvent so listeners can follow the cube.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using JsonFx.Json;

public partial class DCCube : Cube {
	public delegate void OnCubeModified(DCCube cube);
	/// <summary>
	/// Raised from tween updates and from Update, so subscribers may be called many times per
	/// second while the cube moves or holds a bomb status.
	/// </summary>
	public event DCCube.OnCubeModified OnCubeModifiedEvent;

	public delegate void OnCubeTranslated(GameTile<Transform> gTile, Tile tile, DCCube cube);

	[SerializeField]
	private bool isAnItem;
	[SerializeField]
	private bool allowSwappableAsItem;
	[SerializeField]
	private Color cubeColor;
	[SerializeField]
	public DiggyCubesGameScene gameScene;
	/// <summary>
	/// Holds the Type captured in Awake, so Reset can undo any type change made during play; it
	/// stays -1 only if Reset runs before Awake.
	/// </summary>
	private int originalType = -1; 

	public bool IsAnItem {
		get { 
			return isAnItem;
		}
	}

	public bool AllowSwapAsItem {
		get {
			return allowSwappableAsItem;
		}
	}

	public Color CubeColor {
		get {
			return cubeColor;
		}
	}

	/// <summary>
	/// Looks the scene up only when the serialized reference is empty and caches the result. The
	/// bomb setters read gameScene directly and do not go through this lookup.
	/// </summary>
	private DiggyCubesGameScene GameSceneProperty {
		get {
			if(gameScene == null) {
				gameScene = FindObjectOfType<DiggyCubesGameScene>();
			}
			return gameScene;
		}
	}

	// Cube animations
	[SerializeField]
	private DCCubeAnimations cubeAnimations;

	// Swimmer Cube Properties
	[SerializeField]
	private GameObject swimmerCube;

	public GameObject SwimmerCube {
		get {
			return swimmerCube;
		}
	}

	// Moving Animations
	public void AnimateTranslationTo(float xPosition, float yPosition, float animationDuration = 1f, EaseType pEaseType = EaseType.EaseOutQuad, float pDelay = 0, OnCubeTranslated onTranslated = null, GameTile<Transform>gTile = null, Tile tile = null) {
		// Raised before the tween starts and lowered in OnComplete, so the scene's count of moving
		// cubes covers the whole tween, including its delay.
		GameSceneProperty.movingCubesCounter++;
		HOTween.To(this.transform, animationDuration, new TweenParms().Prop("localPosition", new Vector3(xPosition, yPosition, this.transform.position.z)).Delay(pDelay).Ease(pEaseType).OnComplete(delegate () {
			if(onTranslated != null) {
				onTranslated(gTile, tile, this);
			}
			GameSceneProperty.movingCubesCounter--;
		}).OnUpdate(this.UpdateCubeEventListeners));
	}

	/// <summary>
	/// Spawn-style move: the cube starts at quarter scale and grows to 1 while spinning a full 360
	/// degrees on z. The bubble is shown when the tween starts, after any delay, and hidden when it
	/// completes.
	/// </summary>
	public void AnimateTranslationToWithStartingAnimation(float xPosition, float yPosition, float animationDuration = 1f, EaseType pEaseType = EaseType.EaseOutQuad, float pDelay = 0) {
		GameSceneProperty.movingCubesCounter++;
		transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		Vector3 endRotationValue = new Vector3(0, 0, 360);
		HOTween.To(this.transform, animationDuration, new TweenParms()
			.Prop("localPosition", new Vector3(xPosition, yPosition, this.transform.position.z))
			.Prop("localScale", Vector3.one)
			.Prop("localEulerAngles", endRotationValue)
			.Delay(pDelay)
			.Ease(pEaseType)
			.OnStart(delegate () {
				bubble.gameObject.SetActive(true);
				bubble.gameObject.transform.localScale = Vector3.one;
			})
			.OnComplete(delegate () {
				GameSceneProperty.movingCubesCounter--;
				HideBubble();
			})
			.OnUpdate(this.UpdateCubeEventListeners));
	}

	public void AnimateTranslationTo(Vector3 pPosition, float animationDuration = 1f, EaseType pEaseType = EaseType.EaseOutQuad) {
		GameSceneProperty.movingCubesCounter++;
		HOTween.To(this.transform, animationDuration, new TweenParms()
		.Prop("localPosition", new Vector3(pPosition.x, pPosition.y, pPosition.z))
		.Ease(pEaseType)
		.OnComplete(delegate () {
			GameSceneProperty.movingCubesCounter--;
		})
		.OnUpdate(this.UpdateCubeEventListeners));
	}

	/// <summary>
	/// Tweens up to 1.3x scale with an elastic ease and never scales back on its own;
	/// AnimateBackToNormal or a later tween has to restore it.
	/// </summary>
	public void AnimateTapAndHold(float holdTimeout = 1f) {
		HOTween.To(this.transform, holdTimeout, new TweenParms()
			.Prop("localScale", new Vector3(1.3f, 1.3f, 1.3f))
			.Ease(EaseType.EaseOutElastic)
			.OnUpdate(this.UpdateCubeEventListeners));
	}

	public void AnimateBackToNormal() {
		// Running tweens on this transform are killed first so an unfinished grow or move cannot
		// fight the 0.25 second return to scale 1.
		ClearAnimations();
		HOTween.To(this.transform, 0.25f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1))
			.Ease(EaseType.Linear)
			.OnUpdate(this.UpdateCubeEventListeners));
	}

	public void AnimateGrowBigAndShrink() {
		// Two 0.25 second steps run back to back, up to 1.3x and then down to 1x, so the pulse
		// takes 0.5 seconds in total.
		Sequence newSequence = new Sequence();
		newSequence.Append(HOTween.To(this.transform, 0.25f, new TweenParms()
			.Prop("localScale", new Vector3(1.3f, 1.3f, 1.3f)).Ease(EaseType.EaseOutQuad)));

		newSequence.Append(HOTween.To(this.transform, 0.25f, new TweenParms()
			.Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseInQuad)));
		newSequence.Play();
	}

	public void UpdateCubeEventListeners() {
		if(OnCubeModifiedEvent != null) {
			OnCubeModifiedEvent(this);
		}
	}

	private void ClearAnimations() {
		// Skips the work when nothing is tweening. Errors while killing are only logged, so a
		// cleanup problem never stops the caller.
		if(transform != null && HOTween.IsTweening(transform)) {
			try {
				foreach(var tweener in HOTween.GetTweenersByTarget(transform, true)) {
					if(tweener != null) {
						tweener.Kill();
					}
				}
			} catch (Exception e) {
				Debug.LogWarning("Error cleaning up cube animations. " + e.Message);
			}
		}
	}

	[SerializeField]
	private GameObject bubble;

	[SerializeField]
	protected GameObject mainViewGameObject;

	// Cube Sprite
	[SerializeField]
	private Sprite iconSprite;
	public Sprite IconSprite {
		get {
			return iconSprite;
		}
	}

	/// <summary>
	/// The private setter calls AssignParticle, so assigning the same status twice replays its
	/// conversion animation.
	/// </summary>
	public CubeStatus CubeStatusProperty {
		get {
			return cubeStatus;
		}

		private set {
			cubeStatus = value;
			AssignParticle();
		}
	}

	[SerializeField]
	private CubeStatus cubeStatus;

	// Cube Actions
	private Action onDestroyAnimationCompleteAction;

	private void SetNormal() {
		CubeStatusProperty = CubeStatus.Normal;
	}

	/// <summary>
	/// When the level disables area bombs, the method returns before touching the status or
	/// analytics, so a SetCubeStatus(BombArea) call leaves the cube as it was. The line and color
	/// setters follow the same rule with their own flags.
	/// </summary>
	private void SetBombAreaClear() {
		if(!gameScene.DCLevelDataProperty.isAreaBombEnabled) {
			return;
		}
		CubeStatusProperty = CubeStatus.BombArea;
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.AreaBomb);
	}

	private void SetBombLineClearHorizontal() {
		if(!gameScene.DCLevelDataProperty.isLineBombEnabled) {
			return;
		}
		CubeStatusProperty = CubeStatus.BombLineHorizontal;
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.HorizontalBomb);
	}

	private void SetBombLineClearVertical() {
		if(!gameScene.DCLevelDataProperty.isLineBombEnabled) {
			return;
		}
		CubeStatusProperty = CubeStatus.BombLineVertical;
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.VerticalBomb);
	}

	/// <summary>
	/// Cross, triple line, board clear and color combination bombs have no level flag check, so
	/// they always apply. Each also starts the 1.3x tap-and-hold scale.
	/// </summary>
	private void SetBombCrossClear() {
		CubeStatusProperty = CubeStatus.BombCross;
		AnimateTapAndHold(1);
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.CrossBomb);
	}

	private void SetTripleVerticalLineClear() {
		CubeStatusProperty = CubeStatus.BombTripleLineClearVertical;
		AnimateTapAndHold(1);
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.VerticalTripleLineBomb);
	}

	private void SetTripleHorizontalLineClear() {
		CubeStatusProperty = CubeStatus.BombTripleLineClearHorizontal;
		AnimateTapAndHold(1);
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.HorizontalTripleLineBomb);
	}

	private void SetBombColorClear() {
		if(!gameScene.DCLevelDataProperty.isColorBombEnabled) {
			return;
		}
		CubeStatusProperty = CubeStatus.BombColor;
		AnimateTapAndHold(1);
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.BombColor);
	}

	private void SetBombBoardClear() {
		CubeStatusProperty = CubeStatus.BombBoardClear;
		AnimateTapAndHold(1);
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.BombBoardClear);
	}

	private void SetBombColorLineBombHorizontal() {
		CubeStatusProperty = CubeStatus.BombColorLineBombHorizontal;
		AnimateTapAndHold(1);
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.BombColorLineBombHorizontal);
	}

	private void SetBombColorLineBombVertical() {
		CubeStatusProperty = CubeStatus.BombColorLineBombVertical;
		AnimateTapAndHold(1);
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.BombColorLineBombVertical);
	}

	private void SetBombColorAreaBomb() {
		CubeStatusProperty = CubeStatus.BombColorAreaBomb;
		AnimateTapAndHold(1);
		AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(DCAnalytics.GameBoardActionType.BombColorAreaBomb);
	}

	/// <summary>
	/// Any particle following the cube is released first. The statuses then fall into four
	/// conversion looks. Area and double area use the area look; horizontal, cross and triple
	/// horizontal use the horizontal look; vertical and triple vertical use the vertical look;
	/// every color and board clear variant uses the color look. While a conversion plays, the cube
	/// sits in convertingCubes and leaves it in the completion callback. Normal returns the visuals
	/// to normal. Without a cubeAnimations reference nothing is added to the list.
	/// </summary>
	public void AssignParticle() {
        ParticleManager.Instance.UnfollowCube(this);
		switch(cubeStatus) {
		case CubeStatus.BombArea:
		case CubeStatus.BombDoubleAreaBomb:
			if(cubeAnimations != null) {
                GameSceneProperty.convertingCubes.Add(this);
				cubeAnimations.ConvertToBombAnimation(CubeStatus.BombArea, () => {
					GameSceneProperty.convertingCubes.Remove(this);
				});
			}
			break;
		case CubeStatus.BombLineHorizontal:
		case CubeStatus.BombCross:
		case CubeStatus.BombTripleLineClearHorizontal:
			if(cubeAnimations != null) {
                GameSceneProperty.convertingCubes.Add(this);
				cubeAnimations.ConvertToBombAnimation(CubeStatus.BombLineHorizontal, () => {
					GameSceneProperty.convertingCubes.Remove(this);
				});
			}
			break;
		case CubeStatus.BombLineVertical:
		case CubeStatus.BombTripleLineClearVertical:
			if(cubeAnimations != null) {
                GameSceneProperty.convertingCubes.Add(this);
				cubeAnimations.ConvertToBombAnimation(CubeStatus.BombLineVertical, () => {
					GameSceneProperty.convertingCubes.Remove(this);
				});
			}
			break;
		case CubeStatus.BombColor:
		case CubeStatus.BombColorLineBombHorizontal:
		case CubeStatus.BombColorLineBombVertical:
		case CubeStatus.BombColorAreaBomb:
		case CubeStatus.BombBoardClear:
			if(cubeAnimations != null) {
                GameSceneProperty.convertingCubes.Add(this);
                cubeAnimations.ConvertToBombAnimation(CubeStatus.BombColor, () => {
					GameSceneProperty.convertingCubes.Remove(this);
				});
			}
			break;
		case CubeStatus.Normal:
			if(cubeAnimations != null) {
				cubeAnimations.ReturnToNormal();
			}
			break;
		}
	}

	/// <summary>
	/// Prepares a pooled cube for reuse: it clears the destroyed, combining, movement and hidden
	/// state, zeroes the combine timers and restores the Type recorded in Awake. It does not change
	/// cubeStatus.
	/// </summary>
	public override void Reset() {
		IsDestroyed = false;
		IsCombining = false;
		ResetMovement();
		IsHidden = false;
		combineDelay = 0f;
		combineTime = 0f;
		if(cubeAnimations != null) {
			cubeAnimations.SetToNormalActive();
		}
		Type = originalType;
        ParticleManager.Instance.UnfollowCube(this);
	}

	/// <summary>
	/// Clean-up comes before Kill: particles, bubble and highlight are cleared and the status drops
	/// to Normal. SetNormal and then SetCubeStatus(Normal) both assign the status, so
	/// AssignParticle runs twice. The completion action is stored in a field and runs only from
	/// OnDestroyAnimationComplete. That method is called at once when there is no animation to
	/// play, so the caller's callback still fires.
	/// </summary>
	public void TriggerKill(bool useAnimation = true, Action onBeginAnimationAction = null, Action onAnimationCompleteAction = null) {
        ParticleManager.Instance.UnfollowCube(this);
        HideBubble();
		HideHighlight();
		SetNormal();
		SetCubeStatus(CubeStatus.Normal);
		if(HasAttachedCage) {
			attachedBlocker.gameObject.SetActive(false);
		}
       
        Kill();

		if(onBeginAnimationAction != null) {
			onBeginAnimationAction();
		}
		onDestroyAnimationCompleteAction = onAnimationCompleteAction;

		if(useAnimation) { 
			if(cubeAnimations != null) {
				// Items and regular cubes use different collect animations.
				if(isAnItem) {
					cubeAnimations.CollectItem();
				} else {
					cubeAnimations.CollectFish();
				}
			} else {                
				OnDestroyAnimationComplete();
			}
		} else { 
			OnDestroyAnimationComplete();
		} 
	}

	public void OnDestroyAnimationComplete() {
        ParticleManager.Instance.UnfollowCube(this);
        // Removes the cube from convertingCubes in case it was killed while a bomb conversion was
        // still playing.
        GameSceneProperty.convertingCubes.Remove(this);
        transform.localScale = Vector3.one;
		if(cubeAnimations != null) {
			cubeAnimations.SetToNormalActive();
		}
		// The stored action is not cleared after it runs, so a second call here would run it
		// again.
		if(onDestroyAnimationCompleteAction != null) {
			onDestroyAnimationCompleteAction();
		}
	}

	public void AnimateHint() {
		if (cubeAnimations != null) {
			cubeAnimations.AnimateHints();
		}
	}

	private void OnSequenceComplete() {
		isAnimatingSequence = false;
	}

	/// <summary>
	/// Runs before Start, so the serialized Type is captured before any gameplay code changes it.
	/// </summary>
	private void Awake() {
		originalType = Type;
	}

	protected override void Start() {
		base.Start();
		// Each cube gets its own idle interval between 4 and 8 seconds, so idle flips across the
		// board are spread out in time.
		CHECK_IDLE = UnityEngine.Random.Range(4f, 8f);
		if(bubble != null) {
			bubble.gameObject.SetActive(false);
		}
	}

	protected override void Update() {
		base.Update();
		if(IsDestroyed) {
			return;
		}

		// Bomb cubes report themselves every frame, not only while tweening.
		if(cubeStatus != CubeStatus.Normal) {
			UpdateCubeEventListeners();
		}

		if(isAnimatingSequence || isAnItem) {
			return;
		}

		idleTimer += Time.deltaTime;
		if(idleTimer >= CHECK_IDLE) {
			idleTimer = 0f;
			// Range(1, 101) gives 1 to 100, so values of 15 or less give a 15 in 100 chance of an
			// idle flip each time the interval passes.
			int random = UnityEngine.Random.Range(1, 101);
			if(random <= 15) {
				AnimateIdle();
			}
		}
	}

	private bool isAnimatingSequence;
	private float idleTimer;
	private float CHECK_IDLE = 5f;

	private DCBlocker attachedBlocker;
	private bool hasAttachedCage;

	public bool HasAttachedCage {
		get {
			return hasAttachedCage;
		}
	}

	/// <summary>
	/// Returns null once the cage object has been deactivated, while HasAttachedCage stays true
	/// until DespawnAttachedCube clears it.
	/// </summary>
	public DCBlocker AttachedCage {
		get {
			return attachedBlocker != null && attachedBlocker.gameObject.activeSelf ? attachedBlocker : null;
		}
	}

	private Sequence throb;
	private Vector3 originalScale;

	/// <summary>
	/// Negating x and z scale mirrors the view. DelayScaleReturn negates them again one second
	/// later, which restores the original scale. The idle interval of at least 4 seconds keeps two
	/// flips from overlapping.
	/// </summary>
	private void AnimateIdle() {
		Vector3 temp = mainViewGameObject.transform.localScale;
		temp.x = -temp.x;
		temp.z = -temp.z;
		mainViewGameObject.transform.localScale = temp;
		StartCoroutine(this.DelayScaleReturn());
	}

	private IEnumerator DelayScaleReturn() {
		yield return new WaitForSeconds(1f);
		Vector3 temp = mainViewGameObject.transform.localScale;
		temp.x = -temp.x;
		temp.z = -temp.z;
		mainViewGameObject.transform.localScale = temp;
	}

	/// <summary>
	/// The cage is parented to the cube at local z -0.5 and scale 1, so it moves with the cube and
	/// sits in front of it.
	/// </summary>
	public void AttachBlocker(DCBlocker blocker) {
		if(blocker == null) {
			return;
		}
		hasAttachedCage = true;
		attachedBlocker = blocker;
		attachedBlocker.transform.parent = this.transform;
		attachedBlocker.transform.localPosition = new Vector3(0f, 0f, -.5f);
		attachedBlocker.transform.localScale = Vector3.one;
	}

	// Break the Cage via a Move counter destroying it.
	// Return true if complete break
	public bool BreakAttachedBlocker() {
		// With no cage there is nothing to break, so the call counts as a complete break.
		if(attachedBlocker == null) {
			return true;
		}
		attachedBlocker.Break(0f);
		return attachedBlocker.Level <= 0;
	}

	public void DespawnAttachedCube() {
		hasAttachedCage = false;
		if(attachedBlocker == null) {
			return;
		}
		attachedBlocker.gameObject.SetActive(false);
	}

	void OnDestroy() {
		// Tweens are forced to finish before they are killed, so their OnComplete callbacks run
		// and the scene's moving cube counter gets decremented before this object goes away.
		List<Tweener> l = HOTween.GetTweenersByTarget(transform, false);
		l.ForEach(t => t.Complete()); 
		l.ForEach(t => HOTween.Kill(t));  
		l.Clear();
		l = null;
		if(attachedBlocker != null) {
			Destroy(attachedBlocker);
		}
	}

	public void ShowHighlight() {
	}

	public void HideHighlight() {
	}

	/// <summary>
	/// True only for the BombColor status. The other color variants return false.
	/// </summary>
	public bool IsEel() {
		return CubeStatusProperty == CubeStatus.BombColor;
	}

	public void TurnIntoRandomBasicBomb() {
		// The integer overload of Range excludes its upper bound, so it yields 1, 2 or 3 and the
		// default branch is never reached. Because of the level flag checks, the chosen bomb may
		// not be applied at all.
		int rand = UnityEngine.Random.Range(1, 4);
		switch(rand) {
		case 1:
			SetBombLineClearVertical();
			break;
		case 2:
			SetBombLineClearHorizontal();
			break;
		case 3:
			SetBombAreaClear();
			break;
		default:
			SetBombAreaClear();
			break;
		}
	}

	public void SetCubeStatus(CubeStatus cubeStatus) {
		// When Type equals 13, the requested status is replaced by Normal and an error is logged,
		// so such a cube always takes the Normal branch.
		if(Type == 13) {
			cubeStatus = CubeStatus.Normal;
			Debug.LogError("SetCubeStatus(GameConstants.CUBE_KEY) Alex, please fix this QQQ Wat Wat Wat");
		}
		switch(cubeStatus) {
		case CubeStatus.Normal:
			// The scale tween back to 1 runs before the status change, which also kills any
			// tap-and-hold growth still running.
			AnimateBackToNormal();
			SetNormal();
			break;
		case CubeStatus.BombColor:
			SetBombColorClear();
			break;
		case CubeStatus.BombLineVertical:
			SetBombLineClearVertical();
			break;
		case CubeStatus.BombLineHorizontal:
			SetBombLineClearHorizontal();
			break;
		case CubeStatus.BombCross:
			SetBombCrossClear();
			break;
		case CubeStatus.BombTripleLineClearHorizontal:
			SetTripleHorizontalLineClear();
            // Triple line bombs also attach a blast particle that follows the cube. AssignParticle
            // inside the setter releases followers first, so the follow has to come after the
            // setter call.
            ParticleManager.Instance.FollowCube(ParticleData.ParticleType.TripleHBomb_Blast, this);
            break;
		case CubeStatus.BombTripleLineClearVertical:
			SetTripleVerticalLineClear();
            ParticleManager.Instance.FollowCube(ParticleData.ParticleType.TripleVBomb_Blast, this);
			break;
		case CubeStatus.BombArea:
			SetBombAreaClear();
			break;
		case CubeStatus.BombBoardClear:
			SetBombBoardClear();
			break;
		case CubeStatus.BombColorLineBombVertical:
			SetBombColorLineBombVertical();
			break;
		case CubeStatus.BombColorLineBombHorizontal:
			SetBombColorLineBombHorizontal();
			break;
		case CubeStatus.BombColorAreaBomb:
			SetBombColorAreaBomb();
			break;
		case CubeStatus.BombDoubleAreaBomb:
			SetBombAreaClear();
			break;
		default:
			Debug.LogError("DCCube.SetCubeStatus() no case for " + cubeStatus);
			break;
		}
	}

	/// <summary>
	/// Fades the first child sprite to zero alpha over 1.25 seconds, drawn at sorting order 25 so
	/// it stays above its neighbours. The callback still runs immediately if there is no sprite.
	/// </summary>
	public void AnimateItemWhirlpool(TweenDelegate.TweenCallback callback) {
		SpriteRenderer renderer = GetComponentInChildren<SpriteRenderer>();
		if(renderer == null) {
			if(callback != null) {
				callback();
			}
			return;
		}
		renderer.sortingOrder = 25;
		Color col = renderer.color;
		col.a = 0f;
		HOTween.To(renderer, 1.25f, new TweenParms().Prop("color", col).OnComplete(delegate() {
			if(callback != null) {
				callback();
			}
		}));
	}

	public void TriggerExplosion(int gridX, int gridY) {
		if(cubeAnimations != null) {
			// The explosion look is picked from the current status, so it must be called before
			// anything resets the status to Normal.
			cubeAnimations.TriggerExplosion(CubeStatusProperty, gridX, gridY);
		}
	}

    public void ThrobMe() {
        // A throb already running is kept, so repeated calls do not stack sequences or overwrite
        // the saved scale.
        if(throb != null) {
            return;
        }
        Vector3 oldScale = mainViewGameObject.transform.localScale;
        originalScale = oldScale;
        throb = BCAssetUtils.AnimateBeating(mainViewGameObject, -1, null);
    }

    public void StopThrob() {
        if(throb != null) {
            throb.Kill();
            throb = null;
            // Restores the scale saved when the throb started, because killing the sequence can
            // leave the view at any point of its beat.
            mainViewGameObject.transform.localScale = originalScale;
        }
    }
}
