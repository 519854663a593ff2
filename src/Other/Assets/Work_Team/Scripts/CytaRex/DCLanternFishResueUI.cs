/*
 * A rescue-objective panel showing a caged fish and a key that fills as target cubes are
 * collected. SetUpObjectiveGrid configures the objective grid and replaces the fish with a prefab
 * loaded for the level's pet, wiring that prefab's animation-event forwarder back to this panel.
 * UpdateCollectCubeData and AnimateKeyFill tween the key's fill toward the completion fraction.
 * AnimateFreedom flies the key to the cage, unlocks it and frees the fish, whose animation event
 * then calls ExecuteFreedomEndAction to run the stored action. Once AnimateFreedom has run, isOpen
 * blocks any further fill and jiggle animations.
 */
using UnityEngine;

public class DCLanternFishResueUI : MonoBehaviour
{
	[SerializeField] uInGameObjectiveGrid objectiveGrid;

	[SerializeField] GameObject keyObject;
	[SerializeField] UnityEngine.UI.Image keySprite;
	[SerializeField] GameObject keyVisualEffects;
	[SerializeField] Animation cageAnimation;
	[SerializeField] Animator fishAnimator;

	[SerializeField] Transform keyTargetTransform;

	bool isOpen;

	[SerializeField] Transform fishParentTransform;
	[SerializeField] GameObject fishObject;

	public GameObject FishObject
	{
		get { return fishObject; }
	}
	
	void Awake()
	{
		// Resets the scene fish's offset and empties the key before any fill update; the key
		// effects stay hidden until AnimateFreedom.
		fishObject.transform.localPosition = new Vector3(0,0.25f,0);
		keySprite.fillAmount = 0;
		keyVisualEffects.SetActive(false);
	}
	
	void Start()
	{
		// Puts the fish animator in its caged state; this is the serialized animator unless
		// SetUpObjectiveGrid has already replaced it.
		fishAnimator.SetBool("cage", true);
	}
	
	public void SetUpObjectiveGrid(RawDCLevelData rawLevelData, DiggyCubesGameScene.LevelObjectiveType levelObjType)
	{
		objectiveGrid.SetupObjectiveGrid(rawLevelData, levelObjType);
		
		string petName = rawLevelData.petToRescue;
		// The path is Prefabs/Gachapon/<petToRescue>_1; for a pet named Lumo it loads
		// Prefabs/Gachapon/Lumo_1.
		string petPrefabResourcePath = "Prefabs/Gachapon/" + petName + "_1";
		GameObject fishPrefab = (GameObject)Resources.Load(petPrefabResourcePath);
		GameObject fishInstance = (GameObject)GameObject.Instantiate(fishPrefab);
		
		fishObject = fishInstance;
		fishObject.transform.parent = fishParentTransform;
		fishObject.transform.localScale = Vector3.one;
		fishObject.transform.localPosition = Vector3.zero;
		// The prefab must contain view_offset/main with an Animator and a
		// DCRescueFishAnimationEventCallers, or these lookups throw.
		fishAnimator = fishObject.transform.FindChild("view_offset/main").gameObject.GetComponent<Animator>();
		DCRescueFishAnimationEventCallers evt = fishAnimator.gameObject.GetComponent<DCRescueFishAnimationEventCallers>();
		evt.rescueUI = this;

	}
	
	Holoville.HOTween.Tweener keyFillTweener;
	public void UpdateCollectCubeData()
	{
		objectiveGrid.UpdateCollectCubeData();

		// The completion fraction for the current level and game stats is passed straight in as
		// the key's fill amount.
		float percentComplete = AnalyticsManager.GetInstance().GetAnalytics().DeterminePercentCompleteTargetCubes(
			DiggyCubesGameScene.Instance.DCLevelDataProperty, DiggyCubesGameScene.Instance.DCGameStats);
		
		AnimateKeyFill(percentComplete);
	}
	
	public void AnimateCollectionJiggle()
	{
		if(isOpen) {return;}

		cageAnimation.Play("cage_lock_anim");
	}
	
	public void AnimateKeyFill(float percentComplete)
	{
		if(isOpen) {return;}

		// Kills any running fill tween so only the latest target drives fillAmount; each fill
		// takes 0.5 s.
		if(keyFillTweener != null) {keyFillTweener.Kill();}
		keyFillTweener = Holoville.HOTween.HOTween.To(keySprite, 0.5f, new Holoville.HOTween.TweenParms().Prop("fillAmount", percentComplete));
	}
	
	public Vector3 GetObjectivePosition(string id)
	{
		return objectiveGrid.GetObjectivePosition(id);
	}


	System.Action freedomEndAction;
	public void AnimateFreedom(System.Action pFreedomEndAction)
	{
		// Fills the key completely before it flies.
		AnimateKeyFill(1.0f);
		keyVisualEffects.SetActive(true);
		keyObject.SetActive(true);
		
		Holoville.HOTween.SequenceParms param = new Holoville.HOTween.SequenceParms();
		param.OnComplete(() => {
			//On End Animation End
			keyObject.SetActive(false);
			cageAnimation.Play("cage_unlocked");
			fishAnimator.SetTrigger("free");
			fishAnimator.SetBool("cage", false);
		});
		
		Holoville.HOTween.Sequence goToTargetSequence = new Holoville.HOTween.Sequence(param);
		// Over 3 s the key moves to keyTargetTransform's world position, turns once around z and
		// shrinks to the fixed scale, easing in and out.
		goToTargetSequence.Append(Holoville.HOTween.HOTween.To(keyObject.transform, 3.0f, new Holoville.HOTween.TweenParms().
		                                                       Prop("position", keyTargetTransform.position).
		                                                       Prop("localEulerAngles", new Vector3(0,0,360)).
		                                                       Prop("localScale", new Vector3(0.7994267f, 0.7994267f, 0.7994267f)).
		                                                       Ease(Holoville.HOTween.EaseType.EaseInOutQuad)));

		goToTargetSequence.Play();

		// Set right away rather than when the tween completes, so fill and jiggle calls stop
		// during the flight.
		isOpen = true;
		freedomEndAction = pFreedomEndAction;
	}

	public void ExecuteFreedomEndAction() {
		// Does nothing until AnimateFreedom has stored an action.
		if ( freedomEndAction != null ) {
			freedomEndAction();
		}
	}
}
