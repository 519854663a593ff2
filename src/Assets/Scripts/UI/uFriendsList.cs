using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uFriendsList : MonoBehaviour
{
	[SerializeField]
	private uGridGroupUtil friendsGrid;

	public void LoadUserFriends(int levelId)
	{
		friendsGrid.Clear();

		FriendScoreList scoreList = PPLSDK.FriendStore.GetFriendScoreList();
		FriendScoreLevel levelScores = null;
		for (int i = 0; i < scoreList.Count; i++)
		{
			if (scoreList[i].LevelId == levelId)
			{
				levelScores = scoreList[i];
				break;
			}
		}

		if (levelScores == null)
		{
			return;
		}

		List<int> order = new List<int>();
		for (int i = 0; i < levelScores.FriendSocialIds.Length; i++)
		{
			order.Add(i);
		}
		order.Sort((a, b) => levelScores.Scores[b].CompareTo(levelScores.Scores[a]));

		for (int i = 0; i < order.Count; i++)
		{
			string socialId = levelScores.FriendSocialIds[order[i]];
			FriendData friendData = PPLSDK.FriendStore.GetFriendDataBySocialId(socialId);

			GameObject entry = friendsGrid.AddElement();
			entry.transform.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
			entry.transform.Find("Name").GetComponent<Text>().text = friendData != null ? friendData.Name : string.Empty;
			entry.transform.Find("Score").GetComponent<Text>().text = levelScores.Scores[order[i]].ToString();
			DCProfilePicManager.GetInstance().LoadProfilePicture(socialId, entry.transform.Find("Picture").GetComponent<RawImage>());
		}
	}
}
