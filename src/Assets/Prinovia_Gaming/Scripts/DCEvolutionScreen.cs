/*
 * Plays a one-shot evolution scene for the creature whose id is in the static pubIdToEvolve. Awake
 * builds the display by loading prefabs for the previous and the current level from Resources. It
 * shows the older form and hides the newer one, along with the level text and the back button.
 * Start hides the transition screen and runs Evolve, which fades the overlay in, waits 3.8
 * seconds, fades it out, reveals the new form and pops the text and button into view. BackToMap
 * leaves the scene through the loading screen.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System;
using UnityEngine.UI;

//View for evolution scene
//Contains UI functionality
public class DCEvolutionScreen : MonoBehaviour
{
	
	/// <summary>
	/// Read only by SetupDisplay during Awake, so it must be set before this scene loads.
	/// </summary>
	public static string pubIdToEvolve;
	
	[SerializeField]
	private Transform pubPrefabParentTransform;
	
	[SerializeField]
	private GameObject fishObjectOneLevelDown;
	[SerializeField]
	private GameObject fishObjectCurrentLevel;
	
	/// <summary>
	/// Taken from the "view_offset/main" child of the spawned prefab; Evolve fires its "evolved"
	/// trigger.
	/// </summary>
	private Animator animatorOneLevelDown;
	private Animator animatorCurrentLevel;
	
	[SerializeField]
	private Button buttonBack;
	
	[SerializeField]
	private Text levelUpText;
	
	void Awake()
	{
		
		SetupDisplay();
		
	}
	
	void Start()
	{
		
		BCTransitionHandler.Instance.HideActiveScreen();
		
		Evolve();
		
	}
	
	[SerializeField]
    private SpriteRenderer blackOverlay;
    
    /// <summary>
    /// Activates the overlay and tweens its colour over 1 second to white with zero alpha. Only
    /// when the tween completes is the overlay deactivated, so it stops drawing.
    /// </summary>
    private void HideBlackOverlay()
    {
    	
    	blackOverlay.gameObject.SetActive(true);
    	
    	Color color = Color.white;
        color.a = 0f;
		
		HOTween.To(blackOverlay, 1f, new TweenParms()
					            .Prop("color", color)
					            .OnComplete(() => {
					            	
									blackOverlay.gameObject.SetActive(false);
									
								}));
    	
    }
    
    /// <summary>
    /// Alpha is forced to zero first, so the 1-second tween always runs from transparent to opaque
    /// white, whatever colour the sprite had before.
    /// </summary>
    private void ShowBlackOverlay()
    {
    	
    	blackOverlay.gameObject.SetActive(true);
    	
    	Color color = Color.white;
        color.a = 0f;
        
        blackOverlay.color = color;
    	
    	Color color2 = Color.white;
        
		HOTween.To(blackOverlay, 1f, new TweenParms()
					            .Prop("color", color2)
					            .OnComplete(() => {
					            	
								}));
								
	}
	
	/// <summary>
	/// Must run after SetupDisplay, because it uses the animator, objects and text assigned there;
	/// calling it from Start keeps that order.
	/// </summary>
	public void Evolve()
	{
		
		animatorOneLevelDown.SetTrigger("evolved");
		
		DCSoundManager.GetInstance().PlaySfx("PUBEvolve", true, 0.3f);
		
		ShowBlackOverlay();
		// The reveal waits 3.8 seconds, so the overlay stays fully opaque for about 2.8 seconds
		// after its 1-second fade-in.
		StartCoroutine(DelayedAction(3.8f, () => {
			
			HideBlackOverlay();
			
			fishObjectCurrentLevel.SetActive(true);
			
			// Scale is zeroed before activation so the UI never shows a frame at full size; the
			// two 0.3-second tweens then grow it to Vector3.one.
			levelUpText.gameObject.transform.localScale = Vector3.zero;
			buttonBack.gameObject.transform.localScale = Vector3.zero;
			
			levelUpText.gameObject.SetActive(true);
			buttonBack.gameObject.SetActive(true);
			
			HOTween.To(levelUpText.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutQuad));
			HOTween.To(buttonBack.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutQuad));
			
		}));
		
	}
	
	/// <summary>
	/// Runs as a coroutine on this component, so the action is dropped if the object is destroyed
	/// or deactivated before the delay ends.
	/// </summary>
	private static IEnumerator DelayedAction(float secondsDelay, System.Action delayedAction)
	{
		
	    yield return new WaitForSeconds(secondsDelay);
	    delayedAction();
	    	
	}
	
	/// <summary>
	/// Passes LoadAdventureMap as the callback, so the scene change starts only when the loading
	/// screen calls back.
	/// </summary>
	public void BackToMap()
	{
		
		BCTransitionHandler.Instance.ShowLoadingScreen(LoadAdventureMap);
		
	}
	
	private void LoadAdventureMap()
	{
		
		// Asynchronous loading is used only under a Pro licence; otherwise the scene loads
		// synchronously.
		if (Application.HasProLicense()) 
		{
			
			Application.LoadLevelAsync("Bubblepedia");
			
		} else {
			
			Application.LoadLevel("Bubblepedia");
			
		}
		
	}
	
	/// <summary>
	/// Level prefabs are named id_level, so at level 3 it loads "Prefabs/Gachapon/&lt;id&gt;_2" and
	/// "&lt;id&gt;_3". Both copies sit at the origin of pubPrefabParentTransform at twice their
	/// size, so the new form appears where the old one stood.
	/// </summary>
	public void SetupDisplay()
	{
		
		DCGachaponData pubData = DCGachaponDataManager.GetInstance().GetGachaponData(pubIdToEvolve);
		
		int level = PlayerProfile.GetInstance().GetGachaponLevel(pubIdToEvolve);
		
		string pubObjectPathOneLevelDown = "Prefabs/Gachapon/" + 
			pubIdToEvolve + 
			"_" + 
			(level - 1);
		string pubObjectPath = "Prefabs/Gachapon/" + 
			pubIdToEvolve + 
			"_" + 
			level;
		
		Vector3 newScale = new Vector3(2f, 2f, 2f);
		
		GameObject pubObjResourceOneLevelDown = Resources.Load (pubObjectPathOneLevelDown) as GameObject;
		
		// Replaces whatever object was assigned in the Inspector with a fresh instance.
		fishObjectOneLevelDown = Instantiate(pubObjResourceOneLevelDown) as GameObject;
		fishObjectOneLevelDown.transform.parent = pubPrefabParentTransform;
		fishObjectOneLevelDown.transform.localPosition = Vector3.zero;
		fishObjectOneLevelDown.transform.localScale = newScale;
		fishObjectOneLevelDown.SetActive(true);
		
		animatorOneLevelDown = fishObjectOneLevelDown.transform.Find("view_offset/main").GetComponent<Animator>();
		
		
		GameObject pubObjResource = Resources.Load (pubObjectPath) as GameObject;
		
		fishObjectCurrentLevel = Instantiate(pubObjResource) as GameObject;
		fishObjectCurrentLevel.transform.parent = pubPrefabParentTransform;
		fishObjectCurrentLevel.transform.localPosition = Vector3.zero;
		fishObjectCurrentLevel.transform.localScale = newScale;
		
		fishObjectCurrentLevel.SetActive(false);
		
		animatorCurrentLevel = fishObjectCurrentLevel.transform.Find("view_offset/main").GetComponent<Animator>();
		
		
		//Texts
		
		levelUpText.text = pubData.displayName + "\nLEVEL " + level + "!";
		
		// Hidden here and shown by Evolve once the delay ends.
		levelUpText.gameObject.SetActive(false);
		buttonBack.gameObject.SetActive(false);
		
	}
	
}
