/*
 * Checks the meshes a shape frame builds for a 0.4 by 0.6 rectangle, and the frame-mesh builder on
 * its own. WoodFrame fills a fixed description with each test's extra fields and builds it through
 * the test host. Each part's mesh is then read back and measured by its top-right corner. The
 * tests cover how far each part is inset, which parts are shown, that replaced meshes are freed,
 * and where the texture seam falls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FrameMeshTests : AppTest
{
    /// <summary>
    /// The shared text already ends with a comma, so data must begin with a field and not with
    /// another comma.
    /// </summary>
    static ShapeFrameManager WoodFrame(string data)
    {
        return BuildFrame<ShapeFrameManager>("Wood Frame", "{'PictureMaterialBundleName':'materials','PictureMaterialName':'White Mat','PictureMaterialVersion':'1'," +
            "'SectionBundleName':'sections','SectionName':'Flat Section','SectionVersion':'1','FrameMaterialBundleName':'materials','FrameMaterialName':'Wood','FrameMaterialVersion':'1'," +
            "'ShapeBundleName':'shapes','ShapeName':'Rectangle','ShapeVersion':'1','Width':'0.4','Height':'0.6','Thick':'0.03','FrontInnerThick':'0.005','BackInnerThick':'0.005','CardboardThick':'0.002'," + data + "}");
    }

    static Mesh MeshOf(Component frame, string part) => frame.transform.Find(part).GetComponent<MeshFilter>().mesh;

    /// <summary>
    /// The largest x and the largest y are taken separately; for these centred parts that is half
    /// the width and half the height.
    /// </summary>
    static (float, float) Corner(Mesh mesh) => (mesh.vertices.Max(v => v.x), mesh.vertices.Max(v => v.y));

    [Fact]
    public void PartsAreInsetByTheMouldingAndTheMatAndTheTextureTilesWithTheGirth()
    {
        ShapeFrameManager frame = WoodFrame("'FrameThick':'0.03','PictureChinkWidth':'0.05','IsAppearCardboard':true,'IsAppearShadow':true");

        Mesh moulding = MeshOf(frame, "Frames");
        // 0.2 and 0.3 are half of 0.4 and 0.6, so the moulding reaches the full outline.
        Assert.Equal((0.2f, 0.3f), Corner(moulding));
        // Indices must come in threes, and each one must name an existing vertex.
        Assert.True(moulding.triangles.Length > 0 && moulding.triangles.Length % 3 == 0);
        Assert.All(moulding.triangles, i => Assert.InRange(i, 0, moulding.vertices.Length - 1));
        // The mat starts one frame thickness inside the outline: 0.2 - 0.03 = 0.17 and 0.3 - 0.03
        // = 0.27.
        Assert.Equal((0.17f, 0.27f), Corner(MeshOf(frame, "Card Board")), new Near());
        // The picture sits a further 0.05 in, the mat width: 0.17 - 0.05 = 0.12 and 0.27 - 0.05 =
        // 0.22.
        Assert.Equal((0.12f, 0.22f), Corner(MeshOf(frame, "Picture")), new Near());
        Assert.Equal((0.17f, 0.27f), Corner(MeshOf(frame, "Back")), new Near());
        // While a mat is shown, the front backing stays hidden; the shadow is shown because
        // IsAppearShadow is true.
        Assert.False(frame.transform.Find("Front Back").gameObject.activeSelf);
        Assert.True(frame.transform.Find("Shadow").gameObject.activeSelf);
        // The perimeter of 0.4 by 0.6 is 2, and the texture repeats twice per unit of it.
        Assert.Equal(4f, frame.transform.Find("Frames").GetComponent<MeshRenderer>().sharedMaterial.mainTextureScale.x, 4);
    }

    [Fact]
    public void WithoutAMatThePictureReachesTheMouldingAndAFrontBackCoversIt()
    {
        // The mat width is zero and both the mat and the shadow are turned off.
        ShapeFrameManager frame = WoodFrame("'FrameThick':'0.03','PictureChinkWidth':'0','IsAppearCardboard':false,'IsAppearShadow':false");

        Assert.False(frame.transform.Find("Card Board").gameObject.activeSelf);
        Assert.True(frame.transform.Find("Front Back").gameObject.activeSelf);
        // With no mat, the picture stops where the mat would have started, one frame thickness in
        // at 0.17 by 0.27.
        Assert.Equal((0.17f, 0.27f), Corner(MeshOf(frame, "Picture")), new Near());
        // With shadows off, no Shadow child is found at all, rather than one that is hidden.
        Assert.Null(frame.transform.Find("Shadow"));
    }

    [Fact]
    public void ARebuildFreesTheOldMeshesAndAPointOnAStraightSideAddsNoCorner()
    {
        ShapeFrameManager frame = WoodFrame("'FrameThick':'0.03','PictureChinkWidth':'0.05','IsAppearCardboard':true,'IsAppearShadow':true");
        string[] parts = { "Frames", "Card Board", "Picture", "Back", "Shadow" };
        // The meshes from before the rebuild are kept so they can be compared with the new ones.
        Mesh[] old = parts.Select(p => MeshOf(frame, p)).ToArray();

        // The rectangle again, with a point halfway up its left side.
        frame.ShapeMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(-0.5f, 0), new Vector3(-0.5f, 0.5f), new Vector3(0.5f, 0.5f), new Vector3(0.5f, -0.5f) } };
        frame.UpdateStatus();
        // The extra frame lets Unity's end-of-frame destruction run before the old meshes are
        // checked.
        Player.Frame();
        // A destroyed Unity object compares equal to null through the overloaded operator, which
        // is why this uses == rather than Assert.Null.
        Assert.All(old, m => Assert.True(m == null));
        // Vertex counts match those from before, so the point added on the straight left side
        // produced no extra corner.
        Assert.Equal(old.Select(m => m.vertices.Length), parts.Select(p => MeshOf(frame, p).vertices.Length));
    }

    [Fact]
    public void SmoothSidesStillSplitTheTextureSeamAtTheFirstCorner()
    {
        Vector3[] section = { new Vector3(0, 0, 1), new Vector3(0, 0.7f, 0), new Vector3(0.15f, 0.95f, 0), new Vector3(1, 1, 1), new Vector3(1, 0, 1) };
        var outer = new System.Collections.Generic.List<Vector2> { new Vector2(-0.2f, -0.3f), new Vector2(-0.2f, 0.3f), new Vector2(0.2f, 0.3f), new Vector2(0.2f, -0.3f) };
        // Scaling by 0.85 and 0.9 gives an inner rectangle of 0.34 by 0.54 whose sides stay
        // parallel to the outer ones.
        var inner = outer.Select(p => new Vector2(p.x * 0.85f, p.y * 0.9f)).ToList();
        Mesh mesh = MeshBuilder.CreateFrameMesh(section, outer, inner, 0.03f, 2, 0, -0.03f, 0.005f, 0.005f, true, true);
        Vector2[] uv = mesh.uv;
        int[] t = mesh.triangles;
        // Each face covers at most one side's share of the texture along the outline.
        for (int i = 0; i < t.Length; i += 3)
        {
            float[] u = { uv[t[i]].x, uv[t[i + 1]].x, uv[t[i + 2]].x };
            // A face that bridged the seam would jump from one end of the u range to the other,
            // far beyond 0.5.
            Assert.InRange(u.Max() - u.Min(), 0, 0.5f);
        }
    }

    /// <summary>
    /// Two float pairs count as equal within 1e-4 on each axis, which absorbs rounding in the inset
    /// sums. Every pair hashes to 0, so any two pairs reach Equals.
    /// </summary>
    class Near : System.Collections.Generic.IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < 1e-4f && Mathf.Abs(a.Item2 - b.Item2) < 1e-4f;

        public int GetHashCode((float, float) a) => 0;
    }
}
