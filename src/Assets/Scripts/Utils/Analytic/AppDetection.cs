using UnityEngine;

/**
 * Tells whether another application is installed on the device: the device's package manager has a launch
 * intent for it.
 */
public class AppDetection
{
    private static AppDetection instance;
    private readonly AndroidJavaObject packageManager;

    private AppDetection()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        packageManager = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getPackageManager");
    }

    public static AppDetection GetInstance()
    {
        if (instance == null)
        {
            instance = new AppDetection();
        }
        return instance;
    }

    public bool HasApplication(string applicationId)
    {
        return packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", applicationId) != null;
    }
}
