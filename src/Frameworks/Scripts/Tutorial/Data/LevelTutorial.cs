/*
 * JSON-mapped root of a level tutorial: its action list, a type string, the target used to build
 * its id, text fields, and a flag LevelTutorialFlow exposes as ImmediatelyShowUI.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("LevelTutorial")]
public class LevelTutorial {
	public TutorialEvents events;

	public string tutorialType = string.Empty;
	public string target = string.Empty;
	public string title = string.Empty;
	public string description = string.Empty;

	public bool immediatelyShowUI;
}
