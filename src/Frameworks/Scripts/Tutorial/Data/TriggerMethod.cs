/*
 * JSON-mapped method reference by game object, component and method name, handed to
 * TriggerMethodAction by map tutorials.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("TriggerMethod")]
public class TriggerMethod {
	public string GameObjectName = string.Empty;

	public string ComponentName = string.Empty;

	public string MethodName = string.Empty;
}
