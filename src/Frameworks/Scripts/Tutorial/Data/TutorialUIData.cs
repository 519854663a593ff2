/*
 * JSON-mapped UI element to highlight, looked up by uiName. It carries a transform, a mask name
 * and a camera to center on, NONE by default.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialUIData")]
public class TutorialUIData {
	public string		uiName		= string.Empty;

	public TutorialVector position;

	public TutorialVector scale;

	public TutorialVector rotation;

	public string		mask		= string.Empty;

	public MapCameraType centerToCamera = MapCameraType.NONE;

	/// <summary>
	/// Each instance gets its own three vectors, with scale set to 1 on all axes.
	/// </summary>
	public TutorialUIData() {
		position	= new TutorialVector();
		rotation	= new TutorialVector();
		scale		= new TutorialVector();
		scale.x		= scale.y = scale.z = 1.0f;
	}
}
