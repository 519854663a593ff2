/*
 * JSON-mapped camera pan: a camera chosen by name, a target and a duration.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("PanCamera")]
public class PanCamera {
	public string cameraName = string.Empty;

	public string target = string.Empty;

	public float duration;
}
