/*
 * Runs the map's collapsible options menu. HOTween animates the public field
 * gridHeightTweenerTarget, and each update step copies it into the grid height. While showing, the
 * buttons are activated and zoomed in. While hiding, they are shrunk and deactivated. isAnimating
 * blocks new show or hide requests until a sequence finishes. isDisplayed holds the state being
 * moved to. The menu also toggles music and sound settings saved in the player profile and handles
 * FB login and logout. After logout, it waits for a server login with a real account, then loads
 * the player's next scene.
 */
using System;
using UnityEngine;

public class uMapOptions : MonoBehaviour
{
    public bool IsMenuOpen
    {
        get
        {
            return isDisplayed;
        }
    }

    [SerializeField]
    private uMenuGridGroup grid;
    [SerializeField]
    private GameObject[] menuButtons;
    [SerializeField]
    private GameObject bgmOn;
    [SerializeField]
    private GameObject bgmOff;
    [SerializeField]
    private GameObject sfxOn;
    [SerializeField]
    private GameObject sfxOff;

    /// <summary>
    /// HOTween tweens this field by its name, so it must stay reachable under that name.
    /// </summary>
    public float gridHeightTweenerTarget;
    
    [SerializeField]
    private bool isAnimating;
    /// <summary>
    /// It starts true, so the ToggleMenu call in Awake flips it to false and the menu begins
    /// hidden.
    /// </summary>
    private bool isDisplayed = true;

    [SerializeField]
    private GameObject fbLogInIcon;
    [SerializeField]
    private GameObject fbLogOutIcon;

    [SerializeField]
    private GameObject mapMessagesButton;
    [SerializeField]
    private GameObject cheatButton;
    [SerializeField]
    private GameObject resetTutorialsBtn;

    void Awake()
    {
        ToggleMenu();
    }

    void Start()
    {
        bgmOn.SetActive(PlayerProfile.GetInstance().MusicEnabled);
        bgmOff.SetActive(!PlayerProfile.GetInstance().MusicEnabled);

        sfxOn.SetActive(PlayerProfile.GetInstance().SFXEnabled);
        sfxOff.SetActive(!PlayerProfile.GetInstance().SFXEnabled);
    }

    public void ToggleMenu()
    {
        bool clickFlag = true;
        // During a tutorial, the tutorial system decides whether this click is accepted.
        if (TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial)
            clickFlag = TutorialSystem.Instance.OnButtonClick("uMapOptions", "ToggleMenu");

        if(clickFlag)
        {
            // A click during an animation is ignored, and isDisplayed only flips when the click is
            // accepted.
            if (isAnimating)
                return;

            isDisplayed = !isDisplayed;
            isAnimating = true;

            if (isDisplayed)
                AnimateMenuShow();
            else
                AnimateMenuHide();
        }
    }

    public void ShowMenu()
    {
        if (isAnimating)
            return;

        if (isDisplayed)
            return;

        isDisplayed = true;
        isAnimating = true;

        AnimateMenuShow();
    }

    public void HideMenu()
    {
        if (isAnimating)
            return;

        if (!isDisplayed)
            return;

        isDisplayed = false;
        isAnimating = true;

        AnimateMenuHide();
    }

    /// <summary>
    /// Activates every button and measures the grid's full height with UpdateSize. The height then
    /// grows from 0 to that value over 0.25s. When it completes, each button is zoomed in, and
    /// isAnimating is cleared when the last button's zoom tween completes.
    /// </summary>
    private void AnimateMenuShow()
    {
        for (int i = 0; i < menuButtons.Length; i++)
            menuButtons[i].SetActive(true);

        // Outside debug builds, these two buttons are turned off again after the loop above
        // activated them.
        if (!Debug.isDebugBuild)
        {
            cheatButton.SetActive(false);
            resetTutorialsBtn.SetActive(false);
        }

        UpdateFBButton();

        grid.UpdateSize();
        float target = grid.GridHeight;

        gridHeightTweenerTarget = 0;
		
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
        parms.Prop("gridHeightTweenerTarget", target);
        parms.OnUpdate(delegate()
        {
            grid.OverrideSize(grid.GridWidth, gridHeightTweenerTarget);
        });
        parms.OnComplete(delegate()
        {
            Holoville.HOTween.Tweener tween = null;
            for (int i = 0; i < menuButtons.Length; i++)
                tween = BCAssetUtils.ZoomIn(menuButtons[i], Vector3.one);

            if(tween != null)
            {
                tween.ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, delegate()
                {
                    isAnimating = false;
                });
            }
        });

