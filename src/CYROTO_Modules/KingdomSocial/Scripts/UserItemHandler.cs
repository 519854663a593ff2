using UnityEngine;

public class UserItemHandler : MonoBehaviour
{
    private const float UpdateInterval = 1f;

    private static UserItemHandler instance;

    public UserItemController Controller;

    private float timeToUpdate;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        PPLSDK.PlayerProgressStoreChangedEvent += accountChanged;
        accountChanged();
    }

    void OnDestroy()
    {
        PPLSDK.PlayerProgressStoreChangedEvent -= accountChanged;
    }

    void Update()
    {
        timeToUpdate -= Time.deltaTime;
        if (timeToUpdate <= 0f && Controller != null)
        {
            timeToUpdate = UpdateInterval;
            Controller.UpdateHeart();
        }
    }

    public static UserItemHandler GetInstance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject("UserItemHandler");
            instance = obj.AddComponent<UserItemHandler>();
        }

        return instance;
    }

    // The hearts of the account now in use, with those that came back since they were last counted
    public void Initialize()
    {
        accountChanged();
    }

    // Hearts are kept with the account now in use
    private void accountChanged()
    {
        if (PPLSDK.PlayerProgressStore == null)
        {
            return;
        }

        Controller = new UserItemController(PPLSDK.PlayerProgressStore.GetLocalStorage());
    }
}
