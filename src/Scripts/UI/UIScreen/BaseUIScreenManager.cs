/*
 * Loads screen prefabs from Resources, creates one instance of each under uiRoot, and tracks which
 * screens are shown and the back-navigation order. Show creates or reuses a screen and then calls
 * the screen's own Show. That call comes back into ShowHidden, which hides other non-modal
 * screens, pushes the name onto the back stack and activates the screen. Hide and the nested
 * UIScreen's OnBack undo that state, playing Animator or legacy Animation exits before
 * deactivating. Instance is set in Awake, and screens use it without checking for null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

public class BaseUIScreenManager : MonoBehaviour
{
	[SerializeField] protected GameObject uiRoot;
	[SerializeField] protected string firstScreen;
	[SerializeField] protected string screenPrefabLocation = "UI/Screens";
	
	protected Dictionary<string, GameObject> loadedPrefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// Instantiated screens keyed by screen name. Each object is renamed to its key, so ScreenName
	/// matches it.
	/// </summary>
	protected Dictionary<string, UIScreen> loadedScreens = new Dictionary<string, UIScreen>();
	/// <summary>
	/// Holds the same keys as loadedScreens in creation order, so ClearStacks can walk them by
	/// index.
	/// </summary>
	List<string> loadedScreenNames = new List<string>();
	
	/// <summary>
	/// Screens currently shown, with the front-most at index 0.
	/// </summary>
	protected List<UIScreen> activeScreens = new List<UIScreen>();
	/// <summary>
	/// Back-navigation stack of screen names, with the top at index 0 and no duplicates.
	/// </summary>
	private List<string> screenStacks = new List<string> ();
	
	protected static BaseUIScreenManager _instance = null;
	public static BaseUIScreenManager Instance
	{
		get
		{
			return _instance;	
		}
	}
	
	void Awake ()
	{
		_instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{	
		// If firstScreen has no matching prefab, nothing is shown.
		Show(firstScreen);	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	protected virtual GameObject GetScreenPrefab(string screenName)
	{
		if (loadedPrefabs.ContainsKey(screenName)) {
			return loadedPrefabs[screenName];
		}
		
		UnityEngine.Object s 	= Resources.Load(screenPrefabLocation + "/" + screenName);
		if (s == null)
			return null;
		
		GameObject prefab = s as GameObject;
		loadedPrefabs.Add(prefab.name, prefab);
		return prefab;
	}
	
	public UIScreen GetActiveScreen(string screenName)
	{
		for (int i=0; i<activeScreens.Count; i++) {
			if (activeScreens[i].name == screenName)
				return activeScreens[i];
		}
		return null;
	}
	
	/**
	Load a screen. Be sure when the screen is already existed, it will not create a new one
	justCreate if true means only create screen object then set it inactive
	*/
	public virtual void Show(string screenName, bool justCreate = false)
	{
		GameObject screenPrefab 	= GetScreenPrefab(screenName);
		
		// Returns without error when the screen is already shown, has no prefab, or there is no
		// uiRoot.
		if (GetActiveScreen(screenName) != null 	||
			screenPrefab == null 					||
			uiRoot == null)
			return;
		
		UIScreen screenController = null;
		if ( !loadedScreens.ContainsKey(screenName)){
			GameObject screen = Instantiate(screenPrefab) as GameObject;
			screen.transform.SetParent(uiRoot.transform);
			screen.name = screenName;
			
			screenController = screen.GetComponent<UIScreen>();
			
			// IsKeepTransform keeps the prefab's own layout. Otherwise the transform is reset to
			// defaults.
			if (screenController.IsKeepTransform) {
				CopyTransformData(screen.transform, screenPrefab.transform);
			} else {
				CopyTransformData(screen.transform);
			}
			
			screen.SetActive(false);
			screenController = screen.GetComponent<UIScreen>();
			loadedScreens.Add(screenName, screenController);
			loadedScreenNames.Add(screenName);
		} else {
			screenController = loadedScreens[screenName];
		}
		
		if (!justCreate) {
			// Moves the screen to the last sibling first so it renders above the others. The
			// screen's Show then runs ShowHidden.
			BringToFront(screenController);
			screenController.Show();
		} else {
			screenController.gameObject.SetActive(false);	
		}
	}
	
	public void ShowHidden(string screenName)
	{
		// The screen must already have been created by Show, because loadedScreens is indexed
		// directly below.
		if (GetActiveScreen(screenName) != null 	||
			GetScreenPrefab(screenName) == null		||
			uiRoot == null)
			return;
		
		UIScreen screenController = loadedScreens[screenName];
		// A non-modal screen hides every active screen. A modal screen is layered over them.
		if (!screenController.IsModal){
			ClearScreen();
		}
		
		// A root screen resets navigation: the stack is emptied and every other loaded screen is
		// destroyed.
		if (screenController.IsRootScreen) {
			ClearStacks(screenName);
		}
		
		// Removing the name first keeps entries unique. For example, a stack of [B, A] becomes [A,
		// B] when A is shown.
		if (screenStacks.Contains(screenName))
			screenStacks.Remove(screenName);
		activeScreens.Insert(0, screenController);
		screenStacks.Insert(0, screenName);
		screenController.gameObject.SetActive(true);
		
		if (screenController.GetComponent<Animator>() != null)
			screenController.GetComponent<Animator>().SetTrigger("Intro");
	}
	
	public virtual void Hide(string screenName)
	{
		Hide(screenName, null);
	}
	
	public virtual void Hide(string screenName, Action hideCallback)
	{
		if (!loadedScreens.ContainsKey(screenName))
			return;
		
		UIScreen screenController = loadedScreens[screenName];
		activeScreens.Remove(screenController);
		
		if (screenController.GetComponent<Animator>() != null){
			StartCoroutine(DelayHideScene(screenController.gameObject, hideCallback));
		} else {
			screenController.gameObject.SetActive(false);
			if (hideCallback != null)
				hideCallback();
		}
	}
	
	/// <summary>
	/// Fires the outro trigger, then polls once per frame until layer 0 reaches the finish state
	/// hashed in UIScreen.Awake. Only then is the object deactivated and the callback run. If the
	/// Animator never reaches that state, the object stays active.
	/// </summary>
	protected IEnumerator DelayHideScene (GameObject panelObject, Action hideCallback)
	{
		Animator currentAnimator = panelObject.GetComponent<Animator> ();
		UIScreen screen = panelObject.GetComponent<UIScreen>();
		currentAnimator.SetTrigger (screen.outroTrigger);

		while (currentAnimator.GetCurrentAnimatorStateInfo (0).nameHash != screen.finishState) {
			yield return null;	
		}
		
		panelObject.SetActive(false);
		if (hideCallback != null) {
			hideCallback();	
		}
	}
	
	public bool IsVisible(string screenName)
	{
		for (int i=0; i<activeScreens.Count; i++) {
			if (activeScreens[i].ScreenName == screenName)
				return true;
		}
		return false;
	}
	
	public void Back()
	{
		// Passes back handling to the front-most screen, which chooses between its exit clip and
		// BackHidden.
		if (activeScreens.Count > 0) {
			activeScreens[0].OnBack();
		}
	}
	
	public T GetScreenComponent<T>()
	where T : Component
	{
		if (activeScreens.Count == 0)
			return null;
		
		return activeScreens[0].gameObject.GetComponent<T>();
	}
	
	public void BackHidden()
	{
		// Needs at least two entries so there is a previous screen to return to. The pop happens
		// in the hide callback, after any outro has finished.
		if (screenStacks.Count > 1){
			Hide(screenStacks[0], delegate()
			{
				screenStacks.RemoveAt(0);
	            Show(screenStacks[0]);
			});
		}
	}
	
	public void ExecuteHideCallback()
	{
		// Does the same pop-and-show as BackHidden's callback, but runs it at once without hiding
		// the top screen. PlayExitAnim calls it while its exit clip plays.
		if (screenStacks.Count > 1){
			screenStacks.RemoveAt(0);
            Show(screenStacks[0]);
		}
	}
	
	public void ClearStacks(string screenName)
	{
		// Destroyed screens are removed from the lookups here directly. Their OnDestroy later
		// calls Remove as well.
		screenStacks.Clear();
		for (int i=0; i<loadedScreenNames.Count; i++)
		{
			if (!loadedScreenNames[i].Equals(screenName) && loadedScreens.ContainsKey(loadedScreenNames[i])){
				UIScreen screenController = loadedScreens[loadedScreenNames[i]];
				loadedScreens.Remove(screenController.ScreenName);
				GameObject.Destroy(screenController.gameObject);
				loadedScreenNames.RemoveAt(i);
				// Steps back after RemoveAt so the element that moved into index i is not skipped.
				i--;
			}
		}
	}
	
	protected virtual void ClearScreen()
	{
		// The loop ends because the base UIScreen.Hide goes through Hide(string), which removes
		// the screen from activeScreens before returning.
		while (activeScreens.Count > 0){
			activeScreens[0].Hide();
		}
	}
	
	public void Remove(UIScreen uiScreen)
	{
		// Called from UIScreen.OnDestroy, so destroyed screens are dropped from the lookups by
		// their object name.
		loadedScreens.Remove(uiScreen.gameObject.name);
		if (activeScreens.Contains(uiScreen)) {
			activeScreens.Remove(uiScreen);
		}
	}
	
	public static void CopyTransformData(Transform dest, Transform src = null)
	{
		// With src, copies local scale, position and rotation, plus the RectTransform anchors,
		// offsets, pivot and size. If dest has a RectTransform, src is expected to have one too.
		if (src) {
			dest.transform.localScale 		= src.transform.localScale;
			dest.transform.localPosition 	= src.transform.localPosition;
			dest.transform.localRotation 	= src.transform.localRotation;
			
			RectTransform destRect			= dest.GetComponent<RectTransform>();
			if (destRect) {
				RectTransform srcRect		= src.GetComponent<RectTransform>();
				
				destRect.anchoredPosition 	= srcRect.anchoredPosition;
				destRect.anchorMax 			= srcRect.anchorMax;
				destRect.anchorMin 			= srcRect.anchorMin;
				destRect.offsetMax			= srcRect.offsetMax;
				destRect.offsetMin 			= srcRect.offsetMin;
				destRect.pivot				= srcRect.pivot;
				destRect.sizeDelta			= srcRect.sizeDelta;
			}
		} else {
 			// Without src, resets to identity and sets anchors, offsets, pivot and sizeDelta to
 			// zero. This pins a zero-sized rect to the parent's lower-left corner.
 			dest.transform.localScale 		= Vector3.one;
			dest.transform.localPosition 	= Vector3.zero;
			dest.transform.localRotation 	= Quaternion.identity;
			
			RectTransform destRect			= dest.GetComponent<RectTransform>();
			if (destRect) {
				destRect.anchorMax 			= Vector2.zero;
				destRect.anchorMax			= Vector2.zero;
				destRect.anchorMin			= Vector2.zero;
				destRect.offsetMax			= Vector2.zero;
				destRect.offsetMin			= Vector2.zero;
				destRect.pivot				= Vector2.zero;
				destRect.sizeDelta			= Vector2.zero;
			}
		}
	}
   
	private void BringToFront(UIScreen screen)
	{
		// The last sibling draws on top. For example, with three children under uiRoot the screen
		// moves to index 2.
		screen.transform.SetSiblingIndex(uiRoot.transform.childCount -1);
	}
	
	/** 
	Inner class : UIScreen
	*/
	/****************************************************************************/
	public class UIScreen : MonoBehaviour
	{
		private const string CLIP_ENTER_NAME 					= "ClipEnter";
		private const string CLIP_EXIT_NAME 					= "ClipExit";
		
		protected const string MECANIM_ENTER_TRIGGER			= "Intro";
		protected const string MECANIM_EXIT_TRIGGER  			= "Outro";
		protected const string MECANIM_FINISH_STATE 			= "Base Layer.Finish";
		
		/// <summary>
		/// Inspector flags read by the manager: modal screens keep others visible, root screens
		/// reset the back stack, and keep-transform screens copy the prefab's layout.
		/// </summary>
		[SerializeField] protected bool isModal					= false;
		[SerializeField] protected bool isRootScreen			= false;
		[SerializeField] protected bool isKeepTransform = false;
		
		[SerializeField] AnimationClip enterClip = null;
		[SerializeField] AnimationClip exitClip = null;
		
		private Animation assignedAnimation;
		
		[HideInInspector] public int introTrigger	= 0;
		[HideInInspector] public int outroTrigger	= 0;
		[HideInInspector] public int finishState 	= 0;
		
		/// <summary>
		/// Set while the exit clip runs so repeated OnBack calls are ignored. Show clears it.
		/// </summary>
		private bool isExiting = false;
		
		public string ScreenName
		{
			get{ return this.gameObject.name;}
		}
		
		public bool IsModal
		{
			get { return isModal; }
		}
		
		public bool IsRootScreen
		{
			get { return isRootScreen; }
		}
		
		public bool IsKeepTransform {
			get { return isKeepTransform; }
		}
		
		protected virtual void Awake() 
		{
			introTrigger	= Animator.StringToHash(MECANIM_ENTER_TRIGGER);
			outroTrigger	= Animator.StringToHash(MECANIM_EXIT_TRIGGER);
			finishState		= Animator.StringToHash(MECANIM_FINISH_STATE);
		}
		
		protected virtual void OnDestroy()
		{
			if (BaseUIScreenManager.Instance != null){
				BaseUIScreenManager.Instance.Remove(this);	
			}
		}
		
		public virtual void Show()
		{
			isExiting = false;
			// The manager handles activation and stack bookkeeping. The enter clip, if there is
			// one, plays afterwards.
			BaseUIScreenManager.Instance.ShowHidden(this.ScreenName);
			
			if (enterClip != null){
				PlayEnterAnim();
			}
		}
		
		public virtual void Hide()
		{
			BaseUIScreenManager.Instance.Hide(ScreenName);
		}
		
		public virtual void Hide(Action hideCallback)
		{
			BaseUIScreenManager.Instance.Hide(ScreenName, hideCallback);
		}
		
		public virtual void OnBack()
		{
			// With an exit clip, back navigation runs inside PlayExitAnim. Without one, the
			// manager pops the stack directly.
			if (exitClip != null && !isExiting) {
				StartCoroutine("PlayExitAnim");
				isExiting = true;
			} else if (!isExiting){
				BaseUIScreenManager.Instance.BackHidden();
			}
		}
		
		/********************** ANIMATION PART *******************************************/
		private void PlayEnterAnim()
		{
			VerifyAnimationComponent();
			
			AttachClipIfNeeded(enterClip, CLIP_ENTER_NAME);
			animation.Play(CLIP_ENTER_NAME);
		}
		
		private IEnumerator PlayExitAnim()
		{
			VerifyAnimationComponent();
			
			// The previous screen is shown right away so it appears while this exit clip plays.
			// This screen is hidden only after playback ends or the Animation is gone.
			AttachClipIfNeeded(exitClip, CLIP_EXIT_NAME);
			animation.Play(CLIP_EXIT_NAME);
			
			BaseUIScreenManager.Instance.ExecuteHideCallback();
			
			while (animation != null && animation.isPlaying) {
				yield return null;	
			}
			
			BaseUIScreenManager.Instance.Hide(ScreenName);
		}
		
		private void VerifyAnimationComponent()
		{
			if (assignedAnimation == null) {
				assignedAnimation = this.gameObject.AddComponent<Animation>();
			}
		}
		
		private void AttachClipIfNeeded(AnimationClip clip, string clipName)
		{
			// Each clip is added under its fixed name only once, on first use.
			if (assignedAnimation.GetClip(clipName) == null) {
				assignedAnimation.AddClip(clip, clipName);
			}
		}
	}
}

/// <summary>
/// Adds no members, so it behaves exactly like UIScreen while being a top-level component type.
/// </summary>
public class UIScreenDefault : BaseUIScreenManager.UIScreen
{
	
}
