/*
 * JSON-mapped root of a map tutorial: its action list, a type string, the id stored on completion,
 * and a map target.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("MapTutorialData")]
public class MapTutorialData {
	public TutorialEvents events;

	public string tutorialType = string.Empty;
	public string id = string.Empty;
	public string map_target = string.Empty;
}
