using System;
using UnityEngine;

public class MapTutorial : MonoBehaviour
{
	[SerializeField]
	private GameObject[] triggerPointViews;

	private static MapTutorial instance;

	public static MapTutorial Instance
	{
		get { return instance; }
	}

	public bool IsInTutorial
	{
		get { return TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial && !PlayerProfile.GetInstance().IsMapTutorialComplete(); }
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void CommenceTutorial()
	{
		int progress = EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress;
		for (int i = 0; triggerPointViews != null && i < triggerPointViews.Length; i++)
		{
			triggerPointViews[i].SetActive(i == progress);
		}
	}

	public void ProgressTutorial()
	{
		EggHatchingScreenCommunicator communicator = EggHatchingScreenCommunicator.GetInstance();
		int progress = communicator.MapTriggerProgress;
		if (triggerPointViews != null && progress >= 0 && progress < triggerPointViews.Length)
		{
			triggerPointViews[progress].SetActive(false);
		}

		communicator.ProgressMapTutorial();
		if (communicator.MapTriggerProgress >= Enum.GetValues(typeof(TriggerPoints)).Length)
		{
			PlayerProfile.GetInstance().SetMapTutorialComplete(true);
		}
	}
}
