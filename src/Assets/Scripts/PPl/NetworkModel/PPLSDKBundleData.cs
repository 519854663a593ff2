/*
 * Holds the core version in a public static string field that is not readonly.
 */
using UnityEngine;

public class PPLSDKBundleData 
{
	public static string CoreVersion = "1.03.00";
}
