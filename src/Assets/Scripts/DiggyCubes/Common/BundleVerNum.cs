/*
 * Exposes one hard-coded version string through a static getter.
 */
using UnityEngine;

public static class BundleVerNum
{
	private static string versionNum = "2.07.05";

	public static string GetVer()
	{
		return versionNum;
	}
}
