using System.Collections.Generic;
using UnityEngine;

public class UserProgressHandler : MonoBehaviour
{
    private static UserProgressHandler instance;

    public UserProgressController Controller;

    private AdventureData adventureData;
    private List<LevelData> levelDataList;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        PPLSDK.PlayerProgressStoreChangedEvent += playerProgressStoreChanged;
        playerProgressStoreChanged();
    }

    void OnDestroy()
    {
        PPLSDK.PlayerProgressStoreChangedEvent -= playerProgressStoreChanged;
    }

    public static UserProgressHandler GetInstance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject("UserProgressHandler");
            instance = obj.AddComponent<UserProgressHandler>();
        }

        return instance;
    }

    // The chapters and levels the progress runs through
    public void Initialize(AdventureData adventureData, List<LevelData> levelDataList)
    {
        this.adventureData = adventureData;
        this.levelDataList = levelDataList;
        if (Controller != null)
        {
            Controller.SetAdventureData(adventureData, levelDataList);
        }
    }

    // The player's progress comes from the PlayerProgressStore of the account now in use
    private void playerProgressStoreChanged()
    {
        if (PPLSDK.PlayerProgressStore == null)
        {
            return;
        }

        UserProgress userProgress = new UserProgress();
        userProgress.GenerateFromPlayerProgress(PPLSDK.PlayerProgressStore.GetPlayerProgress());
        if (Controller == null)
        {
            Controller = new UserProgressController();
            Controller.SetAdventureData(adventureData, levelDataList);
        }
        Controller.SetUserDataModel(userProgress);
    }
}
