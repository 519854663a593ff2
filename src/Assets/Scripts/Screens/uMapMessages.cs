/*
 * Loads the player's pending requests as a list of selectable messages and lets the player accept
 * the selected ones. Showing the screen fetches messages from the request center. The fetch
 * callback builds one grid item per request, then loads sender pictures one frame later. Accepting
 * splits the selected items into Send and Asked requests. It accepts the Send ones first, then the
 * Asked ones, each step starting only in the previous step's callback. It then clears the grid and
 * fetches again. Analytics events are sent on viewing and on accepting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uMapMessages : uGUIScreen
{
    [SerializeField]
    private Text messagesInfo;
    [SerializeField]
    private Toggle checkAllToggle;
    [SerializeField]
    private uGridGroupUtil messageGrid;

    private bool isInputEnabled;
    private bool checkAll;
    private bool hasInitialized;

    /// <summary>
    /// Links each message's data object to the grid item built for it. It is replaced on every
    /// load, so it only covers the items currently in the grid.
    /// </summary>
    private Dictionary<MessageItemData, MessageItemUI> messageItemDic;

    protected override void Awake()
    {
        base.Awake();
        // Caches this screen's RectTransform in the field inherited from uGUIScreen.
        rectTransform = GetComponent<RectTransform>();
    }

    public override void Show()
    {
        base.Show();

        // The grid is only filled inside the fetch callback that Initialize starts. Clearing here
        // removes items left over from an earlier visit.
        Initialize();
        ClearAllMessageItems();

        messagesInfo.text = string.Empty;
        isInputEnabled = false;

        // Records the Messages screen view together with the screen the player came from.
        AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.Messages, AnalyticsManager.GetInstance().GetAnalytics().lastScreenType);
        AnalyticsManager.GetInstance().GetAnalytics().ViewMessages();
    }

    public void CloseWindow()
    {
        // Closing the screen returns the player to the MapHUD screen.
        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
    }

    void OnDestroy()
    {
        messagesInfo = null;
    }

    /// <summary>
    /// Copies the check-all toggle's state to every grid item. It also records the state in
    /// checkAll, which only decides which analytics event OnAcceptMessages sends.
    /// </summary>
    public void OnCheckAllClicked()
    {
        bool isSelected = checkAllToggle.isOn;

        checkAll = isSelected;
        for(int i = 0; i < messageGrid.Count; i++)
        {
            GameObject obj = messageGrid.GetElementAt(i);
            MessageItemUI item = obj.GetComponent<MessageItemUI>();
            item.ToggleTheToggle(isSelected);
        }
    }

    /// <summary>
    /// Does nothing unless the player is logged in. Example: with 5 messages where 2 selected are
    /// Send and 1 selected is Asked, the total is 3, not 5, so AcceptMessage(false) is reported. If
    /// nothing selected is of either type, it returns before any request is made.
    /// </summary>
    public void OnAcceptMessages()
    {
        if(!PPLSDK.IsLoggedIn)
            return;

        // checkAll reflects the last click on the check-all toggle, not whether every item is
        // still selected.
        if (checkAll)
        {
            AnalyticsManager.GetInstance().GetAnalytics().AcceptMessageAll();
        }
        else
        {
            AnalyticsManager.GetInstance().GetAnalytics().AcceptMessageSome();
        }

        // The data is read back from the grid items because each item holds the live isSelected
        // state.
        List<MessageItemData> dataList = new List<MessageItemData>();
        for(int i = 0; i < messageGrid.Count; i++)
        {
            GameObject obj = messageGrid.GetElementAt(i);
            MessageItemUI item = obj.GetComponent<MessageItemUI>();
            dataList.Add(item.CachedItemData);
        }

        List<Request> askRequests = DetermineAskRequestsFromData(dataList);
        List<Request> sendRequests = DetermineSendRequestsFromData(dataList);

        if (askRequests.Count == 0 && sendRequests.Count == 0)
            return;

        int totalRequestFulfilled = askRequests.Count + sendRequests.Count;
        // This is true only when every listed message was both selected and of type Send or Asked.
        if(totalRequestFulfilled == dataList.Count)
        {
            AnalyticsManager.GetInstance().GetAnalytics().AcceptMessage(true);
        }
        else
        {
            AnalyticsManager.GetInstance().GetAnalytics().AcceptMessage(false);
        }

        // The chain runs the Asked step only after the Send callback fires. The display reloads
        // once at the end, whether or not either accept succeeded.
        ProcessSendRequests(sendRequests, () =>
        {
            ProcessAskRequests(askRequests, () =>
            {
                RefreshDisplay();
            });
        });
    }

    /// <summary>
    /// Without a login, it only sets the info text. With a login, it shows a loading text and
    /// blocks input until the callback arrives. Example: 3 requests give "You have 3 message(s)."
    /// and a MapHUD mail count of 3. Zero or null requests give the empty text and a count of 0.
    /// </summary>
    private void Initialize()
    {
        if (PPLSDK.IsLoggedIn)
        {
            messagesInfo.text = "Loading Messages...";
            isInputEnabled = false;

            PPLSDK.RequestCenter.GetMessage(delegate(List<Request> msgRequests)
            {
                isInputEnabled = true;

                if(msgRequests != null && msgRequests.Count > 0)
                {
                    // Unity runs a coroutine synchronously up to its first yield, so the grid
                    // items exist before the count text is set. The pictures follow a frame later.
                    StartCoroutine(InitRoutine(msgRequests));
                    messagesInfo.text = "You have " + msgRequests.Count + " message(s).";

                    UpdateMapHUDMessageCount(msgRequests.Count);
                    AnalyticsManager.GetInstance().GetAnalytics().ViewMessage();
                }
                else
                {
                    Debug.Log("No messages retrieved!");
                    messagesInfo.text = "You don't have any messages.";

                    UpdateMapHUDMessageCount(0);
                }

            });
        }
        else
        {
            messagesInfo.text = "You are not logged in.";
        }
    }

    /// <summary>
    /// Builds the items at once, waits one frame with yield return 0, then starts loading the
    /// pictures.
    /// </summary>
    private IEnumerator InitRoutine(List<Request> msgRequests)
    {
        InitializeMessageData(msgRequests);
        yield return 0;
        InitializeProfilePictures();
    }

    /// <summary>
    /// Each request becomes a new data object holding its id, the sender's name from the friend
    /// store and the request itself. A grid element is added for it, receives the data, and is
    /// recorded in messageItemDic.
    /// </summary>
    private void InitializeMessageData(List<Request> msgRequests)
    {
        messageItemDic = new Dictionary<MessageItemData, MessageItemUI>();

        foreach(Request req in msgRequests)
        {
            MessageItemData data = new MessageItemData();
            FriendData fData = PPLSDK.FriendStore.GetFriendDataBySocialId(req.fromSocialId);

            data.id = req.requestId;
            data.name = fData.Name;
            data.request = req;

            GameObject obj = messageGrid.AddElement();
            MessageItemUI item = obj.GetComponent<MessageItemUI>();
            item.SetData(data);

            messageItemDic.Add(data, item);
        }
    }

    /// <summary>
    /// For each item, it first tries a locally stored "&lt;socialId&gt;.jpg". If one is found, the
    /// texture is set and the item is told to redraw its picture. Otherwise a download is started
    /// with OnLoadPicComplete as its callback. Items with no data or no request are logged and
    /// skipped.
    /// </summary>
    private void InitializeProfilePictures()
    {
        for(int i = 0; i < messageGrid.Count; i++)
        {
            GameObject obj = messageGrid.GetElementAt(i);
            MessageItemUI item = obj.GetComponent<MessageItemUI>();
            MessageItemData data = item.CachedItemData;

            if(data != null && data.request != null)
            {
                string socialID = data.request.fromSocialId;
                Texture loadedTexture = UserProfilePicManager.LoadPicture(socialID + ".jpg");

                if (loadedTexture == null)
                    DCProfilePicManager.GetInstance().LoadProfilePicture(socialID, null, OnLoadPicComplete);
                else
                {
                    data.profilePic = loadedTexture;
                    if(messageItemDic.ContainsKey(data))
                        messageItemDic[data].UpdateProfilePic();
                }
            }
            else
            {
                Debug.LogWarning("The data or request for message " + gameObject.name + " at index " + i + " is missing.");
            }
        }
    }

    /// <summary>
    /// Stores the downloaded texture on the first grid item whose sender matches, then stops. Other
    /// messages from the same sender get nothing from this call.
    /// </summary>
    public void OnLoadPicComplete(string socialID, Texture tex)
    {
        for(int i = 0; i < messageGrid.Count; i++)
        {
            GameObject obj = messageGrid.GetElementAt(i);
            MessageItemUI item = obj.GetComponent<MessageItemUI>();

            MessageItemData data = item.CachedItemData;
            
            if(data.request.fromSocialId == socialID)
            {
                data.profilePic = tex;
                break;
            }
        }
    }

    /// <summary>
    /// The as-cast yields null when MapHUD is not loaded or is not a uMapHUDView, and then nothing
    /// is updated.
    /// </summary>
    private void UpdateMapHUDMessageCount(int totalMessages)
    {
        uMapHUDView hudView = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
        if (hudView)
            hudView.UpdateMailCount(totalMessages);
    }

	/// <summary>
	/// Empties the grid and fetches the messages from the server again, so accepted requests drop
	/// out of the list.
	/// </summary>
	private void RefreshDisplay()
    {
        Debug.Log("Refreshing display!");
        ClearAllMessageItems();
        Initialize();
    }

    private void ClearAllMessageItems()
    {
        messageGrid.Clear();
    }

    /// <summary>
    /// Turns the check-all toggle off at the first unselected item. It turns it on only when every
    /// item is selected, which includes an empty grid.
    /// </summary>
    public void UpdateCheckAllToggle()
    {
        for(int i = 0; i < messageGrid.Count; i++)
        {
            GameObject obj = messageGrid.GetElementAt(i);
            MessageItemUI item = obj.GetComponent<MessageItemUI>();

            if(item.CachedItemData.isSelected == false)
            {
                checkAllToggle.isOn = false;
                return;
            }
        }

        checkAllToggle.isOn = true;
    }

    /// <summary>
    /// Keeps only the selected requests of type Asked. Other action types are dropped here and in
    /// the Send filter below.
    /// </summary>
    private List<Request> DetermineAskRequestsFromData(List<MessageItemData> dataList)
    {
        List<Request> reqs = new List<Request>();

        foreach (MessageItemData data in dataList)
        {
            if (data.isSelected && data.request.actionType == Request.RequestActionType.Asked)
                reqs.Add(data.request);
        }

        return reqs;
    }

    /// <summary>
    /// Keeps only the selected requests of type Send.
    /// </summary>
    private List<Request> DetermineSendRequestsFromData(List<MessageItemData> dataList)
    {
        List<Request> reqs = new List<Request>();
        
        foreach (MessageItemData data in dataList)
        {
            if (data.isSelected && data.request.actionType == Request.RequestActionType.Send)
                reqs.Add(data.request);
        }

        return reqs;
    }

    /// <summary>
    /// An empty list calls the completion at once, so the chain in OnAcceptMessages still
    /// continues. Otherwise, the player's rewards are applied only on success, and the completion
    /// is called either way.
    /// </summary>
    private void ProcessSendRequests(List<Request> sendRequests, Action onProcessComplete)
    {
        if (sendRequests.Count == 0 || sendRequests == null)
        {
            if (onProcessComplete != null)
                onProcessComplete();

            return;
        }

        PPLSDK.RequestCenter.AcceptSendRequest(sendRequests, delegate(bool success)
        {
            if (success)
            {
                Debug.Log("Send Requests accepted.");
                ApplyAllSentRequestsToPlayerData(sendRequests);
            }
            else
            {
                Debug.Log("Send requests failed!");
            }

            if (onProcessComplete != null)
                onProcessComplete();
        });
    }

    private void ProcessAskRequests(List<Request> askRequests, Action onProcessComplete)
    {
        if(askRequests.Count == 0 || askRequests == null)
        {
            if (onProcessComplete != null)
                onProcessComplete();

            return;
        }

        // The success callback reads a copy taken before the call, so it sees the requests exactly
        // as they were passed in.
        List<Request> copyAskRequests = new List<Request>(askRequests);

        PPLSDK.RequestCenter.AcceptAskRequest(askRequests, delegate(bool success)
        {
            if(success)
            {
                Debug.Log("Ask Requests accepted.");
                TrackSentRequestItems(copyAskRequests);
            }
            else
            {
                Debug.Log("Ask requests failed!");
            }

            if (onProcessComplete != null)
                onProcessComplete();
        });
    }

    /// <summary>
    /// Each Heart request adds one heart. Each MapPiece request adds one bought map piece to the
    /// gate of its levelId, and other item types are ignored. Example: two hearts and one map piece
    /// call AddHeart(1) twice and add one gate piece. The gate views and the heart display are
    /// refreshed once at the end.
    /// </summary>
    private void ApplyAllSentRequestsToPlayerData(List<Request> sendRequests)
    {
        foreach(Request req in sendRequests)
        {
            if(req.itemType == Request.ItemType.Heart)
            {
                UserItemHandler.GetInstance().Controller.AddHeart(1);
            }
            else if(req.itemType == Request.ItemType.MapPiece)
            {
                PlayerProfile.GetInstance().AddOneBoughtMapPieceToGate(req.levelId);
            }
        }

        AdventureMapController.GetInstance().UpdateAllChapterGateViews();
        DCMapCanvas.GetInstance().StatusLayer.UpdateHearts();
    }

    /// <summary>
    /// Accepting an Asked request sends an item back. One viral event is logged per request: Heart
    /// as send heart, and any other type as send map piece. The heart share runs once if at least
    /// one heart was sent.
    /// </summary>
    private void TrackSentRequestItems(List<Request> askRequests)
    {
        bool sentHeart = false;
        bool sentMap = false;

        foreach(Request req in askRequests)
        {
            if(req.itemType == Request.ItemType.Heart)
            {
                AnalyticsManager.GetInstance().GetAnalytics().DCViralAction(DCAnalytics.DCViralActionType.Action_307_SendHeart);
                sentHeart = true;
            }
            else
            {
                AnalyticsManager.GetInstance().GetAnalytics().DCViralAction(DCAnalytics.DCViralActionType.Action_308_SendMapPiece);
                sentMap = true;
            }
        }

        if(sentHeart)
        {
            DCActivityFeedHelper.GetInstance().ShareHeart();
        }
    }

    //Used before for tracking daily mapRequests
    private void TrackMapRequestPerDay(Request req)
    { 
        // The key is built per sender and the value is today's date, so each sender keeps only the
        // latest date stored.
        string key = "SINGLEMAP_" + req.fromSocialId;
        string value = DateTime.Today.ToString();

        PersistentStorage.SetString(key, value);
    }
}
