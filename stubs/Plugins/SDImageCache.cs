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
        long size = 0;
        if (Directory.Exists(Folder))
        {
            foreach (string file in Directory.GetFiles(Folder))
            {
                size += new FileInfo(file).Length;
            }
        }
        return size;
    }

    public void ClearDiskCache()
    {
        if (Directory.Exists(Folder))
        {
            Directory.Delete(Folder, true);
        }
    }

    internal byte[] Read(string url)
    {
        string path = PathOf(url);
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    internal void Write(string url, byte[] data)
    {
        Directory.CreateDirectory(Folder);
        string temp = PathOf(url) + "." + Guid.NewGuid().ToString("N");
        File.WriteAllBytes(temp, data);
        File.Move(temp, PathOf(url), true);
    }

    static string PathOf(string url)
    {
        return Path.Combine(Folder, Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url))));
    }
}
