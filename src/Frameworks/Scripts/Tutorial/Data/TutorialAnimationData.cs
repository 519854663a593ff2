/*
 * JSON-mapped animation for a tutorial step: animation and clip names, a UI target and camera, and
 * a transform whose scale defaults to 1 on each axis.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialAnimationData")]
public class TutorialAnimationData {
	public string animationName = string.Empty;

	public string clipName = string.Empty;

	public string uiTarget = string.Empty;

	public string uiCamera = string.Empty;

	public TutorialVector position = new TutorialVector();

	public TutorialVector scale = new TutorialVector(1.0f, 1.0f, 1.0f);

	public TutorialVector rotation = new TutorialVector();
}
