// Replaces the SDWebImage plug-in's SDImageCache: downloaded pictures kept on disk, one file per URL hash.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SDImageCache
{
    static string Folder
    {
        get { return Path.Combine(Player.DataPath, "SDImageCache"); }
    }

    public long DiskCacheSize()
    {
        return new Cache(Folder).spaceOccupied;
    }

    public void ClearDiskCache()
    {
        new Cache(Folder).ClearCache();
    }

    internal byte[] Read(string url)
    {
        string path = PathOf(url);
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    internal void Write(string url, byte[] data)
    {
        Directory.CreateDirectory(Folder);
        File.WriteAllBytes(PathOf(url), data);
    }

    static string PathOf(string url)
    {
        return Path.Combine(Folder, Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url))));
    }
}
