/*
 * Runs the screen for a chapter gate: it shows how many map pieces ("passports") the player has
 * for the gate and offers a timed search, a request to friends, or an unlock for gold.
 * SelectedMapCube must be set before Show, because the gate id it stores is what every profile
 * lookup uses. Show reads the current search ("lotto") state through InitializeLotto. After the
 * SHOW sequence ends, Update polls lottoResult every frame until Close. When a search ends, the
 * result is applied, a found or not-found popup may appear, and the lotto is cleared so a new
 * search can start.
 */
using UnityEngine;
using System.Collections.Generic;
using DracoRelics;
using System;
using OBRAVO.Requests;

public class DCChapterGateScreen : DCTweenBundledDCUIComponent
{
	private MapCube selectedMapCube;

	private int gateIdSelected;

	[SerializeField]
	private List<GameObject> passportIconsOn;

	[SerializeField]
	private List<GameObject> passportIconsOff;

	[SerializeField]
	private GameObject viewForFull;

	[SerializeField]
	private GameObject viewForNotFull;


	[SerializeField]
	private GameObject mapPieceSearchTimerView;

	[SerializeField]
	private GameObject searchForMapPieceButtonView;

	[SerializeField]
	private GameObject requestMapPieceFromFriendsButton;

	[SerializeField]
	private UILabel searchTimerLabel;

	/// <summary>
	/// Turned on only when the SHOW sequence ends and off again in Close, so timer polling runs
	/// only while the screen is shown.
	/// </summary>
	private bool willUpdateTimer = false;

    private LottoResult lottoResult;

	public MapCube SelectedMapCube
	{
		get
		{
			return selectedMapCube;
		}
		set
		{
			selectedMapCube 	= value;
			// The gate id is taken from the cube's level number.
			gateIdSelected 		= selectedMapCube.LevelNumber;
			SetNumberOfPassports();
		}
	}

	/// <summary>
	/// The result is read before the early return, so lottoResult is set even for a gate that can
	/// already be passed, and later reads depend on that.
	/// </summary>
	private void InitializeLotto()
	{
        var userController = UserProgressHandler.GetInstance().Controller;
		lottoResult = userController.GetLottoResult();
        if (userController.CanPassGate(gateIdSelected))
        {
            return;
        }
        if (PPLSDK.IsLoggedIn && requestMapPieceFromFriendsButton)
        {
            requestMapPieceFromFriendsButton.SetActive(true);
        }
        else if (requestMapPieceFromFriendsButton)
        {
            requestMapPieceFromFriendsButton.SetActive(false);
        }

        if(lottoResult.Status == LottoResult.LottoStatus.NoLotto)
		{
			searchForMapPieceButtonView.SetActive(true);
			mapPieceSearchTimerView.SetActive(false);
			SetNumberOfPassports();
		}
        else if (lottoResult.Status == LottoResult.LottoStatus.Pending)
        {
            searchForMapPieceButtonView.SetActive(false);
            mapPieceSearchTimerView.SetActive(true);
        }
        else if (lottoResult.Status == LottoResult.LottoStatus.Finished)
        {
            // A finished search adds its piece here, before the counts are redrawn and the lotto
            // is cleared.
            if (lottoResult.Result)
            {
                PlayerProfile.GetInstance().AddOneBoughtMapPieceToGate(gateIdSelected);
            }
            searchForMapPieceButtonView.SetActive(true);
            mapPieceSearchTimerView.SetActive(false);
            SetNumberOfPassports();
            userController.ClearLotto();
        }
	}
	
	

	/// <summary>
	/// Icon i is lit when i+1 is not more than the count, so 2 pieces with 3 icons light the first
	/// two. The off list is indexed with the same i, so it needs at least as many entries as the on
	/// list.
	/// </summary>
	private void SetNumberOfPassports()
	{
		int numberOfMapPieces = PlayerProfile.GetInstance().GetNumberOfMapPiecesAcquiredForGate(gateIdSelected);
		for(int i=0; i<passportIconsOn.Count; i++)
		{
			if(i+1 <= numberOfMapPieces)
			{
				passportIconsOn[i].SetActive(true);
				passportIconsOff[i].SetActive(false);
			}
			else
			{
				passportIconsOn[i].SetActive(false);
				passportIconsOff[i].SetActive(true);
			}
		}

		if(PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(gateIdSelected))
		{
			viewForFull.SetActive(true);
			viewForNotFull.SetActive(false);
		}
		else
		{
			viewForFull.SetActive(false);
			viewForNotFull.SetActive(true);
		}
	}

	public void SearchForMapPiece()
	{
        // A search that is already pending is never restarted.
        if (lottoResult != null && lottoResult.Status == LottoResult.LottoStatus.Pending) { return; }

		Debug.Log("Search For Map Piece");
        RollLotto();
	}

    private void RollLotto()
    {
        var userController = UserProgressHandler.GetInstance().Controller;
        // Starts a search for this gate and switches the button area to the timer.
        lottoResult = userController.SetupLotto(new DCLottoGenerator(gateIdSelected));

        searchForMapPieceButtonView.SetActive(false);
        mapPieceSearchTimerView.SetActive(true);
    }

