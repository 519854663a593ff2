using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

/// <summary>
/// Cheats window.
/// </summary>
public class CheatsWindow : uGUIScreen
{
    [SerializeField] private RectTransform uiRect;

    private uMapHUDView hud;
	
	bool showOnGui = false;
	
	public void OnHeartsAdd()
	{
		int heartsAvailable = PlayerProfile.GetInstance().GetHearts();
		
		if (!PlayerProfile.GetInstance().IsHeartsFull())
		{
			heartsAvailable++;
			PlayerProfile.GetInstance().DebugSetHearts(heartsAvailable);	
		}
		
		DCMapCanvas.GetInstance().StatusLayer.Initialize();
	}
	
	public void OnHeartsSubtract()
	{
		int heartsAvailable = PlayerProfile.GetInstance().GetHearts();
		
		if (heartsAvailable > 0)
		{
			heartsAvailable--;
			PlayerProfile.GetInstance().DebugSetHearts(heartsAvailable);
		}
		
		DCMapCanvas.GetInstance().StatusLayer.UpdateHearts();
	}
	
	public void OnGoldAdd()
	{
		int goldAmount = PlayerProfile.GetInstance().GetGold();
		PlayerProfile.GetInstance().DebugGiveGold(100);
		
		if(hud != null)
        {
            hud.UpdateGoldCount();
        }
	}
	
	public void OnGoldSubtract()
	{
		int goldAmount = PlayerProfile.GetInstance().GetGold();
		goldAmount = Mathf.Clamp(goldAmount - 100, 0, goldAmount);
		PlayerProfile.GetInstance().SpendGold(PlayerProfile.GetInstance().GetGold() - goldAmount);

		if (hud != null)
        {
            hud.UpdateGoldCount();
        }
	}

	public void OnLevelAdd()
	{
		int levelNo = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        
        if (levelNo == LevelDataManager.ComingSoonNodeId)
        {
            return;
        }

		UserProgressHandler.GetInstance().Controller.UnlockNextLevel(levelNo);
		
		AdventureMapController.GetInstance().RefreshMarkers();
	}
	
	public void OnLevelSubtract()
	{
		int levelNo = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		PlayerProfile.GetInstance().SetNodeUnlocked(levelNo, false);
		
		AdventureMapController.GetInstance().RefreshMarkers();
	}

	public void AddPearls()
	{
		PlayerProfile.GetInstance().Pearls += 100;
		UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
	}

	public void SubtractPearls()
	{
		PlayerProfile.GetInstance().Pearls -= 100;
	}

	public void OnResetTutorials()
	{
		OnResetLevelTutorials();
		OnResetMapTutorials();
		PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = 1;
	}
	
	public void OnResetLevelTutorials()
	{
		PlayerProfile.GetInstance().ResetLevelTutorials();
	}

	public void OnResetMapTutorials()
	{
		PlayerProfile.GetInstance().ResetMapTutorials();
		PlayerProfile.GetInstance().SetMysteryBoxRedeem("BOX_1", false);
		PlayerProfile.GetInstance().SetStructureBuildStatus("SHIPWRECK_AREA", false);

        int cost = DCStructureDataManager.GetInstance().GetStructureData("SHIPWRECK_AREA").pearlCost;
        if (PlayerProfile.GetInstance().Pearls < cost)
        {
            PlayerProfile.GetInstance().Pearls = cost;
        }
	}

	public override void EntranceAnimation()
    {
        isAnimating = true;

        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;

        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        hud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;

        TweenParms tp = new TweenParms();
        tp.Prop("offsetMax", Vector2.zero);
        tp.Prop("offsetMin", Vector2.zero);
        tp.Ease(EaseType.EaseOutBack);
        tp.OnComplete(OnShowCompleted);

        HOTween.To(uiRect, 0.5f, tp);
    }

    protected override void ExitAnimation()
    {
        isAnimating = true;

        TweenParms tp = new TweenParms();
        tp.Prop("offsetMax", hideOffsetMax);
        tp.Prop("offsetMin", hideOffsetMin);
        tp.Ease(EaseType.EaseOutBack);
        tp.OnComplete(OnHideCompleted);

        HOTween.To(uiRect, 0.5f, tp);
    }
	
	private void OnGUI()
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}
		
		GUILayout.Box("Device ID: " + UniqueIdentifiers.Inst.GetDeviceID());
	}

    public void ResetBoxData()
    {
        DCMysteryBoxDataManager.GetInstance().ResetMysteryBoxData();
    }

    public void ResetStructureData()
    {
        DCStructureDataManager.GetInstance().ResetStructureData();
    }
    public void CloseWindow()
    {
        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
    }

    public void ResetSlots()
    {
        PlayerProfile.GetInstance().GetPlayerSavedData().Data.extraPUBSlot = 0;
        PlayerProfile.GetInstance().Save();
    }

    public void ResetMana()
    {
        PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana = 4;
        PlayerProfile.GetInstance().Save();
    }

	public void ResetEverything()
	{
		PlayerProfile.GetInstance().SetLastUnlockedLevel(1);
        PlayerProfile.GetInstance().ResetPlayerSaveData();
        PlayerProfile.GetInstance().ResetAllTutorials();
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}
}
