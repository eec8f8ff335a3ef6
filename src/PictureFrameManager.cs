/*
 * This class adds the picture layer to frame management. It reads the picture material's bundle
 * name, asset name and version from JSON, loads the material through the Helper singleton, and
 * copies it and refreshes the view when it arrives. UpdateStatus puts a fresh copy of the material
 * on the "Picture" child, tiles its bump map for "-S" materials, and crops the texture when
 * aspect-fill is on. IsAllReady adds the material and, when needed, the texture to the base
 * readiness check.
 */
using System;
using UnityEngine;
public abstract class PictureFrameManager : BaseFrameManager
{
    public override void InitJsonData(JSONObject data)
    {
        base.InitJsonData(data);
        // Loading starts only when all three fields exist. uint.Parse throws if the version text
        // is not an unsigned number.
        if (data.HasFields(new string[] { "PictureMaterialBundleName", "PictureMaterialName", "PictureMaterialVersion" }))
        {
            MonoSingletion<Helper>.Instance.LoadAssetBundle<Material>(data["PictureMaterialBundleName"].str, data["PictureMaterialName"].str, uint.Parse(data["PictureMaterialVersion"].str), LoadComplete);
        }
    }
    private void LoadComplete(UnityEngine.Object mat)
    {
        // Wrapping the loaded asset in new Material gives this frame its own copy to change.
        PictureMaterial = new Material(mat as Material);
        UpdateStatus();
    }
    public override void UpdateStatus()
    {
        base.UpdateStatus();
        if (_pictureMaterial && transform.Find("Picture"))
        {
            // Reading .material returns the renderer's own instance, creating one if needed. That
            // instance is destroyed before a new copy of _pictureMaterial replaces it.
            Destroy(transform.Find("Picture").GetComponent<MeshRenderer>().material);
            transform.Find("Picture").GetComponent<MeshRenderer>().material = new Material(_pictureMaterial);
            // IndexOf > 0 needs "-S" after the first character. The bump map repeats 8 times per
            // unit of width and height; for example, _width 0.5 gives 4.
            if (_pictureMaterial.name.IndexOf("-S") > 0)
            {
                transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.SetTextureScale("_BumpMap", new Vector2(_width * 8, _height * 8));
            }
        }
        if (_pictureTexture && transform.Find("Picture"))
        {
            transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.mainTexture = _pictureTexture;
            float textureWidth = _pictureTexture.width;
            float textureHeight = _pictureTexture.height;
            //改变uv
            if (_aspectFill)
            {
                // When the frame is wider than the texture, V is cropped to the middle; otherwise
                // U is cropped. For example, a 2 by 1 frame with a 1000 by 1000 texture gives
                // scale (1, 0.5) and offset (0, 0.25). Without _aspectFill, the scale and offset
                // are left as they are.
                if (_width / _height > textureWidth / textureHeight)
                {
                    transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.mainTextureScale = new Vector2(1, textureWidth / _width * _height / textureHeight);
                    transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.mainTextureOffset = new Vector2(0, (1 - textureWidth / _width * _height / textureHeight) * 0.5f);
                }
                else
                {
                    transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.mainTextureScale = new Vector2(textureHeight / _height * _width / textureWidth, 1);
                    transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.mainTextureOffset = new Vector2((1 - textureHeight / _height * _width / textureWidth) * 0.5f, 0);
                }
            }
        }
    }
    protected override bool IsAllReady()
    {
        // The frame is ready only when the base is ready, the material has loaded, and the texture
        // is present if NeedPictureTexture asks for one.
        if (!base.IsAllReady()) return false;
        if (PictureMaterial == null || (NeedPictureTexture && PictureTexture == null)) return false;
        return true;
    }
    protected PictureFrameManager()
    {
    }
}