    public void AskFromFriends()
    {
        if (!PPLSDK.IsLoggedIn)
        {
            return;
        }
        PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.MapPiece, (success) =>
        {
            AskFromFriendCallBack(success);
        }, gateIdSelected);
    }

    void AskFromFriendCallBack(bool successful)
    {
        if (successful)
        {
            DCUIManager.Instance.Show("FriendMapPieceRequestSuccessfulPopUp");
        }
        else
        {
            DCUIManager.Instance.Show("FriendMapPieceRequestFailedPopUp");
        }
    }

    /// <summary>
    /// If the gate is now full, MapHUD is shown in place of the popup. Otherwise the popup appears
    /// only when MapHUD or this screen is on top, so other screens are not covered. After that the
    /// gate views and counts are refreshed and the lotto is cleared.
    /// </summary>
    void ShowMapPieceFoundNotification()
    {
        if (PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(gateIdSelected))
        {
            DCUIManager.Instance.Show("MapHUD");
        }
        else
        {
            var topMostUi = DCUIManager.Instance.GetTopMostUiName();
            if (topMostUi == "MapHUD" || topMostUi == "ChapterGateScreen")
            {
                DCUIManager.Instance.Show("MapPieceFound");
            }
        }
        AdventureMapController.GetInstance().UpdateAllChapterGateViews();
        searchForMapPieceButtonView.SetActive(true);
        mapPieceSearchTimerView.SetActive(false);
        SetNumberOfPassports();
        UserProgressHandler.GetInstance().Controller.ClearLotto();
    }

	public void UnlockUsingGold()
	{
		// The unlock costs a fixed 8 gold. The purchase is made with the profile's selected level,
		// while the pieces are added to gateIdSelected.
		if(PlayerProfile.GetInstance().GetGold() >= 8)
		{
			int levelSelected = PlayerProfile.GetInstance().SelectedLevel;
			DCPurchasingHelper.BuyChapterUnlocking( levelSelected, 8, (success) =>
			{
				if(success)
				{
					OnMapPurchaseComplete();
				}
				else
				{
					Debug.Log("Map Gold Purchase failed!");
				}
			});
		}
		else
		{
			var screen = DCUIManager.Instance.GetUIComponent("GetGold") as GetGold;
			// GetGold is told to come back to this screen, and ReturningUi is set before Hide, the
			// same order Close uses for MapHUD.
			screen.returningUi = "ChapterGateScreen";
			ReturningUi = "GetGold";
			Hide();
		}
	}

	private void OnMapPurchaseComplete()
	{
		// Buys only the missing pieces: 1 of 3 owned adds 2.
		for(int i = PlayerProfile.GetInstance().GetNumberOfMapPiecesAcquiredForGate(gateIdSelected); 
		    i<LevelDataManager.GetChapterData(gateIdSelected).NumberOfPassportRequired; i++)
		{
			PlayerProfile.GetInstance().AddOneBoughtMapPieceToGate(gateIdSelected);
		}
		ShowMapPieceFoundNotification();
		var mapHud = DCUIManager.Instance.GetUIComponent("MapHUD") as MapHud;
		if(mapHud != null)
		{
			mapHud.UpdateGoldCount();
		}
	}

	public void Close()
	{
		willUpdateTimer = false;
		ReturningUi = "MapHUD";
		this.Hide();
	}

	public override void Hide ()
	{
		base.Hide();
		AdventureMapController.GetInstance().RefreshMarkers();
	}

	public override void Show ()
	{
		InitializeLotto();
        base.Show();
		tweenBundle.GetSequence("SHOW").StopSequence();
		tweenBundle.GetSequence("SHOW").BeginSequence(() =>{
			willUpdateTimer = true;
			ShowMapSearchResultsUI();
		});
    }

    void Update()
    {
        if (willUpdateTimer)
        {
            UpdateSearchTimerText();
        }
    }

	private void UpdateSearchTimerText()
	{
		if(lottoResult == null) { return; }
		if(lottoResult.Status == LottoResult.LottoStatus.Pending)
		{
			// EndTime is measured against UTC. A span of 1 hour 5 minutes 9 seconds shows as
			// "1:05:09".
			var timeLeft = lottoResult.EndTime - DateTime.UtcNow;
			if(timeLeft.TotalSeconds > 0)
			{
				searchTimerLabel.text = timeLeft.Hours.ToString("0") +":"+ timeLeft.Minutes.ToString("00") +":"+ timeLeft.Seconds.ToString("00");
			}
			else
			{
                // Once the time is up, InitializeLotto reads the status again and applies a
                // finished result before the popups are chosen.
                InitializeLotto();
                ShowMapSearchResultsUI();
			}
		}
        else if (lottoResult.Status == LottoResult.LottoStatus.Finished)
        {
            InitializeLotto();
            ShowMapSearchResultsUI();
        }
	}

    private void ShowMapSearchResultsUI()
    {
        var userController = UserProgressHandler.GetInstance().Controller;
        // Popups appear only for a finished search on a gate that still cannot be passed. A failed
        // search shows "MapPieceNotFound", and only when MapHUD or this screen is on top.
        if (!userController.CanPassGate(gateIdSelected) && lottoResult.Status == LottoResult.LottoStatus.Finished)
        {
            if (lottoResult.Result)
            {
                ShowMapPieceFoundNotification();
            }
            else
            {
                var topMostUi = DCUIManager.Instance.GetTopMostUiName();
                if (topMostUi == "MapHUD" || topMostUi == "ChapterGateScreen")
                {
                    DCUIManager.Instance.Show("MapPieceNotFound");
                }
            }
        }
    }

    
}
