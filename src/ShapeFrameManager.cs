/*
 * Builds a picture frame's meshes from a 2D outline mesh and size parameters. InitJsonData may
 * request the outline from an asset bundle, and both it and the load callback call UpdateStatus.
 * UpdateStatus does nothing until IsAllReady holds; it then clamps the inner thicknesses, runs
 * SetupMesh and applies the frame material. SetupMesh turns the outline into two rings of inner
 * corners and rebuilds the Frames, Card Board, Picture, Front Back, Back and Shadow children from
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShapeFrameManager : EditableFrameManager
{
    /// <summary>
    /// 框型网格
    /// </summary>
    [Tooltip("框型网格")]
    [SerializeField, SetProperty("ShapeMesh")]
    protected Mesh _shapeMesh;
    /// <summary>
    /// Outline whose vertex positions, in units of Width and Height and ordered clockwise, define
    /// the frame shape; nothing is built while it is null.
    /// </summary>
    public virtual Mesh ShapeMesh
    {
        get
        {
            return _shapeMesh;
        }
        set
        {
            _shapeMesh = value;
        }
    }

    public override void InitJsonData(JSONObject data)
    {
        base.InitJsonData(data);

        // All three fields must be present; the version string is parsed as uint and throws unless
        // it is a whole non-negative number. LoadComplete receives the loaded asset.
        if (data.HasFields(new string[] { "ShapeBundleName", "ShapeName", "ShapeVersion" }))//形状
        {
            MonoSingletion<Helper>.Instance.LoadAssetBundle<Mesh>(data["ShapeBundleName"].str, data["ShapeName"].str, uint.Parse(data["ShapeVersion"].str), LoadComplete);
        }

        UpdateStatus();
    }

    /// <summary>
    /// A loaded object that is not a Mesh becomes null, which keeps IsAllReady false.
    /// </summary>
    private void LoadComplete(UnityEngine.Object mesh)
    {
        ShapeMesh = mesh as Mesh;
        UpdateStatus();
    }

    /// <summary>
    /// 生成相框模型
    /// </summary>
    protected override void SetupMesh()
    {
        if (ShapeMesh == null)
            return;
        // DestroyImmediate removes the old child at once, so the Find calls below cannot return
        // the stale object within the same call; the mesh and material made for it go as well.
        if (transform.Find("Frames"))
        {
            Destroy(transform.Find("Frames").GetComponent<MeshFilter>().mesh);
            Destroy(transform.Find("Frames").GetComponent<MeshRenderer>().material);
            DestroyImmediate(transform.Find("Frames").gameObject);
        }

        GameObject framesObj = new GameObject("Frames");
        framesObj.transform.SetParent(transform);
        framesObj.transform.localPosition = Vector3.zero;
        framesObj.transform.localScale = Vector3.one;
        framesObj.AddComponent<MeshFilter>();
        framesObj.AddComponent<MeshRenderer>();


        List<Vector2> vertexList = new List<Vector2>();
        List<Vector2> extendPicVertexList = new List<Vector2>();
        List<Vector2> extendCardboardVertexList = new List<Vector2>();

        Vector3[] outline = ShapeMesh.vertices;
        // Indices wrap, so the first vertex pairs with the last and the outline is treated as
        // closed.
        for (int i = 0; i < outline.Length; i++)
        {
            int nextIndex = (i + 1) == outline.Length ? 0 : (i + 1);
            int lastIndex = i == 0 ? (outline.Length - 1) : (i - 1);

            Vector3 cur = new Vector3(outline[i].x * Width, outline[i].y * Height);
            Vector3 next = new Vector3(outline[nextIndex].x * Width, outline[nextIndex].y * Height);
            Vector3 last = new Vector3(outline[lastIndex].x * Width, outline[lastIndex].y * Height);
            // For a clockwise outline, rotating the next edge's direction by -90 degrees points
            // into the shape, so A lies FrameThick inside that edge. B does the same for the
            // previous edge, and Ap and Bp go a further PictureChinkWidth in. For example, with
            // Width 1, Height 0.5 and FrameThick 0.05 at corner (-0.5,-0.25), A = (-0.45,-0.25)
            // and B = (-0.5,-0.2).
            Vector3 A = Quaternion.Euler(0, 0, -90) * (next - cur).normalized * FrameThick + cur;
            Vector3 B = Quaternion.Euler(0, 0, 90) * (last - cur).normalized * FrameThick + cur;
            Vector3 Ap = Quaternion.Euler(0, 0, -90) * (next - cur).normalized * (FrameThick + PictureChinkWidth) + cur;
            Vector3 Bp = Quaternion.Euler(0, 0, 90) * (last - cur).normalized * (FrameThick + PictureChinkWidth) + cur;

            //求交点
            // Edges running on in the same direction meet at no corner.
            if (Vector3.Dot((next - cur).normalized, (cur - last).normalized) > 0.9999f)
            {
                //交点为重合
            }
            else
            {
                Vector3 intersection;
                // Kept corners go into all three lists at once, so the lists stay the same length
                // and index-aligned.
                vertexList.Add(new Vector2(cur.x, cur.y));
                // Intersecting the two offset lines gives the frame's inner corner, (-0.45,-0.2)
                // in the example above; the second call gives the corner of the picture area.
                Helper.LineLineIntersection(out intersection, A, next - cur, B, last - cur);
                extendCardboardVertexList.Add(intersection);
                Helper.LineLineIntersection(out intersection, Ap, next - cur, Bp, last - cur);
                extendPicVertexList.Add(intersection);
            }
        }


        // The girth is the perimeter of the kept outline, e.g. 3 for a 1 by 0.5 rectangle, and
        // later sets the texture tiling along the frame.
        _frameGirth = 0f;
        for (int i = 0; i < vertexList.Count; i++)
        {
            int nextIndex = (i + 1) == vertexList.Count ? 0 : (i + 1);
            _frameGirth += Mathf.Abs((vertexList[i] - vertexList[nextIndex]).magnitude);
        }

        // Without a section profile, the new Frames object is left with no mesh.
        if (Section)
            framesObj.GetComponent<MeshFilter>().mesh = MeshBuilder.CreateFrameMesh(Section.vertices, vertexList, extendCardboardVertexList, FrameThick, _frameGirth, 0, -Thick, FrontInnerThick, BackInnerThick, IsOuterFrameSmooth, IsInnerFrameSmooth);

        // Card Board, Picture, Front Back and Back must already exist as children, because Find
        // returns null otherwise and reading gameObject then throws.
        GameObject cardboardObj = transform.Find("Card Board").gameObject;

        // The picture rectangle has four cases: no frame, cardboard with a gap, a gap without
        // cardboard, and neither. Where the picture is not inset by the cardboard, its size grows
        // by twice the depth between the inner thicknesses; for example, Thick 0.05 with both
        // inner thicknesses at 0.01 adds 0.06.
        float extendPicX;
        float extendPicY;
        float extendPicW;
        float extendPicH;
        if (FrameThick == 0)
        {
            extendPicX = -BackInnerThick;
            extendPicY = -Thick + FrontInnerThick;
            extendPicW = Width + (Thick - FrontInnerThick - BackInnerThick) * 2;
            extendPicH = Height + (Thick - FrontInnerThick - BackInnerThick) * 2;
        }
        else
        {
            if (IsAppearCardboard && PictureChinkWidth != 0)//有画纸
            {
                cardboardObj.SetActive(true);
                extendPicX = -Thick + FrontInnerThick + CardboardThick;
                extendPicY = extendPicX;
                extendPicW = Width - FrameThick * 2 - PictureChinkWidth * 2;
                extendPicH = Height - FrameThick * 2 - PictureChinkWidth * 2;
            }
            else//没有画纸
            {
                cardboardObj.SetActive(false);
                if (PictureChinkWidth != 0)
                {
                    extendPicX = -BackInnerThick;
                    extendPicY = -Thick + FrontInnerThick;
                    extendPicW = Width - FrameThick * 2 - PictureChinkWidth * 2 + (Thick - FrontInnerThick - BackInnerThick) * 2;
                    extendPicH = Height - FrameThick * 2 - PictureChinkWidth * 2 + (Thick - FrontInnerThick - BackInnerThick) * 2;
                }
                else
                {
                    extendPicX = -Thick + FrontInnerThick;
                    extendPicY = extendPicX;
                    extendPicW = Width - FrameThick * 2;
                    extendPicH = Height - FrameThick * 2;
                }
            }
        }


        if (IsAppearCardboard && PictureChinkWidth != 0)//有画纸
        {
            // The cardboard and Front Back are shown in opposite cases, so exactly one of them is
            // active after this method.
            cardboardObj.SetActive(true);
            Mesh cardboardMesh = MeshBuilder.CreateCardboardMesh(extendPicVertexList, extendCardboardVertexList, -Thick + FrontInnerThick, CardboardThick);
            if (cardboardObj.GetComponent<MeshFilter>())
            {
                // Destroying the previous mesh before assigning the new one keeps repeated
                // rebuilds from piling up meshes.
                Destroy(cardboardObj.GetComponent<MeshFilter>().mesh);
                cardboardObj.GetComponent<MeshFilter>().mesh = cardboardMesh;
            }
            else
                cardboardObj.AddComponent<MeshFilter>().mesh = cardboardMesh;
        }
        else//没有画纸
        {
            cardboardObj.SetActive(false);
        }
        Mesh pictureMesh = MeshBuilder.CreatePictureMesh(extendPicVertexList, extendPicX, extendPicY, extendPicW, extendPicH);
        GameObject pictureGo = transform.Find("Picture").gameObject;
        if (pictureGo.GetComponent<MeshFilter>())
        {
            Destroy(pictureGo.GetComponent<MeshFilter>().mesh);
            pictureGo.GetComponent<MeshFilter>().mesh = pictureMesh;
        }
        else
            pictureGo.AddComponent<MeshFilter>().mesh = pictureMesh;

        GameObject frontBackObj = transform.Find("Front Back").gameObject;
        if (IsAppearCardboard && PictureChinkWidth != 0)//有画纸
        {
            frontBackObj.SetActive(false);
        }
        else//没有画纸
        {
            frontBackObj.SetActive(true);
            Mesh frontBackMesh = MeshBuilder.CreatePictureMesh(extendCardboardVertexList, -BackInnerThick, -BackInnerThick, Width - FrameThick * 2, Height - FrameThick * 2);
            if (frontBackObj.GetComponent<MeshFilter>())
            {
                Destroy(frontBackObj.GetComponent<MeshFilter>().mesh);
                frontBackObj.GetComponent<MeshFilter>().mesh = frontBackMesh;
            }
            else
                frontBackObj.AddComponent<MeshFilter>().mesh = frontBackMesh;
        }

        Mesh backMesh = MeshBuilder.CreateBackMesh(extendCardboardVertexList, -BackInnerThick, Width - FrameThick * 2, Height - FrameThick * 2);
        GameObject backObj = transform.Find("Back").gameObject;
        if (backObj.GetComponent<MeshFilter>())
        {
            Destroy(backObj.GetComponent<MeshFilter>().mesh);
            backObj.GetComponent<MeshFilter>().mesh = backMesh;
        }
        else
            backObj.AddComponent<MeshFilter>().mesh = backMesh;

        //创建阴影
        if (IsAppearShadow)
        {
            // The shadow child is created on first use with its own copy of the Shadow material
            // from Resources; later calls only swap its mesh. Turning the shadow off hides the
            // child rather than deleting it.
            Mesh shadowMesh = MeshBuilder.CreateShadow(vertexList, Height, Thick);
            Transform shadow = transform.Find("Shadow");
            if (shadow == null)
            {
                GameObject shadowGo = new GameObject("Shadow");
                shadowGo.transform.SetParent(transform, false);
                shadowGo.AddComponent<MeshFilter>();
                shadowGo.AddComponent<MeshRenderer>();
                shadowGo.GetComponent<MeshRenderer>().material = new Material(Resources.Load<Material>("Materials/Shadow"));
                shadow = shadowGo.transform;
            }
            shadow.gameObject.SetActive(true);
            Destroy(shadow.GetComponent<MeshFilter>().mesh);
            shadow.GetComponent<MeshFilter>().mesh = shadowMesh;
        }
        else
        {
            Transform shadow = transform.Find("Shadow");
            if (shadow != null)
                shadow.gameObject.SetActive(false);
        }
    }

    public override void UpdateStatus()
    {
        if (!IsAllReady()) return;
        // Keeps some depth between the inner thicknesses: Thick 0.05, FrontInnerThick 0.02 and
        // BackInnerThick 0.04 give BackInnerThick 0.029, leaving 0.001.
        if (Thick - FrontInnerThick - BackInnerThick < 0)
            BackInnerThick = Thick - FrontInnerThick - 0.001f;

        // Each percent is assigned to itself so its setter runs again with the clamped thickness.
        FrontInnerPercent = FrontInnerPercent;
        BackInnerPercent = BackInnerPercent;

        SetupMesh();
        base.UpdateStatus();

        Transform frame = transform.Find("Frames");
        // The material is applied only after SetupMesh, because SetupMesh replaces the Frames
        // object and the new one has no material. Each call makes a new Material copy whose x
        // tiling is scale.x times twice the girth, e.g. 1 × 2 × 3 = 6.
        if (_frameMaterial != null && frame != null && FrameThick != 0)
        {
            frame.GetComponent<MeshRenderer>().material = new Material(_frameMaterial);
            frame.GetComponent<MeshRenderer>().sharedMaterial.SetTextureScale("_MainTex", new Vector2(_frameMaterialTextureScale.x * 2f * _frameGirth, _frameMaterialTextureScale.y));
            frame.GetComponent<MeshRenderer>().sharedMaterial.SetTextureScale("_DetailAlbedoMap", new Vector2(_frameMaterialTextureScale.x * 2f * _frameGirth, _frameMaterialTextureScale.y));
            frame.GetComponent<MeshRenderer>().sharedMaterial.color = _frameColor;
        }

        // The rebuilt children are moved onto this object's layer before listeners are told the
        // build has finished.
        Helper.ChangeLayer(this.transform, LayerMask.LayerToName(this.gameObject.layer));
        OnLoadCompleted?.Invoke(this);
    }

    /// <summary>
    /// 判断资源是否准备完毕
    /// </summary>
    /// <returns></returns>
    protected override bool IsAllReady()
    {
        if (!base.IsAllReady()) return false;
        if (ShapeMesh == null) return false;
        return true;
    }
}
