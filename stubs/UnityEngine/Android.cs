// Stand-in for the Unity engine's AndroidJavaClass and AndroidJavaObject: no Java runtime; the activity's package manager has a launch intent only for the applications installed on the device, the ids that the UNITY_INSTALLED_APPS setting lists apart by ';' (read on each use).
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
			throw new NotSupportedException(className + "." + fieldName);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (className == "android.app.Activity" && methodName == "getPackageManager") return (ReturnType)(object)new AndroidJavaObject("android.content.pm.PackageManager");
			if (className == "android.content.pm.PackageManager" && methodName == "getLaunchIntentForPackage")
			{
				string[] installed = (Environment.GetEnvironmentVariable("UNITY_INSTALLED_APPS") ?? "").Split(';').Select(id => id.Trim()).ToArray();
				return (ReturnType)(object)(installed.Contains((string)args[0]) ? new AndroidJavaObject("android.content.Intent") : null);
			}
			throw new NotSupportedException(className + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
