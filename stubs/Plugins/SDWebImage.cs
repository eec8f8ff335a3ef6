// Replaces the SDWebImage plug-in's SDWebImage component: setting imageURL loads the picture into the Image or RawImage beside it.
using UnityEngine;
using UnityEngine.UI;

public class SDWebImage : MonoBehaviour
{
    string _imageURL;

    public string imageURL
    {
        get
        {
            return _imageURL;
        }
        set
        {
            _imageURL = value;
            Singleton<SDWebImageManager>.instance.LoadImageWithURL(value, SDWebImageOptions.DiskCache, null, (error, texture) =>
            {
                // A later URL, or the object's end, makes this answer stale.
                if (this == null || _imageURL != value)
                {
                    return;
                }
                if (error != null)
                {
                    Debug.Log("SDWebImage: " + error.description);
                    return;
                }
                Image image = GetComponent<Image>();
                if (image != null)
                {
                    image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
                RawImage raw = GetComponent<RawImage>();
                if (raw != null)
                {
                    raw.texture = texture;
                }
            });
        }
    }
}
