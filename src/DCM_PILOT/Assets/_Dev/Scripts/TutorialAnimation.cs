using System;

[Serializable]
public class TutorialAnimation : BaseTransformData
{
	public string animationType = string.Empty;
	public bool playAnimation;
	public string playClip = string.Empty;
	public bool isClip;
	public string hideTilLoop = string.Empty;
	public bool hasCompletedClip;
}
