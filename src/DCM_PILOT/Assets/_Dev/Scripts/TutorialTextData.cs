using System;

[Serializable]
public class TutorialTextData : BaseTransformData
{
	public string tutorialKey = string.Empty;
}
