// Replaces the SDWebImage plug-in's SDWebImageManager: loads a picture from the disk cache or the network into a Texture2D.
using UnityEngine;
using UnityEngine.Networking;

public delegate void SDWebImageProgressBlock(long receivedSize, long expectedSize);

public delegate void SDWebImageCompletedBlock(SDWebImageDownloaderError error, Texture2D image);

public class SDWebImageManager
{
    // Downloads through UnityWebRequest; progress and completion are called on the main thread, a frame or more later.
    // MemoryCache is accepted but pictures are not kept in memory.
    public void LoadImageWithURL(string url, SDWebImageOptions options, SDWebImageProgressBlock progress, SDWebImageCompletedBlock completion)
    {
        SDImageCache cache = (options & SDWebImageOptions.DiskCache) != 0 ? Singleton<SDImageCache>.instance : null;
        byte[] cached = cache != null ? cache.Read(url) : null;
        if (cached != null)
        {
            Player.Post(() => Finish(url, cached, null, progress, completion));
            return;
        }
        UnityWebRequest www = UnityWebRequest.Get(url);
        www.SendWebRequest().completed += operation =>
        {
            if (www.error == null && cache != null)
            {
                cache.Write(url, www.downloadHandler.data);
            }
            Finish(url, www.downloadHandler.data, www.error, progress, completion);
        };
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
