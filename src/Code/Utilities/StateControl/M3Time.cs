using UnityEngine;

public static class M3Time
{
	public static float deltaTime { get { return Time.deltaTime; } }
}
