/*
 * JSON-mapped switches for map scrolling, marker taps and UI input during a map tutorial step, all
 * on by default.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialMapDisable")]
public class TutorialMapDisable {
	public bool enableMapScroll = true;

	public bool enableMarkerTap = true;

	public bool enableUIInteraction = true;
}
