/*
 * Reads a Facebook canvas assembly from a fixed path under the project's Assets folder, loads and
 * verifies it with Security.LoadAndVerifyAssembly, and passes the caller an IFacebook component of
 * the requested type. HookLocalDLL is an IEnumerator, so it does its work only when run as a
 * coroutine. Each failure logs an error and ends the coroutine without calling the callback.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using Facebook;
using UnityEngine;

/// <summary>
/// Bypass ArgumentException check when load offline FB Dll
/// </summary>
public class OfflineFacebookDLLHook
{
	private static string facebookNamespace = "Facebook.";
	private static string fileLocation = "Assets/M3Platform/Scripts/PPLSDK/Hacks/OfflineFacebook/CanvasFacebook.bin";
	private static string dllHashKey = "YOUR_DLL_AUTHORIZATION_KEY";

	public static IEnumerator HookLocalDLL(string className, FB.RemoteFacebookLoader.LoadedDllCallback callback)
	{
		BinaryReader binReader = new BinaryReader(File.Open(fileLocation, FileMode.Open));
		byte[] binArray = binReader.ReadBytes((int)binReader.BaseStream.Length);
		binReader.Close();

		yield return null;

		Assembly assembly = Security.LoadAndVerifyAssembly(binArray, dllHashKey);

		if (assembly == null)
		{
			Debug.LogError("Cannot Load Offline Assembly file.");
			yield break;
		}
		
		// className is prefixed with the Facebook namespace, so a value such as "CanvasFacebook"
		// looks up "Facebook.CanvasFacebook" in the loaded assembly.
		Type facebookClass = assembly.GetType(facebookNamespace + className);

		if (facebookClass == null)
		{
			Debug.LogError(className + " assembly not found.");
			yield break;
		}
		
		Debug.Log(facebookClass.ToString());
		// The type is known only at run time, so the generic GetComponent is found by reflection
		// and closed over it, and IfNotExist.AddNew is passed as its argument.
		IFacebook fb = typeof(FBComponentFactory).GetMethod("GetComponent").MakeGenericMethod(facebookClass).Invoke(null, new object[]{ IfNotExist.AddNew }) as IFacebook;

        if (fb == null)
        {
           FbDebug.Error(className + " couldn't be created.");
           yield break;
        }
		
		callback(fb);
	}
}
