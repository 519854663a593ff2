/*
 * Plays a cutscene prefab once before a loading screen, or goes straight to the loading screen.
 * ShowCutsceneScreen loads the prefab from Resources by id, wires its BCCutsceneEvent callbacks
 * and starts a timer that Update advances. The skip button appears only after the cutscene signals
 * that skipping is allowed. Skipping or finishing marks the cutscene complete in the player
 * profile, destroys the instance and shows the loading screen with the caller's callback, which is
 * held on the cutscene event between these calls.
 */
using UnityEngine;

public class BCTransitionHandler : MonoBehaviour
{
    [SerializeField]
    private DCLoadingScreen loadingScreen;
    [SerializeField]
    private GameObject skipCanvas;

    private GameObject currentCutscene;
    private BCCutsceneEvent cutsceneEvent;

    private string currentCutsceneId;
    private float timeElapsed;
    private bool didStart;

    private static BCTransitionHandler _instance = null;

    public static BCTransitionHandler Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // Each Awake overwrites the static field, so Instance returns the handler that woke most
        // recently.
        _instance = this;
    }

    public void ShowLoadingScreen(System.Action callback)
    {
        loadingScreen.gameObject.SetActive(true);
        loadingScreen.Show(callback);
        DCSoundManager.GetInstance().PlayAdventureMapBgm();
    }

    public void ShowCutsceneScreen(System.Action callback, string cutsceneId, bool showLoadingSceneOnComplete = true)
    {
        skipCanvas.gameObject.SetActive(false);
        loadingScreen.gameObject.SetActive(false);

        // A finished cutscene is not replayed, and the caller's callback goes straight to the
        // loading screen.
        if(PlayerProfile.GetInstance().IsCutsceneFinished(cutsceneId))
        {
            ShowLoadingScreen(callback);
        }
        else
        {
            GameObject cutsceneGameObject = Resources.Load("Prefabs/Cutscenes/" + cutsceneId) as GameObject;
            // Each failure path (no prefab, no Animator, no BCCutsceneEvent on the Animator's
            // object) falls back to the loading screen, so the callback still runs.
            if(cutsceneGameObject == null)
            {
                ShowLoadingScreen(callback);
                return;
            }
            currentCutscene = Instantiate(cutsceneGameObject) as GameObject;
            Animator anim = currentCutscene.GetComponentInChildren<Animator>();

            if(anim == null)
            {
                Destroy(currentCutscene);
                ShowLoadingScreen(callback);
                return;
            }

            cutsceneEvent = anim.gameObject.GetComponent<BCCutsceneEvent>();

            if(cutsceneEvent == null)
            {
                Debug.LogError("Cutscene events not set");
                Destroy(currentCutscene);
                ShowLoadingScreen(callback);
                return;
            }

            DCSoundManager.GetInstance().StopOceanCubesBGM();
            // The caller's callback is stored on the cutscene event, not in this class; skipping
            // and completion read it back from there.
            cutsceneEvent.onCutsceneInvokeCallback = callback;
            cutsceneEvent.onCanSkipCallback = EnableSkipButton;
            cutsceneEvent.onCompleteCallback = OnCutsceneComplete;

            currentCutsceneId = cutsceneId;
            timeElapsed = 0;
            didStart = true;
        }
    }

    void Update()
    {
        if(didStart)
        {
            timeElapsed += Time.deltaTime;
        }
    }

    private void EnableSkipButton()
    {
        skipCanvas.gameObject.SetActive(true);
    }

    public void OnSkipCallback()
    {
        didStart = false;
        PlayerProfile.GetInstance().CompleteCutscene(currentCutsceneId);
        // The elapsed time is reported in whole seconds, so 12.6 seconds is sent as 13.
        AnalyticsManager.GetInstance().GetAnalytics().DCNarrativeSkipEvent(currentCutsceneId, Mathf.RoundToInt(timeElapsed));
        currentCutsceneId = string.Empty;

        if(currentCutscene != null)
        {
            Destroy(currentCutscene);
            currentCutscene = null;
        }
        
        skipCanvas.gameObject.SetActive(false);
        ShowLoadingScreen(cutsceneEvent.onCutsceneInvokeCallback);
    }

    private void OnCutsceneComplete(string id)
    {
        ShowLoadingScreen(cutsceneEvent.onCutsceneInvokeCallback);
        skipCanvas.gameObject.SetActive(false);
        PlayerProfile.GetInstance().CompleteCutscene(id);

        if(currentCutscene != null)
        {
            Destroy(currentCutscene);
            currentCutscene = null;
        }

        cutsceneEvent = null;
        currentCutsceneId = string.Empty;
    }

    public void HideActiveScreen()
    {
        loadingScreen.Hide();
    }
}
