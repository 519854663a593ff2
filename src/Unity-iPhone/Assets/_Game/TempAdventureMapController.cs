/*
 * Sets up a level-picker scene. After the PPLSDK initialization callback runs, it fills a popup
 * list with level names and enables it. Pressing play stores the chosen level in the player
 * profile and switches to the in-game loader scene. A static flag records that the SDK callback
 * has run, so later loads of the scene skip the delayed Init call.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempAdventureMapController : MonoBehaviour
{
    [SerializeField] private UIPopupList levelPopupList;

    // Use this for initialization
    private void Start()
    {
        Application.targetFrameRate = 60;
        // The popup stays disabled until InitializePopupContents has filled it.
        levelPopupList.enabled = false;

        if (PPLSDK_INIT)
        {
            // If the PPLSDK has already been initialized, call the callback directly
            // instead of invoking it after some time.
            PPLSDKInitCallback(true);
        }
        else
        {
            // Initialize the SDK after a delay to let user see the splash screen(?)
            Invoke("InitializePPLSDK", 1f);
        }
    }

    /// <summary>
    /// Static, so the flag is shared by all instances and persists across scene loads for the life
    /// of the process.
    /// </summary>
    private static bool PPLSDK_INIT = false;

    private void InitializePPLSDK()
    {
        PPLSDK.Init("diggy cubes", string.Empty, string.Empty, GameConstants.GetServerUrl(), PPLSDKInitCallback);
    }

    private void PPLSDKInitCallback(bool callbackReturn)
    {
        PPLSDK_INIT = true;
        AdventureMapLoader.GetInstance();
        InitializePopupContents();
        // Forces a garbage collection and unloads assets that are no longer referenced after the
        // adventure map data is loaded.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    private void InitializePopupContents()
    {
        levelPopupList.items.Clear();

        List<RawDCLevelData> dcLevelList = AdventureMapLoader.GetInstance().RawDcLevelDataList;
        AdventureData adventureData = AdventureMapLoader.GetInstance().AdventureDataProperty;

        // Only the first adventure's level range is used.
        int firstLevelId = adventureData[0].FirstLevelId;
        int lastLevelId = adventureData[0].LastLevelId;
        // The range is inclusive and walked in ascending id order, so names are added in id order.
        // Ids with no matching entry are skipped, and each duplicate entry for an id adds its name
        // again. For example, first 1 and last 3 give up to three names.
        for (int i = firstLevelId; i <= lastLevelId; ++i)
        {
            foreach (RawDCLevelData levelData in dcLevelList)
            {
                if (levelData.numericalID == i)
                {
                    levelPopupList.items.Add(levelData.levelName);
                }
            }
        }

        if (levelPopupList.items.Count > 0)
        {
            // The first name becomes the default selection. An empty list leaves the popup's value
            // unchanged.
            levelPopupList.value = levelPopupList.items[0];
        }
        levelPopupList.enabled = true;
    }

    public void OnPlayClicked()
    {
        string chosenLevelName = levelPopupList.value;
        // The level id comes from the name's position in the list plus one, not from numericalID.
        // The third item gives 3, and a value not found in the list gives IndexOf -1, so 0.
        int chosenLevelNumericalId = levelPopupList.items.IndexOf(chosenLevelName) + 1;
        PlayerProfile.GetInstance().SelectedLevel = chosenLevelNumericalId;
        AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();

        SceneTransitionManager.ChangeScene("IngameLoader");
    }

    public void OnGCClicked()
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
