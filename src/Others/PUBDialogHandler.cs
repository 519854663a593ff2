/*
 * Scene-level companion to PUBDialog that exposes itself through a static Instance between Awake
 * and OnDestroy. It holds a static interaction switch that PUBDialog reads on taps, and it can
 * re-evaluate all its dialogs or reset their completion state.
 */
using UnityEngine;

public class PUBDialogHandler : MonoBehaviour
{
    [SerializeField]
    private PUBDialog[] dialogs;

    private static PUBDialogHandler _instance = null;
    public static PUBDialogHandler Instance { get { return _instance; } }

    public  static bool ALLOW_INTERACTION = true;

    /// <summary>
    /// Twenty-four ids: eight characters, each with a caged, a home-wrecked and a home-built
    /// dialog.
    /// </summary>
    private readonly static string[] PUB_DIALOG_IDS =
    {
        "PUFFBEARD_CAGED_DIALOG",
        "LITTLE_RED_CAGED_DIALOG",
        "GOLDIE_CAGED_DIALOG",
        "SAMMY_CAGED_DIALOG",
        "SHURI_KEN_CAGED_DIALOG",
        "GEIKO_CAGED_DIALOG",
        "COWGIRL_CAGED_DIALOG",
        "INDIAN_CAGED_DIALOG",

        "PUFFBEARD_HOME_WRECKED_DIALOG",
        "LITTLE_RED_HOME_WRECKED_DIALOG",
        "GOLDIE_HOME_WRECKED_DIALOG",
        "SAMMY_HOME_WRECKED_DIALOG",
        "SHURI_KEN_HOME_WRECKED_DIALOG",
        "GEIKO_HOME_WRECKED_DIALOG",
        "COWGIRL_HOME_WRECKED_DIALOG",
        "INDIAN_HOME_WRECKED_DIALOG",

        "PUFFBEARD_HOME_BUILT_DIALOG",
        "LITTLE_RED_HOME_BUILT_DIALOG",
        "GOLDIE_HOME_BUILT_DIALOG",
        "SAMMY_HOME_BUILT_DIALOG",
        "SHURI_KEN_HOME_BUILT_DIALOG",
        "GEIKO_HOME_BUILT_DIALOG",
        "COWGIRL_HOME_BUILT_DIALOG",
        "INDIAN_HOME_BUILT_DIALOG"
    };

    /// <summary>
    /// Static, so it works without a handler in the scene. It clears each id through
    /// PlayerProfile.ResetTutorial, and PUBDialog auto-starts a freed-state dialog only while
    /// IsTutorialComplete is false for its id.
    /// </summary>
    public static void ResetAutoDialogs()
    {
        foreach (string pueId in PUB_DIALOG_IDS)
        {
            PlayerProfile.GetInstance().ResetTutorial(pueId);
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void UpdateActivatedDialogs()
    {
        // Call this after structure or level progress changes so each dialog re-runs its
        // visibility check. Every entry in dialogs must be assigned.
        for (int i = 0; i < dialogs.Length; ++i)
        {
            dialogs[i].UpdateActiveDialog();
        }
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
