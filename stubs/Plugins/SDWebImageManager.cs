// Replaces the SDWebImage plug-in's SDWebImageManager: loads a picture from the disk cache or the network into a Texture2D.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public delegate void SDWebImageProgressBlock(long receivedSize, long expectedSize);

public delegate void SDWebImageCompletedBlock(SDWebImageDownloaderError error, Texture2D image);

public class SDWebImageManager
{
    static readonly HttpClient Http = new HttpClient();

    // Downloads on a worker thread; progress and completion are called on the main thread.
    // MemoryCache is accepted but pictures are not kept in memory.
    public void LoadImageWithURL(string url, SDWebImageOptions options, SDWebImageProgressBlock progress, SDWebImageCompletedBlock completion)
    {
        bool disk = (options & SDWebImageOptions.DiskCache) != 0;
        SDImageCache cache = Singleton<SDImageCache>.instance;
        Task.Run(async () =>
        {
            byte[] data = null;
            string error = null;
            try
            {
                data = disk ? cache.Read(url) : null;
                if (data == null)
                {
                    data = await Http.GetByteArrayAsync(url);
                    if (disk)
                    {
                        cache.Write(url, data);
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            Player.Post(() => Finish(url, data, error, progress, completion));
        });
    }

    static void Finish(string url, byte[] data, string error, SDWebImageProgressBlock progress, SDWebImageCompletedBlock completion)
    {
        Texture2D texture = null;
        if (error == null)
        {
            if (progress != null)
            {
                progress(data.Length, data.Length);
            }
            texture = new Texture2D(2, 2);
            if (!texture.LoadImage(data))
            {
                texture = null;
                error = "Image data of " + url + " could not be decoded";
            }
        }
        if (completion != null)
        {
            completion(error == null ? null : new SDWebImageDownloaderError(error), texture);
        }
    }
}
