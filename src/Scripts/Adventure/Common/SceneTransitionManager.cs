using UnityEngine;

public static class SceneTransitionManager
{
	private const string CUTSCENE_PREFIX = "CutsceneChapter";

	public static void ChangeScene(string sceneName, bool playCutscene = false)
	{
		System.Action loadScene = delegate()
		{
			Application.LoadLevel(sceneName);
		};

		if (BCTransitionHandler.Instance == null)
		{
			loadScene();
			return;
		}

		if (playCutscene)
		{
			BCTransitionHandler.Instance.ShowCutsceneScreen(loadScene, CUTSCENE_PREFIX + PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs);
		}
		else
		{
			BCTransitionHandler.Instance.ShowLoadingScreen(loadScene);
		}
	}
}
