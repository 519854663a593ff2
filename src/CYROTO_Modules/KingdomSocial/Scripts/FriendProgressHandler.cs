/*
 * A Unity component that links the SDK friend store to a FriendProgressController and passes the
 * player's level unlocks and scores on to the SDK progress store. GetInstance creates a host
 * GameObject on first use. Awake records the instance and keeps it across scene loads. Initialize
 * must run before Controller is read. It subscribes to the store's change events and then builds
 * the controller. A progress change refreshes both the progress list and the idle-friend list,
 * while a score change only swaps the score list.
 */
using UnityEngine;


public class FriendProgressHandler : MonoBehaviour
{
    private static FriendProgressHandler instance;

	public float timeOutLimit = 20;

    /// <summary>
    /// Stays null until Initialize runs.
    /// </summary>
    public FriendProgressController Controller;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static FriendProgressHandler GetInstance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject("FriendProgressHandler");
            // AddComponent runs Awake on the new component, which also assigns instance and marks
            // the object as kept across loads.
            instance = obj.AddComponent<FriendProgressHandler>();
        }

        return instance;
    }

    public void Initialize()
    {
        // Each event handler dereferences Controller, so the events are only served correctly once
        // the constructor call below has completed.
        PPLSDK.FriendStore.FriendLevelProgressChanged += friendProgressChangedCallback;
        PPLSDK.FriendStore.FriendLevelScoreChanged += friendScoreChangedCallback;

        Controller = new FriendProgressController(PPLSDK.FriendStore.GetFriendProgressList(), PPLSDK.FriendStore.GetFriendScoreList());
    }

    public void LevelUnlockCallback(int levelId)
    {
        PPLSDK.PlayerProgressStore.UnlockLevel(levelId);
    }

    public void SetScoreCallback(int levelId, int score)
    {
        PPLSDK.PlayerProgressStore.SetLevelScore(levelId, score);
    }

    private void friendProgressChangedCallback()
    {
        // The list is set before regeneration because GenerateIdleFriendDict reads the stored
        // list.
        Controller.SetFriendProgressList(PPLSDK.FriendStore.GetFriendProgressList());
        Controller.GenerateIdleFriendDict();
    }

    private void friendScoreChangedCallback()
    {
        Controller.SetFriendScoreList(PPLSDK.FriendStore.GetFriendScoreList());
    }

    private void IncreasePlayCountCallback(int levelId)
    {
        PPLSDK.PlayerProgressStore.IncreasePlayCount(levelId);
    }
}
