/*
 * Builds rectangular and chamfered frame outlines from two parameters and hands them to the
 * frame-building base as ShapeMesh. InitJsonData reads the chamfer angle and short-edge indent
 * from JSON. CreateShapeMesh produces a clockwise outline scaled into the -0.5..0.5 range, and
 * UpdateStatus rebuilds that outline on every call before the base builds the frame meshes. The
 * mesh holds vertices only, which is all SetupMesh reads from it.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


/// <summary>
/// 正多边形画框管理
/// </summary>
public class RegularPolygonFrameManager : ShapeFrameManager
{
    /// <summary>
    /// 倒角角度（八边形：45度，六边形：
    /// 仅用于正多边形
    /// </summary>
    [Tooltip("倒角角度（八边形：45度，六边形：")]
    [SerializeField, SetProperty("ChamferAngle")]
    protected float _chamferAngle;
    /// <summary>
    /// Angle in degrees; its tangent gives how far a chamfer runs along the long side per unit of
    /// indent along the short side, so 45 makes both cuts equal.
    /// </summary>
    public virtual float ChamferAngle
    {
        get
        {
            return _chamferAngle;
        }
        set
        {
            _chamferAngle = value;
        }
    }
    /// <summary>
    /// 短边缩进比例
    /// </summary>
    [Tooltip("短边缩进比例")]
    [SerializeField, SetProperty("ShortEdgeIndentPercent")]
    protected float _shortEdgeIndentPercent = 0;
    /// <summary>
    /// Fraction of the short side cut in from each end; 0 keeps a plain rectangle and 0.5 shrinks
    /// the short edge to its midpoint.
    /// </summary>
    public virtual float ShortEdgeIndentPercent
    {
        get
        {
            return _shortEdgeIndentPercent;
        }
        set
        {
            _shortEdgeIndentPercent = value;
        }
    }

    /// <summary>
    /// Values arrive as JSON strings and are parsed with the invariant culture, so a decimal point
    /// reads the same under any device locale; a non-numeric string throws. Missing fields keep
    /// their current values.
    /// </summary>
    public override void InitJsonData(JSONObject data)
    {
        base.InitJsonData(data);

        if (data.HasField("ChamferAngle"))
        {
            ChamferAngle = float.Parse(data["ChamferAngle"].str, CultureInfo.InvariantCulture);
        }

        if(data.HasField("ShortEdgeIndentPercent"))
        {
            ShortEdgeIndentPercent = float.Parse(data["ShortEdgeIndentPercent"].str, CultureInfo.InvariantCulture);
        }
        // The base InitJsonData has already run UpdateStatus with the old angle and indent, so the
        // outline and frame are rebuilt here with the new values.
        CreateShapeMesh();
        UpdateStatus();
    }

    private void CreateShapeMesh()
    {
        float w = Width * 0.5f;
        float h = Height * 0.5f;
        List<Vector3> vertexList = new List<Vector3>();
        // The rectangle's corners run clockwise from bottom-left. The clockwise order matters
        // because ShapeFrameManager offsets each edge toward its right side to find the frame's
        // inner edge.
        if (ShortEdgeIndentPercent == 0)
        {
            vertexList.Add(new Vector2(-w, -h));
            vertexList.Add(new Vector2(-w, h));
            vertexList.Add(new Vector2(w, h));
            vertexList.Add(new Vector2(w, -h));
        }
        else
        {
            if (Width <= Height)
            {
                w = Width * 0.5f;
                h = Height * 0.5f;
                // With the short side horizontal, the cut along x is Width times the percent and
                // the cut along y is that times tan(angle). For example, Width 1, Height 2, 0.25
                // and 45 degrees give indentx = indenty = 0.25 and the octagon (-0.25,1),
                // (0.25,1), (0.5,0.75), (0.5,-0.75) and so on.
                float indentx = w * 2f * ShortEdgeIndentPercent;
                float indenty = indentx * Mathf.Tan(Mathf.Deg2Rad * ChamferAngle);
                // If either cut passes the centre, no vertex is added and the mesh ends up with no
                // vertices.
                if (w - indentx >= 0 && h - indenty >= 0)
                {
                    // Within 0.001 of the centre the short edge has shrunk to a point, so it is
                    // emitted once at (0, ±h) instead of as two coincident vertices. If the other
                    // cut also meets the centre, the result is a diamond.
                    if (Mathf.Abs(w - indentx) < 0.001f)
                    {
                        if (Mathf.Abs(h - indenty) < 0.001f)
                        {
                            vertexList.Add(new Vector2(0, h));
                            vertexList.Add(new Vector2(w, 0));
                            vertexList.Add(new Vector2(0, -h));
                            vertexList.Add(new Vector2(-w, 0));
                        }
                        else
                        {
                            vertexList.Add(new Vector2(0, h));
                            vertexList.Add(new Vector2(w, h - indenty));
                            vertexList.Add(new Vector2(w, -h + indenty));
                            vertexList.Add(new Vector2(0, -h));
                            vertexList.Add(new Vector2(-w, -h + indenty));
                            vertexList.Add(new Vector2(-w, h - indenty));
                        }
                    }
                    else
                    {
                        // Here only the chamfers meet at mid-height, giving a hexagon pointed at
                        // (±w, 0).
                        if (Mathf.Abs(h - indenty) < 0.001f)
                        {
                            vertexList.Add(new Vector2(-w, 0));
                            vertexList.Add(new Vector2(-w + indentx, h));
                            vertexList.Add(new Vector2(w - indentx, h));
                            vertexList.Add(new Vector2(w, 0));
                            vertexList.Add(new Vector2(w - indentx, -h));
                            vertexList.Add(new Vector2(-w + indentx, -h));
                        }
                        else
                        {
                            vertexList.Add(new Vector2(-w + indentx, h));
                            vertexList.Add(new Vector2(w - indentx, h));
                            vertexList.Add(new Vector2(w, h - indenty));
                            vertexList.Add(new Vector2(w, -h + indenty));
                            vertexList.Add(new Vector2(w - indentx, -h));
                            vertexList.Add(new Vector2(-w + indentx, -h));
                            vertexList.Add(new Vector2(-w, -h + indenty));
                            vertexList.Add(new Vector2(-w, h - indenty));
                        }
                    }
                }
            }
            else
            {
                w = Width * 0.5f;
                h = Height * 0.5f;
                // With the long side horizontal, the same construction applies with x and y
                // swapped, the cut along y being Height times the percent.
                float indenty = h * 2f * ShortEdgeIndentPercent;
                float indentx = indenty * Mathf.Tan(Mathf.Deg2Rad * ChamferAngle);
                if (h - indenty >= 0 && w - indentx >= 0)
                {
                    if (Mathf.Abs(h - indenty) < 0.001f)
                    {
                        if (Mathf.Abs(w - indentx) < 0.001f)
                        {
                            vertexList.Add(new Vector2(0, h));
                            vertexList.Add(new Vector2(w, 0));
                            vertexList.Add(new Vector2(0, -h));
                            vertexList.Add(new Vector2(-w, 0));
                        }
                        else
                        {
                            vertexList.Add(new Vector2(-w + indentx, h));
                            vertexList.Add(new Vector2(w - indentx, h));
                            vertexList.Add(new Vector2(w, 0));
                            vertexList.Add(new Vector2(w - indentx, -h));
                            vertexList.Add(new Vector2(-w + indentx, -h));
                            vertexList.Add(new Vector2(-w, 0));
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(w - indentx) < 0.001f)
                        {
                            vertexList.Add(new Vector2(0, h));
                            vertexList.Add(new Vector2(w, h - indenty));
                            vertexList.Add(new Vector2(w, -h + indenty));
                            vertexList.Add(new Vector2(0, -h));
                            vertexList.Add(new Vector2(-w, -h + indenty));
                            vertexList.Add(new Vector2(-w, h - indenty));
                        }
                        else
                        {
                            vertexList.Add(new Vector2(-w + indentx, h));
                            vertexList.Add(new Vector2(w - indentx, h));
                            vertexList.Add(new Vector2(w, h - indenty));
                            vertexList.Add(new Vector2(w, -h + indenty));
                            vertexList.Add(new Vector2(w - indentx, -h));
                            vertexList.Add(new Vector2(-w + indentx, -h));
                            vertexList.Add(new Vector2(-w, -h + indenty));
                            vertexList.Add(new Vector2(-w, h - indenty));
                        }
                    }
                }
            }
        }

        // Dividing by Width and Height stores the outline in units of the frame size, so (0.5,
        // 0.75) on a 1 by 2 frame becomes (0.5, 0.375); SetupMesh multiplies back by the same
        // sizes.
        for (int i = 0; i < vertexList.Count; ++i)
        {
            vertexList[i] = new Vector2(vertexList[i].x / Width, vertexList[i].y / Height);
        }
        ShapeMesh = new Mesh { vertices = vertexList.ToArray() };
    }

    /// <summary>
    /// The outline is rebuilt first so it matches the current size, angle and indent even when
    /// readiness fails and the base does not run.
    /// </summary>
    public override void UpdateStatus()
    {
        CreateShapeMesh();
        if (!IsAllReady()) return;
        base.UpdateStatus();
    }

    protected override bool IsAllReady()
    {
        if (!base.IsAllReady()) return false;
        return true;
    }
}
