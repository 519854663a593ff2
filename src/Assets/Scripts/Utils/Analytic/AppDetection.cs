using System;
using System.Collections.Generic;

/**
 * Tells whether another application is installed on the device. The installed applications are
 * the platform's: here the ids listed, separated by ';', in the UNITY_INSTALLED_APPS setting.
 */
public class AppDetection
{
    private static AppDetection instance;
    private readonly HashSet<string> installedApplications = new HashSet<string>();

    private AppDetection()
    {
        string installed = Environment.GetEnvironmentVariable("UNITY_INSTALLED_APPS") ?? string.Empty;
        foreach (string appId in installed.Split(';'))
        {
            if (appId.Trim().Length > 0)
            {
                installedApplications.Add(appId.Trim());
            }
        }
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
        return installedApplications.Contains(applicationId);
    }
}
