/*
 * JSON-mapped settings for a tutorial drag hint between two named objects, with an offset on each
 * end, a repeat interval and a loop flag that defaults to true.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("DragAnimation")]
public class DragAnimation {
	public string from = string.Empty;
	public string to = string.Empty;

	public float repeatEveryNSecs;
	public bool loop = true;

	public TutorialVector fromOffset = new TutorialVector();
	public TutorialVector toOffset = new TutorialVector();
}
