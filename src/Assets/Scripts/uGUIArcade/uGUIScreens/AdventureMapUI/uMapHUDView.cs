using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uMapHUDView : uGUIScreen
{
	[SerializeField]
	private GameObject mailCountBadge;
	[SerializeField]
	private Text mailCountText;
	[SerializeField]
	private Text chapterNameText;
	[SerializeField]
	private uMapNotifications notifications;

	public override void Show()
	{
		base.Show();

		UpdateGoldCount();
		UpdatePearls();
		if (PPLSDK.IsLoggedIn)
		{
			UpdateMailCount(-1);
		}
		else
		{
			UpdateMailCount(0);
		}
	}

	public void OnCubeClicked()
	{
		if (PlayerProfile.IsNodeAGate(PlayerProfile.GetInstance().SelectedLevel))
		{
			return;
		}

		screenToOpen = "MapLevelBriefingScreen";
		uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
	}

	public void OpenScreen(string screenName)
	{
		uGUIScreenManager.GetInstance().AnimationSafeShow(screenName);
	}

	public void UpdateGoldCount()
	{
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}

	public void UpdatePearls()
	{
		UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
	}

	public void UpdateMailCount(int mailCount)
	{
		if (mailCount < 0)
		{
			PPLSDK.RequestCenter.GetMessage(delegate(List<Request> msgRequests)
			{
				UpdateMailCount(msgRequests != null ? msgRequests.Count : 0);
			});
			return;
		}

		mailCountBadge.SetActive(mailCount > 0);
		mailCountText.text = mailCount.ToString();
	}

	public void ChapterChanged()
	{
		int chapterId = PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;
		chapterNameText.text = "Chapter " + chapterId;

		UpdateGoldCount();
		UpdatePearls();
		CheckForNotifications();
	}

	public void CheckForNotifications()
	{
		int lastLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		DCStructureData newStructure = null;

		DCStructureDataManager.GetInstance().ForEach((string structId, DCStructureData structData) =>
		{
			if (lastLevel == structData.unlockingLevel + 1 &&
				!PlayerProfile.GetInstance().IsStructureBuilt(structId) &&
				!PlayerProfile.GetInstance().HasStructureConstructionBegan(structId))
			{
				newStructure = structData;
				return true;
			}

			return false;
		});

		if (newStructure == null)
		{
			return;
		}

		string structureId = newStructure.structureId;
		notifications.Show(newStructure, showOrHideSpeed, delegate()
		{
			GoToStructure(structureId);
		});
	}

	private void GoToStructure(string structureId)
	{
		DCMapStructuresLister lister = FindObjectOfType<DCMapStructuresLister>();
		if (lister == null)
		{
			return;
		}

		for (int i = 0; i < lister.StructuresList.Count; i++)
		{
			DCStructure structure = lister.StructuresList[i];
			if (structure.StructureData.structureId == structureId)
			{
				MapCamera mapCamera = AdventureMapController.GetInstance().MapCameraProperty;
				Vector3 target = structure.transform.position;
				target.z = mapCamera.transform.position.z;
				mapCamera.transform.position = target;
				return;
			}
		}
	}
}
