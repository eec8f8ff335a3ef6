using UnityEngine;

/// <summary>
/// A frame built from a profile (Section) swept along its outline: the profile, the depths and
/// the frame material, read from the frame's JSON data.
/// </summary>
public abstract class EditableFrameManager : PictureFrameManager
{
    /// <summary>
    /// The profile's points: x across the moulding, y through its depth (0 to 1), z 1 marks a crease.
    /// </summary>
    [SerializeField, SetProperty("Section")]
    protected Mesh _section;
    public virtual Mesh Section
    {
        get { return _section; }
        set { _section = value; }
    }

    /// <summary>
    /// Width of the moulding seen from the front.
    /// </summary>
    [SerializeField, SetProperty("FrameThick")]
    protected float _frameThick;
    public virtual float FrameThick
    {
        get { return _frameThick; }
        set { _frameThick = value; }
    }

    /// <summary>
    /// Depth of the frame from front to back.
    /// </summary>
    [SerializeField, SetProperty("Thick")]
    protected float _thick;
    public virtual float Thick
    {
        get { return _thick; }
        set { _thick = value; }
    }

    /// <summary>
    /// Width of the mat board between the moulding and the picture.
    /// </summary>
    [SerializeField, SetProperty("PictureChinkWidth")]
    protected float _pictureChinkWidth;
    public virtual float PictureChinkWidth
    {
        get { return _pictureChinkWidth; }
        set { _pictureChinkWidth = value; }
    }

    /// <summary>
    /// How far the picture sits behind the front, and the back panel before the back.
    /// </summary>
    [SerializeField, SetProperty("FrontInnerThick")]
    protected float _frontInnerThick;
    public virtual float FrontInnerThick
    {
        get { return _frontInnerThick; }
        set { _frontInnerThick = value; }
    }

    [SerializeField, SetProperty("BackInnerThick")]
    protected float _backInnerThick;
    public virtual float BackInnerThick
    {
        get { return _backInnerThick; }
        set { _backInnerThick = value; }
    }

    /// <summary>
    /// The inner depths as parts of Thick; setting one clamps it to 0..1 of Thick.
    /// </summary>
    public virtual float FrontInnerPercent
    {
        get { return Thick == 0 ? 0 : FrontInnerThick / Thick; }
        set { FrontInnerThick = Mathf.Clamp01(value) * Thick; }
    }

    public virtual float BackInnerPercent
    {
        get { return Thick == 0 ? 0 : BackInnerThick / Thick; }
        set { BackInnerThick = Mathf.Clamp01(value) * Thick; }
    }

    [SerializeField, SetProperty("CardboardThick")]
    protected float _cardboardThick;
    public virtual float CardboardThick
    {
        get { return _cardboardThick; }
        set { _cardboardThick = value; }
    }

    [SerializeField, SetProperty("IsAppearCardboard")]
    protected bool _isAppearCardboard;
    public virtual bool IsAppearCardboard
    {
        get { return _isAppearCardboard; }
        set { _isAppearCardboard = value; }
    }

    [SerializeField, SetProperty("IsAppearShadow")]
    protected bool _isAppearShadow;
    public virtual bool IsAppearShadow
    {
        get { return _isAppearShadow; }
        set { _isAppearShadow = value; }
    }

    [SerializeField, SetProperty("IsOuterFrameSmooth")]
    protected bool _isOuterFrameSmooth;
    public virtual bool IsOuterFrameSmooth
    {
        get { return _isOuterFrameSmooth; }
        set { _isOuterFrameSmooth = value; }
    }

    [SerializeField, SetProperty("IsInnerFrameSmooth")]
    protected bool _isInnerFrameSmooth;
    public virtual bool IsInnerFrameSmooth
    {
        get { return _isInnerFrameSmooth; }
        set { _isInnerFrameSmooth = value; }
    }

    [SerializeField]
    protected Material _frameMaterial;
    [SerializeField]
    protected Vector2 _frameMaterialTextureScale = Vector2.one;
    [SerializeField]
    protected Color _frameColor = Color.white;
    /// <summary>
    /// Perimeter of the outline, worked out by SetupMesh.
    /// </summary>
    [SerializeField]
    protected float _frameGirth;

    public override void InitJsonData(JSONObject data)
    {
        base.InitJsonData(data);

        FrameThick = ReadFloat(data, "FrameThick", FrameThick);
        Thick = ReadFloat(data, "Thick", Thick);
        PictureChinkWidth = ReadFloat(data, "PictureChinkWidth", PictureChinkWidth);
        FrontInnerThick = ReadFloat(data, "FrontInnerThick", FrontInnerThick);
        BackInnerThick = ReadFloat(data, "BackInnerThick", BackInnerThick);
        CardboardThick = ReadFloat(data, "CardboardThick", CardboardThick);
        IsAppearCardboard = ReadBool(data, "IsAppearCardboard", IsAppearCardboard);
        IsAppearShadow = ReadBool(data, "IsAppearShadow", IsAppearShadow);
        IsOuterFrameSmooth = ReadBool(data, "IsOuterFrameSmooth", IsOuterFrameSmooth);
        IsInnerFrameSmooth = ReadBool(data, "IsInnerFrameSmooth", IsInnerFrameSmooth);

        // The profile and the material load one after another; each arrival runs UpdateStatus
        // again, and the frame is built once everything is there.
        if (data.HasFields(new string[] { "SectionBundleName", "SectionName", "SectionVersion" }))
        {
            MonoSingletion<Helper>.Instance.LoadAssetBundle<Mesh>(data["SectionBundleName"].str, data["SectionName"].str, uint.Parse(data["SectionVersion"].str), LoadSectionComplete);
        }
        if (data.HasFields(new string[] { "FrameMaterialBundleName", "FrameMaterialName", "FrameMaterialVersion" }))
        {
            MonoSingletion<Helper>.Instance.LoadAssetBundle<Material>(data["FrameMaterialBundleName"].str, data["FrameMaterialName"].str, uint.Parse(data["FrameMaterialVersion"].str), LoadFrameMaterialComplete);
        }
    }

    private void LoadSectionComplete(Object mesh)
    {
        Section = mesh as Mesh;
        UpdateStatus();
    }

    private void LoadFrameMaterialComplete(Object mat)
    {
        _frameMaterial = mat as Material;
        UpdateStatus();
    }

    /// <summary>
    /// Builds the frame's meshes; the subclasses know the outline.
    /// </summary>
    protected virtual void SetupMesh()
    {
    }

    protected override bool IsAllReady()
    {
        if (!base.IsAllReady()) return false;
        return Section != null && _frameMaterial != null;
    }
}
