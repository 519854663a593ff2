/*
 * JSON-mapped tap-button step. It names a camera and a button target, carries offset and
 * orientation vectors, and gives a component name and a method name as strings.
 */
using System;
using JsonFx.Json;
using UnityEngine;

[Serializable]
[JsonName("TapButtonData")]
public class TapButtonData {

	public string		cameraName = string.Empty;
	public string		buttonTarget = string.Empty;

	public TutorialVector offset = new TutorialVector();
	public TutorialVector orientation = new TutorialVector();

	public string		componentName = string.Empty;
	public string		methodName = string.Empty;
}
