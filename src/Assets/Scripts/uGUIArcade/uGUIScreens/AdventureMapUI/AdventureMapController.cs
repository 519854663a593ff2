using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdventureMapController : MonoBehaviour 
{
	private const string MAP_PREFABS_DIR = "Prefabs/Maps";
	private const string MAP_PREFAB_FILENAME_PREFIX = "map_ch";
	[SerializeField] private Canvas mapObjectCanvas;

	private static AdventureMapController SINGLE_INSTANCE = null;
	
	public static int CACHED_LAST_LEVEL = -1;
	public static bool enteredMap = false;


    // was there ever a first load?
	public static bool IS_FIRST_LOAD = true;

    public Canvas MapObjectCanvas
    {
        get
        {
            return mapObjectCanvas;
        }
    }

    public static AdventureMapController GetInstance()
    {
        return SINGLE_INSTANCE;
    }

	private MapMarkersManager mapMarkers;

	[SerializeField] private DCMapResourcesController mapResourcesController;
	[SerializeField] private PlayerIndicator playerIcon;
	[SerializeField] private MapCamera mapCamera;
	public MapMarkersManager MapMarkers
	{
		get { return mapMarkers; }
	}
	[SerializeField] private DCPinchZoom zoomCamera;
	
	//DC: Dragging Camera
	[SerializeField] private DCMapCameraPan mapCameraPan;
	public MapCamera MapCameraProperty
	{
		get { return mapCamera; }
	}
	
	public DCMapCameraPan MapCameraPan
	{
		get { return mapCameraPan; }
	}
	[SerializeField] private Camera mapHudCamera;
	public Camera MapHudCamera
	{
		get { return mapHudCamera; }
	}
	
	private bool isInputAllowed = true;
	public bool IsInputAllowed
	{
		get { return isInputAllowed; }
	}
	
	private bool isZooming = false;
	public bool IsZooming
	{
		get { return isZooming; }
	}
	private uMapHUDView hud;
	private uMapHUDView MapHUDView
	{
		get 
		{
			if(hud == null)
				hud = (uMapHUDView)uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD");
			return hud; 
		}
	}

    private int currentChapterId = 1;

    [SerializeField]
    private GameObject chapterMapObject;

    void Awake()
    {
        // cheack to destroy other versions
        if (SINGLE_INSTANCE != null)
        {
            Debug.Log("Duplicate Instance of AdventureMapController! Deleting this object now.");
            GameObject.Destroy(gameObject);
            return;
        }

        SINGLE_INSTANCE = this;
    }

    public void UpdateAllChapterGateViews()
    {
        mapMarkers.UpdateAllGateViews();
    }

    private void Initialize()
    {
        Debug.Log("AdventureMap Starts!");

        SubscribeToEvents();
        mapMarkers.InitializeCubeMarkers(currentChapterId);
        playerIcon.UpdateProfilePic();

        int playerLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();

        if (CACHED_LAST_LEVEL == -1)
        {
            CACHED_LAST_LEVEL = playerLevel;
        }
        
        TutorialSystem.Instance.UpdateMarkersRaycaster();
        
        if (!enteredMap)
        {
            enteredMap = true;
            InitializeMarkerPosition(playerLevel == 3 && CACHED_LAST_LEVEL != playerLevel);
            InitializeWithZooming();
        }
        else
        {
            ExtendedInitialize(false);
        }
    }
	
	private void ExtendedInitialize(bool fromZoom = true)
	{
		isZooming = false;
		int playerLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		string tutorialEvent = CheckForTutorial();
		if (tutorialEvent != "__NONE__")
		{
			TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, tutorialEvent);
			if (TutorialSystem.Instance.HasActiveTutorial)
				TutorialSystem.Instance.StartTutorial();
		}
		
	
		if (!TutorialSystem.Instance.HasActiveTutorial)
		{
			string newMapThing = NewMapThingUnlocked();
			if (newMapThing != "__NONE__")
			{
				TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, "MapEvent_" + newMapThing.Replace(" ", "_"));
			}
			if (TutorialSystem.Instance.HasActiveTutorial)
				TutorialSystem.Instance.StartTutorial();
		}
		
		if (!TutorialSystem.Instance.HasActiveTutorial)
		{
			if (CACHED_LAST_LEVEL != playerLevel)
			{
				Debug.LogError("Animating player to next marker");
				AnimatePlayerToNextMarker();
			}
			else
			{
				InitializeMarkerPosition();
				if (IS_FIRST_LOAD)
				{
					if (!fromZoom)
					{
						float offsetY = playerIcon.gameObject.transform.localPosition.y;
						FollowPlayerIndicator(offsetY);
					}
					IS_FIRST_LOAD = false;
				}
				else
				{
					if (!fromZoom)
					{
						float offsetY = playerIcon.gameObject.transform.localPosition.y;
						FollowPlayerIndicator(offsetY);
					}
				}
			}
		}
		else
		{
		    // we need to check current active tutorial here to see if something went wrong
			bool isForCubes = false;
			int indicatorPosition = PlayerProfile.GetInstance().GetLastUnlockedLevel();
			
			// check if a new level was unlocked by the map tutorial
			// this can happen if a new map tutorial event replaces the old one
			if (CACHED_LAST_LEVEL != playerLevel &&
			    tutorialEvent != "IntroduceChest" &&
                tutorialEvent != "IntroduceBubblePedia" && !PUBDialog.IsAPUBMonologuing)
			{
                isForCubes = true;
				indicatorPosition -= 1;
			}
			
			// find the particualr map cube and place the indicator there
			MapCube markerObject = mapMarkers.GetCubeMarkerAtLevel(indicatorPosition);
			if (markerObject == null)
			{
			    return;
			}
			
			playerIcon.transform.localPosition = markerObject.transform.localPosition;
			if (!isForCubes)
			{
				// force to snap map to the indicator
				float z_position = mapCamera.transform.position.z;
				Vector3 temp = playerIcon.transform.position;
				temp.z = z_position;
				mapCamera.transform.position = temp;
			}
		}

        // Analytics
        AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
	}
	
	private void InitializeWithZooming()
	{
		isZooming = true;
		
		// make sure user cannot touch shits in this scenario
		TutorialMapDisable componentsToDisable = new TutorialMapDisable();
		componentsToDisable.enableMapScroll = false;
		componentsToDisable.enableMarkerTap = false;
		componentsToDisable.enableUIInteraction = false;
		TutorialSystem.Instance.UpdateMapDisabledComponents(componentsToDisable);
		
		TutorialSystem.Instance.ShowCinematicsBanner();
		Vector3 playerToPosition = playerIcon.transform.position;
		zoomCamera.ZoomOutToZoomIn(playerToPosition, OnZoomComplete);	
	}

	private void OnZoomComplete()
	{
		// enable map scroll and marker tap things here
		TutorialMapDisable componentsToDisable = new TutorialMapDisable();
		componentsToDisable.enableMapScroll = true;
		componentsToDisable.enableMarkerTap = true;
		componentsToDisable.enableUIInteraction = true;
		TutorialSystem.Instance.UpdateMapDisabledComponents(componentsToDisable);
		
		TutorialSystem.Instance.HideCinematicsBanner();
		ExtendedInitialize();
		
		if (PlayerProfile.GetInstance().GetPlayerHasRated() == false && 
            (PlayerProfile.GetInstance().GetLastUnlockedLevel() >= 10 && PlayerProfile.GetInstance().GetLastUnlockedLevel() % 5 == 0))
		{
			uGUIScreenManager.GetInstance().AnimationSafeShow("RateGameScreen");
		}	
	}
	
	private string NewMapThingUnlocked()
	{
		string retVal = "__NONE__";
		
		DCStructureDataManager.GetInstance().ForEach((string structId, DCStructureData structData) =>
   		{
			if (PlayerProfile.GetInstance().GetLastUnlockedLevel() == structData.unlockingLevel + 1)
				if (!PlayerProfile.GetInstance().IsStructureBuilt(structId))
				{
	                retVal = structId;
	                return true;
	            }

	        return false;
        });
		
		if (retVal != "__NONE__")
		{
			return retVal;
		}
		
		DCMysteryBoxDataManager.GetInstance().ForEach((string boxId, DCMysteryBoxData boxData) =>
   		{
			if (PlayerProfile.GetInstance().GetLastUnlockedLevel() == boxData.unlockingLevel + 1)
				if (!PlayerProfile.GetInstance().IsMysteryBoxRedeemed(boxId))
				{
	                retVal = boxId;
	                return true;
	            }

	        return false;
        });
		
		return retVal;
	}

    // do the check here
    private string CheckForTutorial()
    {
        string result = "__NONE__";

        if (!PlayerProfile.GetInstance().IsTutorialComplete("IntroduceChest") &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() == 6 &&
            !PlayerProfile.GetInstance().IsMysteryBoxRedeemed("BOX_1"))
        {
            result = "IntroduceChest";
        }
            
        
        // BuildPufferHome == the pearl one
        else if(!PlayerProfile.GetInstance().IsTutorialComplete("BuildPufferHome") &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() > 7 &&
            !PlayerProfile.GetInstance().IsStructureBuilt("SHIPWRECK_AREA"))
        {            
            // check if we can build the shipwreck
            List<DCStructure> getStruct = mapResourcesController.StructureListing.StructuresList;
            for (int i = 0; i < getStruct.Count; i++)
            {
                if (getStruct[i].StructureData.structureId == "SHIPWRECK_AREA" &&
                    PlayerProfile.GetInstance().Pearls >= getStruct[i].StructureData.pearlCost)
                {
                    result = "BuildPufferHome";
                    break;
                }
            }
        }
        else if (TutorialSpecialConditions.IsBubblePedia())
        {
            return "IntroduceBubblePedia";
        }
         // build submarine
        else if (!PlayerProfile.GetInstance().IsTutorialComplete("BuildSubmarine") &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() >= 21 &&
            PlayerProfile.GetInstance().Pearls >= DCStructureDataManager.GetInstance().GetResourceCostForGate(10001, ResourceType.Pearl) &&
            
            !PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(10001))
        {
            return "BuildSubmarine";
        }
        else if (TutorialSpecialConditions.IsExtraManaTutorial())
        {
            return "BuyExtraMana";
        }
        else if (TutorialSpecialConditions.IsPUBSlotTutorial())
        {
            return "BuyPUBThirdSlot";
        }

        return result;
    }

    public void OnMapTutorialComplete()
    {
        FollowIndicatiorWithCubeFlag();
    }

    public void OnMapIntroduced()
    {        
        OnMapTutorialComplete();
    }

    public void OnChestIntroduced()
    {
        OnMapTutorialComplete();
    }

    public void OnNewThingComplete()
    {
        FollowIndicatiorWithCubeFlag(false);
    }

    private void FollowIndicatiorWithCubeFlag(bool autoClickCube = true)
    {
        int lastLevelUnlocked = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        MapCube newMarker = mapMarkers.GetCubeMarkerAtLevel(lastLevelUnlocked);
        if (newMarker == null)
        {
            for (int i = 0; i < AdventureMapLoader.GetInstance().AdventureDataProperty.Count; i++)
            {
                if (AdventureMapLoader.GetInstance().AdventureDataProperty[i].ChapterId == currentChapterId)
                {
                    int lastLevel = AdventureMapLoader.GetInstance().AdventureDataProperty[i].LastLevelId;
                    newMarker = mapMarkers.GetCubeMarkerAtLevel(lastLevel);
                    break;
                }
                    
            }
        }
        playerIcon.AnimateToNextMarker(newMarker.transform.localPosition, delegate
        {
            newMarker.AnimateStars();

			SetMapScrollEnabled(true);
			isInputAllowed = true;
			
			if (autoClickCube)
			{
				if (MapHUDView != null)
				{
					int levelToSelect = PlayerProfile.GetInstance().GetLastUnlockedLevel();
					PlayerProfile.GetInstance().SelectedLevel = levelToSelect;

                    if (lastLevelUnlocked > 10000)
                    {
                        newMarker.OpenBuildGateScreen();
                    }
                    else
                    {
					    MapHUDView.OnCubeClicked();
                    }
				}
		    }
        });
    }

    public void LoadChapterWhereThePlayerCurrentlyIs(System.Action endAction = null)
    {
        // destroy the currently loaded chapter map if there is one
        if (chapterMapObject != null)
        {
            DestroyImmediate(chapterMapObject);
            chapterMapObject = null;

            Debug.Log("Thus, the world is destroyed.");
        }

        currentChapterId = PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;

        string mapPrefabName = MAP_PREFAB_FILENAME_PREFIX + currentChapterId;
        GameObject mapPrefab = Resources.Load(MAP_PREFABS_DIR + "/" + mapPrefabName) as GameObject;

        chapterMapObject = Instantiate(mapPrefab) as GameObject;
        mapCameraPan.boundingBox = chapterMapObject.collider;
        mapMarkers = chapterMapObject.GetComponentInChildren<MapMarkersManager>();
        mapResourcesController.StructureListing = chapterMapObject.GetComponent<DCMapStructuresLister>();

        Canvas[] canvases = chapterMapObject.GetComponentsInChildren<Canvas>();
        for (int i = 0; i < canvases.Length; i++)
        {
            canvases[i].worldCamera = mapCamera.camera;
            mapObjectCanvas = canvases[i];
        }

        mapResourcesController.Initialize();
        Initialize();

        if (MapHUDView != null)
        {
            MapHUDView.ChapterChanged();
        }

        // call end action if there is any
        if (endAction != null)
        {
            endAction();
        }
    }

    void Start()
    {
        uGUIScreenManager.GetInstance().PreInstantiateScreen("MapLevelBriefingScreen");

        LoadChapterWhereThePlayerCurrentlyIs(null);
    }


    void ShowCentralFBLogIn()
    {
        uMapCentralFB fbScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("FBLoginLogoutScreen") as uMapCentralFB;

        if (fbScreen)
        {
            fbScreen.SetScreenToOpen("MapHUD");
        }

        uGUIScreenManager.GetInstance().Show("FBLoginLogoutScreen", false);
    }

    void OnLevelWasLoaded()
    {
        if (BCTransitionHandler.Instance != null)
        {
            BCTransitionHandler.Instance.HideActiveScreen();
        }
    }

    void OnDestroy()
    {
        if (SINGLE_INSTANCE == this)
        {
            SINGLE_INSTANCE = null;
        }

        UnsubscribeToEvents();
    }

    void Update()
    {
        UserItemHandler.GetInstance().Controller.UpdateHeart();
    }

    private void InitializeMarkerPosition(bool prevLevel = false)
    {
        int playerLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        int nodeId = -1;

        for (int i = 0; i < AdventureMapLoader.GetInstance().AdventureDataProperty.Count; i++)
        {
            if (AdventureMapLoader.GetInstance().AdventureDataProperty[i].ChapterId == currentChapterId)
            {
                nodeId = AdventureMapLoader.GetInstance().AdventureDataProperty[i].LastLevelId;
                break;
            }
        }

        if (playerLevel > nodeId)
        {
            playerLevel = nodeId;
        }

        if (prevLevel)
            playerLevel -= 1;
        
        MapCube markerObject = mapMarkers.GetCubeMarkerAtLevel(playerLevel);

        if (markerObject == null && prevLevel)
        {
            playerLevel += 1;
            markerObject = mapMarkers.GetCubeMarkerAtLevel(playerLevel);
        }

        if (markerObject != null)
        {
            playerIcon.transform.localPosition = markerObject.transform.localPosition;
        }
    }

    private void SubscribeToEvents()
    {
        DCUIManager.OnShowUI += OnChangeUI;
        DCUIManager.OnHideUI += OnChangeUI;
    }

    private void UnsubscribeToEvents()
    {
        DCUIManager.OnShowUI -= OnChangeUI;
        DCUIManager.OnHideUI -= OnChangeUI;
    }

	public void AnimatePlayerToNextMarker()
	{
		int lastLevelUnlocked = PlayerProfile.GetInstance().GetLastUnlockedLevel();

        MapCube oldMarker = mapMarkers.GetCubeMarkerAtLevel(CACHED_LAST_LEVEL);
        MapCube newMarker = mapMarkers.GetCubeMarkerAtLevel(lastLevelUnlocked);
        
        if (oldMarker == null || newMarker == null)
        {
            if (newMarker != null)
            {
                playerIcon.transform.localPosition = newMarker.transform.localPosition;
            }
            else
            {
                for (int i = 0; i < LevelDataManager.adventureData.Count; i++)
                {   
                    if (LevelDataManager.adventureData[i].ChapterId == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs)
                    {
                        MapCube lastMapCube = mapMarkers.GetCubeMarkerAtLevel(LevelDataManager.adventureData[i].LastLevelId);
                        playerIcon.transform.localPosition = lastMapCube.transform.localPosition;
                    }
                }
                
            }
        }
        else
        {
            playerIcon.transform.localPosition = oldMarker.transform.localPosition;
            if (newMarker.transform.localPosition.y > 512.0f)
            {
                mapCamera.ForceRepositionCamera(newMarker.transform.localPosition);
            }
            else
            {
                mapCamera.ForceRepositionCamera(Vector3.zero);
            }

            newMarker.HideAllStars();

            SetMapScrollEnabled(false);
            isInputAllowed = false;

            playerIcon.AnimateToNextMarker(newMarker.transform.localPosition, delegate
            {
                newMarker.AnimateStars();

                // re-enable input
                SetMapScrollEnabled(true);
                isInputAllowed = true;

                if (MapHUDView != null)
                    {
                        int levelToSelect = PlayerProfile.GetInstance().GetLastUnlockedLevel();
                        PlayerProfile.GetInstance().SelectedLevel = levelToSelect;
                        if (lastLevelUnlocked > 10000)
                        {
                            newMarker.OpenBuildGateScreen();
                        }
                        else
                        {
                            MapHUDView.OnCubeClicked();
                        }
                    }
            });
		}
	}

    public void FollowPlayerIndicator(float offsetY = 0)
    {
        Vector3 playerPos = playerIcon.gameObject.transform.localPosition;
        Vector3 followerPos = Vector3.zero;

        SetMapScrollEnabled(false);
        isInputAllowed = false;

        followerPos = playerPos;
        followerPos.z = mapCamera.transform.localPosition.z;
        mapCamera.AnimateLocalPosToTargetLocalPosition(followerPos, offsetY, delegate
        {
            SetMapScrollEnabled(true);
            isInputAllowed = true;

            int lastLevelUnlocked = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            MapCube newMarker = mapMarkers.GetCubeMarkerAtLevel(lastLevelUnlocked);
        });
    }


    public void SetMapScrollEnabled(bool isActive)
    {
        if (mapCameraPan == null)
        {
            mapCameraPan = FindObjectOfType<DCMapCameraPan>();
        }

        if (mapCameraPan != null)
        {
            mapCameraPan.enabled = isActive;
        }
    }

	private void OnChangeUI()
	{
		if (DCUIManager.Instance.IsTopMostModal() == true)
		{
			SetMapScrollEnabled(false);
		}
		else
		{
			SetMapScrollEnabled(true);
		}
	}

    public void RefreshOnAccountChange()
    {
        StartCoroutine(RefreshRoutine());
    }

    IEnumerator RefreshRoutine()
    {
        UserProgress sampleUserProgress = new UserProgress();

        sampleUserProgress.GenerateFromPlayerProgress(PPLSDK.PlayerProgressStore.GetPlayerProgress());
        
        UserProgressHandler.GetInstance().Controller.SetUserDataModel(sampleUserProgress);

        yield return 0;
        
		RefreshMarkers();	
		InitializeMarkerPosition();
		
        yield return 0;

        playerIcon.UpdateProfilePic();

        if (MapHUDView != null)
        {
            MapHUDView.UpdateGoldCount();
        }

        if (PPLSDK.IsLoggedIn == true)
        {
            float offsetY = playerIcon.gameObject.transform.localPosition.y;
            Vector3 targetPos = playerIcon.gameObject.transform.localPosition;
            targetPos.z = mapCamera.transform.localPosition.z;

            mapCamera.AnimateLocalPosToTargetLocalPosition(targetPos, offsetY, null);

            yield return 0;

            mapMarkers.ShowFriendsProgress();

            yield return 0;

            if (MapHUDView != null)
            {
                MapHUDView.UpdateMailCount(-1);
            }
        }
        else
        {
            Vector3 targetPos = Vector3.zero;
            targetPos.z = mapCamera.transform.localPosition.z;
            mapCamera.AnimateLocalPosToTargetLocalPosition(targetPos, 0.0f, null);
        }
        
        yield return 0;
        
        PlayerProfile.GetInstance().Load();
        
        yield return 0;

    }

	public void RefreshMarkers()
	{
		mapMarkers.ShowCubesFromPlayerProgress();
	}

	public void ShowLevelScreenOnMarker()
	{
	}

	public void RewardWithGoldFromEventSlot()
	{
		int goldBefore = PlayerProfile.GetInstance().GetGold();
		
		PlayerProfile.GetInstance().DebugGiveGold(GameConstants.COST_PER_SLOT[0]);
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}
	
	public void RewardWithGoldFromEventMana()
	{
		int goldBefore = PlayerProfile.GetInstance().GetGold();
		
		PlayerProfile.GetInstance().DebugGiveGold(GameConstants.COST_PER_MANA[0]);
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}
}
