/*
 * Controls the level briefing panel. Show reads the selected level and fills in the level name,
 * earned stars, objective panel and equipment slots, then loads friends or sets up the logged-out
 * panel. The entrance and exit animations use HOTween to slide the panel vertically by HIDE_VALUE
 * and reset it to a full-stretch layout. The slot buttons' gachapon ids are written back to
 * PlayerProfile and saved when the panel closes and when Play is pressed. Play goes to the heart
 * screen when no hearts are left, and otherwise changes scene to the in-game loader.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller script for the Map Briefing window.
/// </summary>
public class uMapBriefing : uGUIScreen
{
	#region Non-serializable variables
	/// <summary>
	/// Objective type of the current level, set in InitializePanels.
	/// </summary>
	DiggyCubesGameScene.LevelObjectiveType	levelObjType;
	#endregion
	
	#region Serializable variables
	[SerializeField]
	private RectTransform briefingRect;
	[SerializeField]
	private Image[] stars;
	[SerializeField]
	private Text levelName;
	[SerializeField]
	private Text targetScore;

	[SerializeField]
	private GameObject panelScore;
	[SerializeField]
	private GameObject panelTargetObjectives;
	[SerializeField]
	private GameObject panelRescue;
	
	[SerializeField]
	private GameObject panelLoggedIn;
	[SerializeField]
	private GameObject panelLoggedOut;
	
	[SerializeField]
	private	uFriendsList					friendsList;
	[SerializeField]
	private uLevelObjectivesGrid			levelObjectives;
	
	[SerializeField]
	private List<DcPetEquipmentSlotButton>	equipmentSlots;
	
	[SerializeField]
	private	DcPetEquipmentInformationWindow	petInfoWindow;
	[SerializeField]
	private GameObject						equipmentReminder;
	[SerializeField]
	private DcPetEquipmentWindow			petEquipWind;
	[SerializeField]
	private GameObject						equipmentSlotsParent;
	
	[SerializeField]
	private	Transform						rescueFishFishViewParent;
	[SerializeField]
	private	Animator						rescueFishAnimator;

	#endregion

	#region Non-serializable variables
	/// <summary>
	/// Inventory snapshot taken in LoadEquippedGachapon. When it is empty, all equipment slots are
	/// hidden.
	/// </summary>
	private	string[]						pubsInInventory;
	
	/// <summary>
	/// Stays at -1 until Initialize reads the selected level from PlayerProfile.
	/// </summary>
	private int	selectedLevel	= -1;

	#endregion

	#region Interfaces
    /// <summary>
    /// Sets the slide distance and tween duration before Start and the animations use them.
    /// </summary>
    private void Awake()
    {
		HIDE_VALUE			= 833;
		showOrHideSpeed 	= .5f;
    }
	
    void Start()
    {
		// Stretches the panel over its parent, then moves it up by HIDE_VALUE so that it starts
		// hidden.
		rectTransform.anchorMin	= Vector2.zero;
		rectTransform.anchorMax	= Vector2.one;
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot		= new Vector2(0.5f, 0.5f);
		Vector3	hiddenPos	= Vector3.zero;
		hiddenPos.y		+= HIDE_VALUE;
		rectTransform.anchoredPosition3D = hiddenPos;
    }
	
	public override void EntranceAnimation()
	{
		isAnimating	= true;
		
		// Each show restarts from the hidden position, so repeated entrances always slide the same
		// distance.
		Vector3 initialPos = Vector3.zero;
		initialPos.y		+= HIDE_VALUE;
		rectTransform.anchoredPosition3D = initialPos;

		TweenParms tweenParams = new TweenParms();
		
		// EaseOutBack overshoots slightly before settling. On completion the full-stretch layout
		// that Start sets is restored.
		tweenParams.Prop("anchoredPosition3D", screenPosition)
						.Ease(EaseType.EaseOutBack)
						.OnComplete(()=>
		{
			OnShowCompleted();
			rectTransform.anchorMin	= Vector2.zero;
			rectTransform.anchorMax	= Vector2.one;
			rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
			rectTransform.pivot		= new Vector2(0.5f, 0.5f);
		});
		
		HOTween.To(rectTransform, showOrHideSpeed, tweenParams);

	}
	
	protected override void ExitAnimation()
	{
		isAnimating	= true;
		
		TweenParms tweenParams = new TweenParms();
		
		// The exit target is screenPosition raised by HIDE_VALUE, mirroring the entrance start
		// point.
		Vector3 goalPos = new Vector3( screenPosition.x, screenPosition.y + HIDE_VALUE, screenPosition.z);
		
		tweenParams.Prop("anchoredPosition3D", goalPos)
						.Ease(EaseType.EaseInBack)
						.OnComplete(OnHideCompleted);
		
		HOTween.To(rectTransform, showOrHideSpeed, tweenParams);
	}
	
    public override void Show()
    {
		base.Show();

		// Runs after base.Show, and it sets selectedLevel before the friends list is loaded with
		// it.
		Initialize();
		
		if(PPLSDK.IsLoggedIn)
		{
			friendsList.LoadUserFriends(selectedLevel);
		}
		else
		{
			LoggedOutUI loggedOutUI = panelLoggedOut.GetComponent<LoggedOutUI>();
			if( loggedOutUI != null)
			{
				loggedOutUI.Initialize();
			}

		}

    }
	
	protected override void OnShowCompleted()
	{
		base.OnShowCompleted();		
	}
	
	public void	OnCloseClicked()
	{
		// Hides the pet windows, switches to MapHUD, saves the slots, then hides the reminder.
		petInfoWindow.Hide();
		
		this.screenToOpen	= "MapHUD";
		petEquipWind.Hide();
		uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
		
		SaveEquippedGachapon();
		
		equipmentReminder.SetActive(false);
	}
	#endregion
	public List<DcPetEquipmentSlotButton> EquipmentSlots{ get{ return equipmentSlots; } }
	#region Methods

	void Initialize()
	{
		selectedLevel						= PlayerProfile.GetInstance().SelectedLevel;
		// All of the level's displayed data comes from this raw record for the selected level.
		RawDCLevelData rawLevelData 		= AdventureMapLoader.GetInstance().GetRawDCLevelData(selectedLevel);
		levelName.text						= rawLevelData.levelName;
		panelLoggedIn.SetActive(PPLSDK.IsLoggedIn);
		panelLoggedOut.SetActive(!PPLSDK.IsLoggedIn);

		InitializeStars();
		InitializePanels(rawLevelData);
		petInfoWindow.Hide();
		LoadEquippedGachapon();		
	}

	/// <summary>
	/// Enable earned stars.
	/// </summary>
	void	InitializeStars()
	{
		// Stars are set only for levels up to the last unlocked one. Otherwise the images keep
		// whatever alpha they had from an earlier showing.
		int lastUnlockedLevel	= PlayerProfile.GetInstance().GetLastUnlockedLevel();
		
		// Display stars only if this relative level is unlocked
		if(selectedLevel <= lastUnlockedLevel)
		{
			int starCount		= PlayerProfile.GetInstance().GetStarsForLevel(this.selectedLevel);
			int	starsToDisplay	= stars.Length;
			for(int x = 0; x < starsToDisplay; ++x)
			{
				// Example: 2 earned stars with 3 images gives alphas 1, 1 and 0.
				bool isStarEarned	= (x+1) <= starCount;
				Color starImgColor		= stars[x].color;
				starImgColor.a 			= isStarEarned ? 1 : 0;
				stars[x].color			= starImgColor;
			}
		}
	}

	/// <summary>
	/// Initialize the panel for the type level objective.
	/// E.g. collect target, rescue, beat score.
	/// </summary>
	/// <param name="rawLevelData">Level data to use for initialization.</param>
	void	InitializePanels(RawDCLevelData rawLevelData)
	{
		levelObjType		= AdventureMapLoader.GetInstance().DetermineLevelObjectiveType(selectedLevel);
		
		// All three panels are turned off first, and then the objective type turns one on. Types
		// not listed leave all three off.
		panelScore.SetActive(false);
		panelTargetObjectives.SetActive(false);
		panelRescue.SetActive(false);
		switch(levelObjType)
		{
		case DiggyCubesGameScene.LevelObjectiveType.CollectTarget:
		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
		case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			panelTargetObjectives.SetActive(true);
			levelObjectives.SetupObjectiveGrid(rawLevelData, levelObjType);
			break;
		case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
			panelScore.SetActive(true);
			targetScore.text	= "" + rawLevelData.scoreBronze;
			break;
		case DiggyCubesGameScene.LevelObjectiveType.Rescue:
			// Looks for an existing child named after the pet. A match is reused, and otherwise
			// the children are destroyed and the pet's prefab with the _1 suffix is loaded.
			Transform fishViewOpt		= rescueFishFishViewParent.FindChild(rawLevelData.petToRescue);
			if( fishViewOpt == null)
			{
				for(int tunnelIndex = 0; tunnelIndex < rescueFishFishViewParent.childCount; ++tunnelIndex)
				{
					 GameObject.Destroy(rescueFishFishViewParent.GetChild(tunnelIndex).gameObject);
				}
			
				string fishPrefabPath		= "Prefabs/Gachapon/" + rawLevelData.petToRescue + "_1";
				GameObject fishPrefab		= Resources.Load(fishPrefabPath) as GameObject;
				
				GameObject viewFish			= GameObject.Instantiate(fishPrefab) as GameObject;			
				// Drops the Unity "(Clone)" suffix so the child keeps the prefab's name.
				viewFish.name				= viewFish.name.Replace("(Clone)", string.Empty);;
				viewFish.transform.parent	= rescueFishFishViewParent;
				viewFish.transform.localPosition = Vector3.zero;
				viewFish.transform.localScale	= Vector3.one;
				
				rescueFishAnimator				= viewFish.transform.Find("view_offset/main").GetComponent<Animator>();
				// The cage trigger fires 0.5 seconds later through the coroutine below.
				StartCoroutine(DelayedAction(.5f, delegate{	rescueFishAnimator.SetTrigger("cage");}));
			}
			
			panelRescue.SetActive(true);

			panelRescue.SetActive(true);
			break;
		}
	}
	
	private static IEnumerator DelayedAction( float secondsDelay, Action delayedAction)
	{
		 yield return new WaitForSeconds(secondsDelay);
		 delayedAction();
	}
	#endregion
	
	#region Event Listeners
	/// <summary>
	/// Handles the Play button click, opens a level and save the current equipment
	/// </summary>
	public	void	OnPlayClicked()
	{
		// Slots are saved before the heart check, so they persist whichever branch runs. The
		// profile is saved again at the end.
		SaveEquippedGachapon();
		// Check if the player has enought heart. If not, go to the get more
		// hearts screen.
		if(UserItemHandler.GetInstance().Controller.Hearts <= 0)
		{
			uGetHeartScreen screen	= uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetMoreHearts") as uGetHeartScreen;
			if(screen != null)
			{
				// The heart screen is told to return to the briefing afterwards.
				screen.SetScreenToOpen("MapLevelBriefingScreen");
				this.screenToOpen = "GetMoreHearts";
	        	uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);			
	        }
			else
			{
				Debug.LogWarning("OnPlayClicked : Get More Hearts Screen not found.");
				Hide();
			}
		}
		else
		{				
			DCSoundManager.GetInstance().PlaySfx("SFXPlayLevelClicked",true, 0.0f);
			// For Adventure Map create
			AdventureMapController.CACHED_LAST_LEVEL			= PlayerProfile.GetInstance().GetLastUnlockedLevel();
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType	= Analytics.ScreenType.MapScreen;
			AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();	// Play Level Analytics
			SceneTransitionManager.ChangeScene("IngameLoader", false); // For DC
		}
		PlayerProfile.GetInstance().Save();
	}
	
	public	void	OnFBIconClicked()
	{
		// The login screen opens only for players who are logged out.
		if(PPLSDK.IsLoggedIn)
			return;
		
		this.screenToOpen			= "FBLoginLogoutScreen";
		uMapCentralFB panelScreen	= uGUIScreenManager.GetInstance().GetLoadedScreenInstance("FBLoginLogoutScreen") as uMapCentralFB;
		if(panelScreen != null)
		{
			panelScreen.SetScreenToOpen("MapLevelBriefingScreen");
		}
		uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
	}
	

	void	LoadEquippedGachapon()
	{
		bool isPetAccomodated				= false;

		string[] equippedPets 				= PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();
		pubsInInventory 					= PlayerProfile.GetInstance().GetListOfPubInInventory();
		
		if(pubsInInventory.Length == 0)
		{
			equipmentSlotsParent.SetActive(false);
			return;
		}
		
		equipmentSlotsParent.SetActive(true);

		int petSlots 						= PlayerProfile.GetInstance().GetNumberOfPubSlots();		// Number of slots that the player has unlocked
		for(int x = 0; x < equipmentSlots.Count; ++x)
		{
			// Each slot takes its equipped entry, or is empty if unlocked, or is locked otherwise.
			// Example: 2 equipped entries, 3 unlocked slots and 4 buttons give slots 0 and 1
			// filled, slot 2 empty and slot 3 locked. An empty equipped id also counts as a free
			// slot.
			if( x < equippedPets.Length)	// Check if this pet is currently equipped
			{
				string gachaponId			= equippedPets[x];
				if(String.IsNullOrEmpty(gachaponId))
				{
					isPetAccomodated		= true;
				}
				Sprite portraitSprite		= petEquipWind.GetPortraitSprite(gachaponId);
				
				equipmentSlots[x].SetEquippedGachapon(gachaponId, portraitSprite);
			}
			else if (x < petSlots)			// Unequipped pets in unlocked slots
			{
				equipmentSlots[x].SetEmpty();
				isPetAccomodated			= true;
			}
			else
			{
				equipmentSlots[x].SetLocked();
			}
		}
		
		// The reminder is only switched on here. OnCloseClicked turns it off.
		if(isPetAccomodated)
		{
			equipmentReminder.SetActive(true);
		}
	}
	
	public	void	OpenPetEquipmentWindow(int index)
	{
		petEquipWind.Show(index);
	}
	
	public	void	SaveEquippedGachapon()
	{
		// Writes the first max slot buttons, so equipmentSlots must have at least that many
		// entries.
		int max 				= 2 + PlayerProfile.GetInstance().GetPlayerSavedData().Data.extraPUBSlot; // 2 as per GameConstant.cs, number of default slots
		string[] equippedPets	= new string[max];
		for(int x = 0; x < max; ++x)
		{
			equippedPets[x]		= equipmentSlots[x].EquippedGachapon;
		}
		
		PlayerProfile.GetInstance().SetEquippedGachapon(equippedPets);
		PlayerProfile.GetInstance().Save();
	}
	#endregion
	
	#region Overrides
	/// <summary>
	/// The back button acts like the close button, including the save.
	/// </summary>
	protected override void OnBackButtonPressed ()
	{
		OnCloseClicked();
	}
	#endregion

}
