using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// keeps the profile pictures loaded from the social network on the device, refreshed after a few days
/// </summary>
public static class UserProfilePicManager
{
    private const string FolderName = "ProfilePictures";
    private const double DaysBeforeUpdate = 3d;

    public static Texture LoadPicture(string fileName)
    {
        string path = getPath(fileName);
        if (!File.Exists(path))
        {
            return null;
        }

        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(path)))
        {
            return null;
        }
        texture.name = Path.GetFileNameWithoutExtension(fileName);
        return texture;
    }

    public static bool IsFBImageNeededUpdate(string fileName)
    {
        string path = getPath(fileName);
        return !File.Exists(path) || (DateTime.UtcNow - File.GetLastWriteTimeUtc(path)).TotalDays >= DaysBeforeUpdate;
    }

    public static IEnumerator SavePicture(string fileName, Texture picture)
    {
        byte[] bytes = encode(picture);
        yield return null;
        if (bytes != null)
        {
            write(fileName, bytes);
        }
    }

    public static IEnumerator SavePictureAsync(string fileName, Texture picture)
    {
        byte[] bytes = encode(picture);
        if (bytes == null)
        {
            yield break;
        }

        Task saving = Task.Run(() => write(fileName, bytes));
        while (!saving.IsCompleted)
        {
            yield return null;
        }
    }

    private static byte[] encode(Texture picture)
    {
        Texture2D texture = picture as Texture2D;
        return texture == null ? null : texture.EncodeToJPG();
    }

    private static void write(string fileName, byte[] bytes)
    {
        string path = getPath(fileName);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }

    private static string getPath(string fileName)
    {
        return Path.Combine(Path.Combine(Application.persistentDataPath, FolderName), fileName);
    }
}
