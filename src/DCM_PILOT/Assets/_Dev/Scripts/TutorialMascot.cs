using System;

[Serializable]
public class TutorialMascot : BaseTransformData
{
	public bool enabled = true;
	public bool hideAfterTrigger = true;
}
