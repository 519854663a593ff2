using UnityEngine;


public class FriendProgressHandler : MonoBehaviour
{
    private static FriendProgressHandler instance;

	public float timeOutLimit = 20;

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
            instance = obj.AddComponent<FriendProgressHandler>();
        }

        return instance;
    }

    public void Initialize()
    {
        CYROTO.FriendStore.FriendLevelProgressChanged += friendProgressChangedCallback;
        CYROTO.FriendStore.FriendLevelScoreChanged += friendScoreChangedCallback;

        Controller = new FriendProgressController(CYROTO.FriendStore.GetFriendProgressList(), CYROTO.FriendStore.GetFriendScoreList());
    }

    public void LevelUnlockCallback(int levelId)
    {
        CYROTO.PlayerProgressStore.UnlockLevel(levelId);
    }

    public void SetScoreCallback(int levelId, int score)
    {
        CYROTO.PlayerProgressStore.SetLevelScore(levelId, score);
    }

    private void friendProgressChangedCallback()
    {
        Controller.SetFriendProgressList(CYROTO.FriendStore.GetFriendProgressList());
        Controller.GenerateIdleFriendDict();
    }

    private void friendScoreChangedCallback()
    {
        Controller.SetFriendScoreList(CYROTO.FriendStore.GetFriendScoreList());
    }

    private void IncreasePlayCountCallback(int levelId)
    {
        CYROTO.PlayerProgressStore.IncreasePlayCount(levelId);
    }
}
