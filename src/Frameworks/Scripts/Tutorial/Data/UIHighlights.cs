/*
 * JSON-mapped list of UI highlights. IsUIHighlighted scans it for an exact, case-sensitive uiName
 * match and returns false when none matches.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("UIHighlights")]
public class UIHighlights {
	public TutorialUIData[] highlights;

	public bool IsUIHighlighted(string uiName) {
		foreach(TutorialUIData data in highlights) {
			if(data.uiName == uiName) {
				return true;
			}
		}

		return false;
	}
}