        Holoville.HOTween.HOTween.To(this, 0.25f, parms);
    }

    /// <summary>
    /// The buttons start shrinking at once, and the grid height tweens to 0 over 0.25s after a 0.5s
    /// delay. On completion, the buttons are deactivated, the grid is measured again and
    /// isAnimating is cleared.
    /// </summary>
    private void AnimateMenuHide()
    {
		for (int i = 0; i < menuButtons.Length; i++)
			BCAssetUtils.ShrinkOut(menuButtons[i]);

        gridHeightTweenerTarget = grid.GridHeight;
        Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
        parms.Prop("gridHeightTweenerTarget", 0f);
        parms.OnUpdate(delegate()
        {
            grid.OverrideSize(grid.GridWidth, gridHeightTweenerTarget);
        });
        parms.OnComplete(delegate()
        {
            for (int i = 0; i < menuButtons.Length; i++)
                menuButtons[i].SetActive(false);

            grid.UpdateSize();
            isAnimating = false;
        });
        parms.Delay(0.5f);

        Holoville.HOTween.HOTween.To(this, 0.25f, parms);
    }

    /// <summary>
    /// Flips the music setting and saves it, then swaps the on and off icons. It starts the map
    /// music or stops it to match.
    /// </summary>
    public void ToggleBGM()
    {
        bool flag = !PlayerProfile.GetInstance().MusicEnabled;
        PlayerProfile.GetInstance().MusicEnabled = flag;
        PlayerProfile.GetInstance().Save();

        bgmOn.SetActive(flag);
        bgmOff.SetActive(!flag);

        if(flag)
        {
            DCSoundManager.GetInstance().PlayAdventureMapBgm();
        }
        else
        {
            DCSoundManager.GetInstance().StopOceanCubesBGM();
        }
    }

    public void ToggleSFX()
    {
        bool flag = !PlayerProfile.GetInstance().SFXEnabled;
        PlayerProfile.GetInstance().SFXEnabled = flag;
        PlayerProfile.GetInstance().Save();

        sfxOn.SetActive(flag);
        sfxOff.SetActive(!flag);
    }

    /// <summary>
    /// With a valid session, it logs out. Otherwise it tells the login screen to return to MapHUD
    /// and then opens that screen.
    /// </summary>
    public void OnFBIconClicked()
    {
        if (isAnimating)
            return;

        bool isLoggedIn = PPLSDK.IsLoggedInWithValidSession;
        
        if (isLoggedIn)
        {
            PerformLogout();
        }
        else
        {
            uMapCentralFB fbScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("FBLoginLogoutScreen") as uMapCentralFB;
            if (fbScreen)
                fbScreen.SetScreenToOpen("MapHUD");

            uGUIScreenManager.GetInstance().AnimationSafeShow("FBLoginLogoutScreen");
        }
    }


    private void UpdateFBButton()
    {
        fbLogOutIcon.SetActive(PPLSDK.IsLoggedInWithValidSession);
    }

    /// <summary>
    /// Subscribes before calling Logout so the next server login event is caught. ToggleMenu then
    /// flips the menu, closing it if it is open.
    /// </summary>
    private void PerformLogout()
    {
        PPLSDK.OnServerLoginEvent += HandleOnServerLoginEvent;
        PPLSDK.Logout();

		AnalyticsManager.GetInstance().GetAnalytics().DCFBLogout();
        UpdateFBButton();

        BCTransitionHandler.Instance.ShowLoadingScreen(delegate()
        {

        });

        ToggleMenu();
    }

    /// <summary>
    /// Events arriving while the account id is "NoId" are ignored, and the handler stays
    /// subscribed. On the first event with a real id, it unsubscribes and refreshes the map. It
    /// sets the cached and selected level to the last unlocked one, moves the player to their
    /// latest chapter and loads the next scene behind a loading screen.
    /// </summary>
    private void HandleOnServerLoginEvent(bool obj)
    {
        if (PPLSDK.AccountId.Equals("NoId"))
            return;

        PPLSDK.OnServerLoginEvent -= HandleOnServerLoginEvent;
        AdventureMapController.GetInstance().RefreshOnAccountChange();

        string sceneName = "OpeningScene";
        AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        PlayerProfile.GetInstance().SelectedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        PlayerProfile.GetInstance().SetPlayerToTheirLatestChapter();

        BCTransitionHandler.Instance.ShowLoadingScreen(LoadNextLevel);
    }

    /// <summary>
    /// A last unlocked level above 2 goes to AdventureMap_BC2. Anything else goes to IngameLoader,
    /// resetting the chapter to 1 and marking the map tutorial incomplete. Example: last unlocked 2
    /// leads to IngameLoader. Last unlocked 1 also wipes all PlayerPrefs keys first. The scene
    /// loads asynchronously when Application.HasProLicense is true, and synchronously otherwise.
    /// </summary>
    private void LoadNextLevel()
    {
        bool isLeveHasBeenStarted = PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2;

        string sceneName = isLeveHasBeenStarted ? "AdventureMap_BC2" : "IngameLoader";

        if(PlayerProfile.GetInstance().GetLastUnlockedLevel() == 1)
        {
            PlayerPrefs.DeleteAll();
        }

        if (!isLeveHasBeenStarted)
        {
            AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            PlayerProfile.GetInstance().SelectedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = 1;
            PlayerProfile.GetInstance().SetMapTutorialComplete(false);

            if (Application.HasProLicense())
            {
                Application.LoadLevelAsync(sceneName);
            }
            else
            {
                Application.LoadLevel(sceneName);
            }
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.LoadingScreen;
            AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();
        }
        else
        {
            ForceReloadGachaponBecauseOfBug();
            if (Application.HasProLicense())
            {
                Application.LoadLevelAsync(sceneName);
            }
            else
            {
                Application.LoadLevel(sceneName);
            }
        }

        PlayerProfile.GetInstance().PrintOutGachaponInventory();
    }

    //Fix for bug on Gachapon, the tag will not be fetched because of location
    private void ForceReloadGachaponBecauseOfBug()
    {
        // For each gachapon id among the redeemed rewards, it adds an inventory entry only when
        // its current level is below 1. Ids that are already owned are skipped.
        string[] gems = PPLSDK.GoldStore.RewardManager.GetGachaponRewardsFromRedeemedRewards();

        for (int i = 0; i < gems.Length; i++)
        {
            int gachponLevel = PPLSDK.GachaponManagerInstance.GetLevelOfGachapon(gems[i]);
            if (gachponLevel >= 1)
                continue;

            PPLSDK.GachaponManagerInstance.AddGachaponToLocalPlayerInventory(gems[i], 1, 5, "common");

        }
    }
}
