using System;

[Serializable]
public class TutorialData
{
	public TutorialTrigger[] triggers;

	public void Dispose()
	{
		triggers = null;
	}
}
