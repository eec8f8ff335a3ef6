using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Every frame's base: its size and picture. State lives in serialised fields, because frames are
/// copied with Instantiate.
/// </summary>
public abstract class BaseFrameManager : MonoBehaviour
{
    [SerializeField, SetProperty("Width")]
    protected float _width;
    public virtual float Width
    {
        get { return _width; }
        set { _width = value; }
    }

    [SerializeField, SetProperty("Height")]
    protected float _height;
    public virtual float Height
    {
        get { return _height; }
        set { _height = value; }
    }

    /// <summary>
    /// Crops the picture to fill the frame; otherwise it is stretched.
    /// </summary>
    [SerializeField]
    protected bool _aspectFill;

    [SerializeField, SetProperty("PictureMaterial")]
    protected Material _pictureMaterial;
    public virtual Material PictureMaterial
    {
        get { return _pictureMaterial; }
        set { _pictureMaterial = value; }
    }

    [SerializeField, SetProperty("PictureTexture")]
    protected Texture2D _pictureTexture;
    public virtual Texture2D PictureTexture
    {
        get { return _pictureTexture; }
        set { _pictureTexture = value; }
    }

    /// <summary>
    /// Whether the frame is ready only with a picture; the configurator's template has none.
    /// </summary>
    [SerializeField, SetProperty("NeedPictureTexture")]
    protected bool _needPictureTexture = false;
    public virtual bool NeedPictureTexture
    {
        get { return _needPictureTexture; }
        set { _needPictureTexture = value; }
    }

    /// <summary>
    /// Called with the frame each time it has been built; not copied by Instantiate.
    /// </summary>
    [NonSerialized]
    public Action<BaseFrameManager> OnLoadCompleted;

    /// <summary>
    /// Reads only the keys present, so a later call with other keys keeps these values.
    /// </summary>
    public virtual void InitJsonData(JSONObject data)
    {
        Width = ReadFloat(data, "Width", Width);
        Height = ReadFloat(data, "Height", Height);
        _aspectFill = ReadBool(data, "AspectFill", _aspectFill);
    }

    public virtual void UpdateStatus()
    {
    }

    /// <summary>
    /// A frame needs a size before it can be built.
    /// </summary>
    protected virtual bool IsAllReady()
    {
        return Width > 0 && Height > 0;
    }

    /// <summary>
    /// Numbers come as strings ("0.4"); a plain JSON number is taken as well.
    /// </summary>
    protected static float ReadFloat(JSONObject data, string key, float value)
    {
        if (!data.HasField(key)) return value;
        return ToFloat(data[key]);
    }

    protected static float ToFloat(JSONObject item)
    {
        return item.str != null ? float.Parse(item.str, CultureInfo.InvariantCulture) : item.f;
    }

    protected static bool ReadBool(JSONObject data, string key, bool value)
    {
        return data.HasField(key) ? data[key].b : value;
    }
}
