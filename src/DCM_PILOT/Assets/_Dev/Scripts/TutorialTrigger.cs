using System;

[Serializable]
public class TutorialTrigger
{
	public DiggyCubesFlow.GameState enterOnState = DiggyCubesFlow.GameState.Count;
	public TRIGGER_EXIT_TYPE exitBy = TRIGGER_EXIT_TYPE.TAP;

	public MaskPosition[] maskPositions;
	public TutorialAnimation[] animations;
	public TutorialMascot mascot;
	public TutorialTextData tutorialText;
}
