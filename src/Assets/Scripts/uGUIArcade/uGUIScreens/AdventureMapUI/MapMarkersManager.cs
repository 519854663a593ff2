using System.Collections.Generic;
using UnityEngine;

public class MapMarkersManager : MonoBehaviour
{
	private List<MapCube> cubeMarkers = new List<MapCube>();

	public void InitializeCubeMarkers(int chapterId)
	{
		cubeMarkers.Clear();

		ChapterData chapter = null;
		AdventureData adventureData = AdventureMapLoader.GetInstance().AdventureDataProperty;
		for (int i = 0; i < adventureData.Count; i++)
		{
			if (adventureData[i].ChapterId == chapterId)
			{
				chapter = adventureData[i];
				break;
			}
		}

		MapCube[] markers = GetComponentsInChildren<MapCube>(true);
		for (int i = 0; i < markers.Length; i++)
		{
			int level = markers[i].LevelNumber;
			if (chapter == null || (level >= chapter.FirstLevelId && level <= chapter.LastLevelId) || level == chapter.GateId)
			{
				cubeMarkers.Add(markers[i]);
			}
		}

		ShowCubesFromPlayerProgress();

		if (PPLSDK.IsLoggedIn)
		{
			ShowFriendsProgress();
		}
	}

	public MapCube GetCubeMarkerAtLevel(int level)
	{
		for (int i = 0; i < cubeMarkers.Count; i++)
		{
			if (cubeMarkers[i].LevelNumber == level)
			{
				return cubeMarkers[i];
			}
		}

		return null;
	}

	public MapCube GetCubeMarkerClosestToLevel(int level)
	{
		MapCube closest = null;
		int closestDistance = int.MaxValue;
		for (int i = 0; i < cubeMarkers.Count; i++)
		{
			int distance = Mathf.Abs(cubeMarkers[i].LevelNumber - level);
			if (distance < closestDistance)
			{
				closest = cubeMarkers[i];
				closestDistance = distance;
			}
		}

		return closest;
	}

	public void ShowCubesFromPlayerProgress()
	{
		for (int i = 0; i < cubeMarkers.Count; i++)
		{
			cubeMarkers[i].UpdateView();
		}
	}

	public void ShowFriendsProgress()
	{
		for (int i = 0; i < cubeMarkers.Count; i++)
		{
			cubeMarkers[i].ShowFriend(null);
		}

		if (!PPLSDK.IsLoggedIn)
		{
			return;
		}

		FriendProgressList progressList = PPLSDK.FriendStore.GetFriendProgressList();
		for (int i = 0; i < progressList.Count; i++)
		{
			FriendProgress progress = progressList[i];
			MapCube marker = GetCubeMarkerAtLevel(progress.LevelId);
			if (marker != null && progress.FriendSocialIds.Length > 0)
			{
				marker.ShowFriend(progress.FriendSocialIds[0]);
			}
		}
	}

	public void UpdateAllGateViews()
	{
		for (int i = 0; i < cubeMarkers.Count; i++)
		{
			if (cubeMarkers[i].IsGate)
			{
				cubeMarkers[i].UpdateGateView();
			}
		}
	}
}
