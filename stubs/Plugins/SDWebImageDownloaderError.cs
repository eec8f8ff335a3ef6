// Replaces the SDWebImage plug-in's SDWebImageDownloaderError: why a picture could not be loaded.
public class SDWebImageDownloaderError
{
    public string description;

    public SDWebImageDownloaderError(string description)
    {
        this.description = description;
    }
}
