/*
 * JSON-mapped ordered list of steps, which the flows run by index from 0 upward.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialEvents")]
public class TutorialEvents {
	public TutorialAction[] actions;
}
