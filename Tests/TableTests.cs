/*
 * Tests the table layout and the polygon frame. F and Border write rows as single-quoted JSON, and
 * Json turns them into a JSONObject. Build lays the rows out with TableManager.InitTable and sizes
 * them with UpdateSize, and At reaches nodes by child index paths. The layout tests compare frame
 * counts, sizes and local positions with hand-worked numbers. The polygon tests call
 * RegularPolygonFrameManager.InitJsonData again and again and read its mesh and picture material.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests : AppTest
{
    /// <summary>
    /// One frame cell with two size entries: entry 1 has the given size and the block's a.png;
    /// entry 2 is a 0.1 square with its own b.png and no fill.
    /// </summary>
    static string F(int index, string w, string h, string fill = "1") =>
        $"{{'index':'{index}','block':{{'style':'frame','img_src':'a.png','size_list':[{{'size_id':'1','width':'{w}','height':'{h}','AspectFill':'{fill}'}},{{'size_id':'2','width':'0.1','height':'0.1','AspectFill':'0','img_src':'b.png'}}]}}}}";

    /// <summary>
    /// A border cell of the given style with only a size 1 entry of 0.05 by 0.6; is_horizontal is
    /// written as a lower-case bool string.
    /// </summary>
    static string Border(int index, string style, bool horizontal) =>
        $"{{'index':'{index}','block':{{'style':'{style}','is_horizontal':'{horizontal.ToString().ToLower()}','size_list':[{{'size_id':'1','width':'0.05','height':'0.6'}}]}}}}";

    /// <summary>
    /// Every single quote becomes a double quote before parsing, so no value here may contain one.
    /// </summary>
    static JSONObject Json(string rows) => new JSONObject(rows.Replace('\'', '"'));

    /// <summary>
    /// The root's first child is the table node that the assertions read; in these tests the count
    /// that InitTable returns leaves borders out.
    /// </summary>
    static TableManager Build(string rows, float spacing, out int frames, string size = "1")
    {
        GameObject root = new GameObject("Frames");
        frames = TableManager.InitTable(Json(rows), root, size, new GameObject("Model"));
        TableManager table = root.transform.GetChild(0).GetComponent<TableManager>();
        table.UpdateSize(spacing);
        return table;
    }

    /// <summary>
    /// Each index picks a child in turn: in these layouts the first picks a row, the second a cell
    /// in it, and the third what the cell holds.
    /// </summary>
    static TableManager At(TableManager table, params int[] path)
    {
        Transform t = table.transform;
        foreach (int i in path)
            t = t.GetChild(i);
        return t.GetComponent<TableManager>();
    }

    static void Near(float expected, float actual) => Assert.Equal(expected, actual, 4);

    /// <summary>
    /// Two rows of two frames with unlike sizes, so each column width and each row height comes
    /// from the larger member.
    /// </summary>
    static readonly string Uneven = $"[[{F(0, "0.4", "0.6")},{F(1, "0.3", "0.3")}],[{F(0, "0.2", "0.3")},{F(1, "0.5", "0.3")}]]";

    [Fact]
    public void ColumnsAlignAcrossRowsAndRowsStackFromTheTop()
    {
        TableManager table = Build(Uneven, 0, out int frames);

        Assert.Equal(4, frames);
        // Rows are 0.6 high (the taller of 0.6 and 0.3) and 0.3 high, and columns are 0.4 and 0.5
        // wide, so both sides come to 0.9.
        Near(0.9f, table._height);
        // The camera fit and a parent column holding this table read _width.
        Near(0.9f, table._width);
        // Centred on the table, row 0 spans 0.45 down to -0.15, which puts its centre at 0.15; row
        // 1 spans -0.15 to -0.45, centred at -0.3.
        Near(0.15f, At(table, 0).transform.localPosition.y);
        Near(-0.3f, At(table, 1).transform.localPosition.y);
        // Column 1 spans -0.05 to 0.45 in both rows, so its centre is 0.2 in each.
        Near(0.2f, At(table, 0, 1).transform.localPosition.x);
        Near(0.2f, At(table, 1, 1).transform.localPosition.x);
        Near(-0.25f, At(table, 1, 0).transform.localPosition.x);
        Near(0.3f, At(table, 1, 0)._height);
        // The frame keeps its own 0.2 width inside the 0.4 column.
        Near(0.2f, At(table, 1, 0, 0)._width);
    }

    [Fact]
    public void SharedBordersTakeTheSpacingAndSpanTheirNeighbours()
    {
        string rows = $"[[{F(0, "0.4", "0.6")},{Border(1, "public_border", false)},{F(2, "0.4", "0.6")}],[{Border(0, "public_border", true)}],[{F(0, "0.4", "0.3")}]]";
        Assert.True(TableManager.HaveSpacing(Json(rows)));
        TableManager table = Build(rows, 0.05f, out int frames);

        // Width is 0.4 + 0.05 + 0.4 and height is 0.6 + 0.05 + 0.3; the borders are not among the
        // 3 frames.
        Assert.Equal(3, frames);
        Near(0.85f, table._width);
        Near(0.95f, table._height);
        Near(0.05f, At(table, 0, 1, 0)._width);
        Near(0.6f, At(table, 0, 1, 0)._height);
        // The horizontal border lists a 0.6 height but takes the 0.05 spacing.
        Near(0.05f, At(table, 1, 0, 0)._height);
        // The columns run from -0.425 to -0.025, from -0.025 to 0.025 and from 0.025 to 0.425.
        Near(0.225f, At(table, 0, 2).transform.localPosition.x);
        Near(-0.15f, At(table, 1).transform.localPosition.y);
        Near(-0.325f, At(table, 2).transform.localPosition.y);
    }

    [Fact]
    public void FixedBordersAndNestedTablesKeepTheirSizeWhateverTheSpacing()
    {
        string inner = $"[[{F(0, "0.3", "0.3")}],[{F(0, "0.3", "0.3")}]]";
        string rows = $"[[{F(0, "0.4", "0.6")},{Border(1, "fixed_border", false)},{{'index':'2','table':{inner}}}],[{F(0, "0.4", "0.3")},{F(1, "0.05", "0.3")},{F(2, "0.3", "0.3")}]]";
        // A fixed border does not count as spacing here.
        Assert.False(TableManager.HaveSpacing(Json(rows)));
        TableManager table = Build(rows, 0.1f, out int frames);

        // The 0.1 spacing is ignored: width is 0.4 + 0.05 + 0.3 and height is 0.6 + 0.3. The 6
        // frames are 1 plus 2 nested in row 0 and 3 in row 1.
        Assert.Equal(6, frames);
        Near(0.75f, table._width);
        Near(0.9f, table._height);
        Near(0.05f, At(table, 0, 1)._width);
        Near(0.05f, At(table, 0, 1).transform.localPosition.x);
        // Row 0, its third cell, then the table inside it; its two 0.3 rows make 0.6 and sit at
        // plus and minus 0.15.
        TableManager nested = At(table, 0, 2, 0);
        Near(0.6f, nested._height);
        Near(0.15f, At(nested, 0).transform.localPosition.y);
        Near(-0.15f, At(nested, 1).transform.localPosition.y);
        Near(0.225f, At(table, 1, 2).transform.localPosition.x);
    }

    [Fact]
    public void FrameBlockTakesTheChosenSizesEntry()
    {
        TableManager one = At(Build($"[[{F(0, "0.4", "0.6")}]]", 0, out _), 0, 0, 0);
        TableManager two = At(Build($"[[{F(0, "0.4", "0.6")}]]", 0, out _, "2"), 0, 0, 0);

        Assert.Equal(("a.png", true), (one._imgUrl, one._aspectFill));
        // Size "2" takes entry 2's own image, no fill and 0.1 width.
        Assert.Equal(("b.png", false, 0.1f), (two._imgUrl, two._aspectFill, two._width));
        Assert.False(one.transform.Find("Frame").gameObject.activeSelf);

        // A frame block with no entry for the chosen size is left out.
        Near(0.1f, Build($"[[{F(0, "0.4", "0.6")},{Border(1, "frame", false)}]]", 0, out int frames, "2")._width);
        Assert.Equal(1, frames);
    }

    [Fact]
    public void DottedNumbersReadTheSameWhereTheLocaleUsesACommaForDecimals()
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE uses a comma for decimals, yet the dotted strings must still read as the same
        // numbers.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Near(0.9f, Build(Uneven, 0, out _)._width);
            RegularPolygonFrameManager frame = new GameObject("F").AddComponent<RegularPolygonFrameManager>();
            frame.InitJsonData(Json("{'Width':'0.4','Height':'0.6','ChamferAngle':'45','ShortEdgeIndentPercent':'0.25'}"));
            Assert.Equal((0.4f, 8), (frame.Width, frame.ShapeMesh.vertices.Length));
        }
        finally
        {
            // Restored in finally, so a failed assertion cannot leave the culture changed for
            // later tests.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void PolygonOutlineCutsCornersAlongTheShortSide()
    {
        RegularPolygonFrameManager frame = new GameObject("F").AddComponent<RegularPolygonFrameManager>();
        // width, height, indent, then vertex count and the first and third corners (unit square)
        (string, string, string, int, float, float, float, float)[] cases =
        {
            ("0.4", "0.6", "0", 4, -0.5f, -0.5f, 0.5f, 0.5f),
            ("0.4", "0.6", "0.25", 8, -0.25f, 0.5f, 0.5f, 0.3333f),
            ("0.4", "0.6", "0.5", 6, 0, 0.5f, 0.5f, -0.1667f),
            ("0.4", "0.4", "0.5", 4, 0, 0.5f, 0, -0.5f),
            ("0.6", "0.4", "0.25", 8, -0.3333f, 0.5f, 0.5f, 0.25f),
            ("0.6", "0.4", "0.5", 6, -0.1667f, 0.5f, 0.5f, 0),
            ("0.4", "0.6", "0.6", 0, 0, 0, 0, 0),
        };
        foreach (var c in cases)
        {
            // Every case sets all four keys, so nothing carries over on the reused frame.
            frame.InitJsonData(Json($"{{'Width':'{c.Item1}','Height':'{c.Item2}','ChamferAngle':'45','ShortEdgeIndentPercent':'{c.Item3}'}}"));
            Vector3[] v = frame.ShapeMesh.vertices;
            Assert.Equal(c.Item4, v.Length);
            if (v.Length == 0)
                continue;
            // For 0.4 by 0.6 at 0.25, the cut is 0.1, a quarter of the short side. That is 0.25 of
            // the width, putting x at -0.25, and at 45 degrees 0.1667 of the height, putting y at
            // 0.3333. At 0.5 the top corners meet at x 0, leaving 6 vertices; a square also meets
            // at its sides.
            Assert.Equal((c.Item5, c.Item6, c.Item7, c.Item8), (Round(v[0].x), Round(v[0].y), Round(v[2].x), Round(v[2].y)));
        }
    }

    /// <summary>
    /// Rounding to 4 places lets 0.3333 and 0.1667 compare exactly.
    /// </summary>
    static float Round(float f) => (float)System.Math.Round(f, 4);

    static RegularPolygonFrameManager ReadyFrame()
    {
        return BuildFrame<RegularPolygonFrameManager>("Octagon Frame", "{'PictureMaterialBundleName':'materials','PictureMaterialName':'White Mat','PictureMaterialVersion':'1','SectionBundleName':'sections','SectionName':'Flat Section','SectionVersion':'1','FrameMaterialBundleName':'materials','FrameMaterialName':'Walnut','FrameMaterialVersion':'1','Width':'0.4','Height':'0.6','FrameThick':'0.025','Thick':'0.025','PictureChinkWidth':'0.04','FrontInnerThick':'0.005','BackInnerThick':'0.005','CardboardThick':'0.002','IsAppearCardboard':true,'ChamferAngle':'45','ShortEdgeIndentPercent':'0.2'}");
    }

    [Fact]
    public void AspectFillCropsTheLongerSideOfThePictureAndStretchOtherwise()
    {
        RegularPolygonFrameManager frame = ReadyFrame();
        Material picture() => frame.transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial;

        frame.PictureTexture = new Texture2D(200, 100);
        // A 2:1 texture in a square frame: fill shows half its width, offset by 0.25 to keep the
        // middle.
        frame.InitJsonData(Json("{'Width':'0.4','Height':'0.4','AspectFill':true}"));
        Assert.Equal((new Vector2(0.5f, 1), new Vector2(0.25f, 0)), (picture().mainTextureScale, picture().mainTextureOffset));

        frame.PictureTexture = new Texture2D(100, 200);
        // Height 0.4 and fill carry over; a 1:2 texture in a 2:1 frame shows 0.25 of its height,
        // offset by (1 - 0.25) / 2 = 0.375.
        frame.InitJsonData(Json("{'Width':'0.8'}"));
        Assert.Equal((new Vector2(1, 0.25f), new Vector2(0, 0.375f)), (picture().mainTextureScale, picture().mainTextureOffset));
        Assert.Same(frame.PictureTexture, picture().mainTexture);

        frame.InitJsonData(Json("{'AspectFill':false}"));
        Assert.Equal((Vector2.one, Vector2.zero), (picture().mainTextureScale, picture().mainTextureOffset));
    }

    [Fact]
    public void InnerDepthsStayWithinTheFrameDepth()
    {
        RegularPolygonFrameManager frame = ReadyFrame();
        // Front and back each ask for 0.02 of the 0.025 depth; the back is brought down to 0.004.
        frame.InitJsonData(Json("{'FrontInnerThick':'0.02','BackInnerThick':'0.02'}"));
        Assert.Equal(0.004f, frame.BackInnerThick, 5);
    }
}
