// Replaces the NativeGallery plug-in: saves pictures into Gallery/<album>/ in the data folder and hands back the picture the user picks.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1 }

    public delegate void MediaSaveCallback(string error);
    public delegate void MediaPickCallback(string path);

    // Stand-in only: the file the next pick returns (null: the user picks nothing).
    public static string NextPick;

    public static Permission SaveImageToGallery(Texture2D image, string album, string filenameFormatted, MediaSaveCallback callback)
    {
        if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
        {
            return Permission.Denied;
        }
        string error = null;
        try
        {
            string folder = Path.Combine(Player.DataPath, "Gallery", album);
            Directory.CreateDirectory(folder);
            string path;
            int n = 1;
            // The number in the name goes up until the name is free (a name without {0} is overwritten).
            while (File.Exists(path = Path.Combine(folder, string.Format(filenameFormatted, n))) && filenameFormatted.Contains("{0}"))
            {
                n++;
            }
            File.WriteAllBytes(path, image.EncodeToJPG());
            Debug.Log("NativeGallery: saved " + path);
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        if (callback != null)
        {
            callback(error);
        }
        return Permission.Granted;
    }

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*")
    {
        if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission("android.permission.READ_EXTERNAL_STORAGE"))
        {
            return Permission.Denied;
        }
        string path = NextPick;
        NextPick = null;
        if (callback != null)
        {
            callback(path);
        }
        return Permission.Granted;
    }

    public static bool IsMediaPickerBusy()
    {
        return false;
    }
}
