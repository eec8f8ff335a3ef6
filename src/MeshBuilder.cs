/*
 * Builds the Unity meshes of a picture frame from 2D outlines in the XY plane, with depth along Z.
 * CreateFrameMesh sweeps a closed cross-section profile around the outer outline. It places each
 * profile point on the mitre line from an outer corner toward its inner corner, then lays U along
 * the outermost loop and V along the profile. The picture, back and cardboard builders fill or
 * ring polygon outlines at given depths and give them planar UVs. CreateShadow projects the
 * outline from a fixed light position onto the z = 0 plane through GetIntersectWithLineAndPlane.
 * All members are static and keep no state between calls, and each builder that returns a mesh
 * calls RecalculateNormals last, so whether neighbouring faces share a vertex decides hard or
 * smooth shading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class MeshBuilder : MonoBehaviour
{
    private static float baseUVScale = 2;
    /// <summary>
    /// 创建框体Mesh
    /// </summary>
    /// <param name="section"></param>
    /// <param name="outerPos"></param>
    /// <param name="innerPos"></param>
    /// <param name="frameThick"></param>
    /// <param name="frameGirth"></param>
    /// <param name="lowPoint"></param>
    /// <param name="highPoint"></param>
    /// <param name="FrontInnerThick"></param>
    /// <param name="BackInnerThick"></param>
    /// <param name="isOuterSmooth"></param>
    /// <param name="isInnerSmooth"></param>
    /// <returns></returns>
    public static Mesh CreateFrameMesh(Vector3[] section, List<Vector2> outerPos, List<Vector2> innerPos, float frameThick, float frameGirth, float lowPoint, float highPoint, float FrontInnerThick, float BackInnerThick, bool isOuterSmooth = false, bool isInnerSmooth = false)
    {
        // A zero frameThick returns null rather than an empty mesh, so callers must check the
        // result. Each section point is read as follows: x is a fraction of frameThick measured
        // from the outer corner toward the inner one, y is a fraction of the lowPoint-to-highPoint
        // depth, and z == 1 marks a hard crease. innerPos must hold one inner corner per outerPos
        // corner, matched by index.
        if (frameThick == 0)
            return null;
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();
        List<int> triangles = new List<int>();
        // There is one Point4 per (corner, section point), stored at k * section.Length + i.
        // point1 and point3 serve the strip arriving at this corner, and point2 and point4 the
        // strip leaving it. point1 and point2 lie on the profile segment ending at i, and point3
        // and point4 on the segment starting at i. Slots that share an index shade smoothly.
        List<Point4> points = new List<Point4>();
        // This holds the mitre point of the outermost profile point (minIndex) at each corner; the
        // closed loop through these points sets the U range.
        List<Vector2> outerIntersectionP = new List<Vector2>();
        List<float> innerAngles = new List<float>();
        List<float> outerAngles = new List<float>();
        // minX starts at 1, so if every section x is above 1 it stays 1 and minIndex stays 0. For
        // example, the profile (0,0), (1,0), (1,1), (0,1) gives allWidth 4 (the last point joins
        // the first), minX 0 and minIndex 0.
        float minX = 1;
        int minIndex = 0;
        float allWidth = 0;
        int len = section.Length;
        for (int k = 0; k < len; k++)
        {
            int nextIndex = (k + 1 == len) ? 0 : k + 1;
            Vector2 currentPoint = section[k];
            Vector2 nextPoint = section[nextIndex];
            allWidth += (nextPoint - currentPoint).magnitude;
            if (section[k].x < minX)
            {
                minX = section[k].x;
                minIndex = k;
            }
        }
        for (int k = 0; k < outerPos.Count; k++)
        {
            int nextIndex = (k + 1 == outerPos.Count) ? 0 : k + 1;
            int preIndex = (k - 1 < 0) ? outerPos.Count - 1 : k - 1;
            // Vector2.Angle returns unsigned degrees from 0 to 180. innerAngle lies between the
            // mitre and the edge to the next corner, and outerAngle between the mitre and the edge
            // back to the previous corner. For a square corner whose inner corner sits on the
            // bisector, both angles are 45.
            float thisInnerAngle = Vector2.Angle(outerPos[nextIndex] - outerPos[k], innerPos[k] - outerPos[k]);
            float thisOuterAngle = Vector2.Angle(outerPos[preIndex] - outerPos[k], innerPos[k] - outerPos[k]);
            innerAngles.Add(thisInnerAngle);
            outerAngles.Add(thisOuterAngle);
            for (int i = 0; i < section.Length; i++)
            {
                float thickOffset = section[i].x * frameThick;
                float thisZ = section[i].y * (highPoint - lowPoint) + lowPoint;
                // Dividing by sin(innerAngle) stretches the offset along the slanted mitre, so the
                // point ends up thickOffset away from the next edge, measured at right angles. For
                // example, frameThick 0.1, x 0.5 and an angle of 45 give thickOffset 0.05 and
                // pointDis of about 0.0707. An angle of 0 or 180 makes the divisor zero.
                float pointDis = thickOffset / Mathf.Sin(Mathf.Deg2Rad * (thisInnerAngle));
                Vector2 mitrePoint = (innerPos[k] - outerPos[k]).normalized * pointDis + outerPos[k];
                if (i == minIndex)
                {
                    outerIntersectionP.Add(mitrePoint);
                }
                Point4 point = new Point4();
                // Points deeper than the outermost profile x follow the inner-smoothing rules, and
                // points at minX follow the outer-smoothing rules. A crease (z == 1) or the V seam
                // at i == 0 splits point1/point2 from point3/point4. A corner that is not smoothed
                // splits the arriving side from the leaving side.
                if (section[i].x > minX)
                {
                    if (isInnerSmooth)
                    {
                        // With inner smoothing, all four slots start on one vertex, so the strips
                        // on both sides of the mitre average their normals.
                        vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                        uvList.Add(new Vector2());
                        point.point1 = vertices.Count - 1;
                        point.point2 = vertices.Count - 1;
                        point.point3 = vertices.Count - 1;
                        point.point4 = vertices.Count - 1;

                        // Point 0 is always split along the profile because V is 1 at the end of
                        // the profile loop and 0 at its start.
                        if (section[i].z == 1||i==0)
                        {
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            uvList.Add(new Vector2());
                            point.point3 = vertices.Count - 1;
                            point.point4 = vertices.Count - 1;
                        }
                        // As on the outside, corner 0 closes the loop in U, so the side that
                        // starts the next strip gets its own vertices.
                        if (k == 0)
                        {
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            uvList.Add(new Vector2());
                            point.point2 = vertices.Count - 1;
                            point.point4 = vertices.Count - 1;
                            if (section[i].z == 1 || i == 0)
                            {
                                vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                                uvList.Add(new Vector2());
                                point.point4 = vertices.Count - 1;
                            }
                        }
                    }
                    else
                    {
                        // Two copies keep the arriving and leaving strips apart, so the mitre
                        // renders as a hard edge.
                        vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                        vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                        uvList.Add(new Vector2());
                        uvList.Add(new Vector2());
                        point.point1 = vertices.Count - 2;
                        point.point2 = vertices.Count - 1;
                        point.point3 = vertices.Count - 2;
                        point.point4 = vertices.Count - 1;

                        // A crease or the V seam doubles the pair again, giving four separate
                        // vertices.
                        if (section[i].z == 1 || i == 0)
                        {
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            uvList.Add(new Vector2());
                            uvList.Add(new Vector2());
                            point.point3 = vertices.Count - 2;
                            point.point4 = vertices.Count - 1;
                        }
                    }
                }
                else
                {
                    if (isOuterSmooth)
                    {
                        // On a crease or the V seam, one vertex serves both strips before the
                        // profile point (point1/point2) and another serves both after it
                        // (point3/point4). This keeps the corner smooth while the profile edge
                        // stays hard.
                        if (section[i].z == 1 || i == 0)
                        {
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            uvList.Add(new Vector2());
                            uvList.Add(new Vector2());
                            point.point1 = vertices.Count - 2;
                            point.point2 = vertices.Count - 2;
                            point.point3 = vertices.Count - 1;
                            point.point4 = vertices.Count - 1;

                            if (k == 0)
                            {
                                vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                                vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                                uvList.Add(new Vector2());
                                uvList.Add(new Vector2());
                                // point2 and point4 move to the new pair, while point1 and point3
                                // stay on the first pair for the strip that ends the loop.
                                point.point2 = vertices.Count - 2;
                                point.point4 = vertices.Count - 1;
                            }
                        }
                        else
                        {
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            uvList.Add(new Vector2());
                            point.point1 = vertices.Count - 1;
                            point.point2 = vertices.Count - 1;
                            point.point3 = vertices.Count - 1;
                            point.point4 = vertices.Count - 1;
                            // The U seam at corner 0 still needs its own vertex for the side
                            // that starts the next strip.
                            if (k == 0)
                            {
                                vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                                uvList.Add(new Vector2());
                                point.point2 = vertices.Count - 1;
                                point.point4 = vertices.Count - 1;
                            }
                        }
                    }
                    else
                    {
                        vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                        vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                        uvList.Add(new Vector2());
                        uvList.Add(new Vector2());
                        point.point1 = vertices.Count - 2;
                        point.point2 = vertices.Count - 1;
                        point.point3 = vertices.Count - 2;
                        point.point4 = vertices.Count - 1;
                        if (section[i].z == 1 || i == 0)
                        {
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            vertices.Add(new Vector3(mitrePoint.x, mitrePoint.y, thisZ));
                            uvList.Add(new Vector2());
                            uvList.Add(new Vector2());
                            point.point3 = vertices.Count - 2;
                            point.point4 = vertices.Count - 1;
                        }
                    }
                }
                // The order of points.Add must match the k * section.Length + i lookup that the UV
                // and triangle loops use.
                points.Add(point);
            }
        }
        // outerWidth[k] is the distance along the outermost loop from corner 0 to corner k, and
        // outerItWidth is the whole loop. For example, a 2 by 1 rectangle gives 0, 2, 3, 5, 6; the
        // final entry equals the total.
        float outerItWidth = 0;
        List<float> outerWidth = new List<float>();
        outerWidth.Add(0);
        for (int k = 0; k < outerIntersectionP.Count; k++)
        {
            int nextIndex = (k + 1 == outerIntersectionP.Count) ? 0 : k + 1;
            outerItWidth += (outerIntersectionP[nextIndex] - outerIntersectionP[k]).magnitude;
            outerWidth.Add(outerItWidth);
        }
        for (int k = 0; k < outerPos.Count; k++)
        {
            float innerAngle = innerAngles[k];
            float outerAngle = outerAngles[k];
            float itwidth = 0;
            float outerStart = outerWidth[k];
            for (int i = 0; i < section.Length; i++)
            {
                Point4 point = points[k * section.Length + i];
                int nextIndex = (i + 1 == section.Length) ? 0 : i + 1;
                // uvW is how far this profile point sits inward of the outermost one. uvW /
                // tan(innerAngle) is how far the mitre has carried it along the next edge, and
                // uvH2 applies the same formula with outerAngle for the previous edge. For
                // example, at 45 degrees with uvW 0.05, outerStart 2 and a loop of 6, uvx1 =
                // 2.05/6 and uvx2 = 1.95/6.
                float uvW = (section[i].x - minX) * frameThick;
                float uvH1 = uvW / Mathf.Tan(Mathf.Deg2Rad * innerAngle);
                float uvH2 = uvW / Mathf.Tan(Mathf.Deg2Rad * outerAngle);
                float uvx1 = (outerStart + uvH1) / outerItWidth;
                float uvx2 = (outerStart - uvH2) / outerItWidth;

                // At corner 0 the arriving strip is the last one, so its U is measured back from
                // the end of the loop. For example, with a loop of 6 and uvH2 0.05, U is 5.95/6
                // rather than a negative value.
                if (k == 0)
                {
                    uvx2 = (outerItWidth - uvH2) / outerItWidth;
                }
                // V is the profile length walked so far, divided by allWidth. At i == 0, point1
                // and point2 close the profile with V = 1 while point3 and point4 open it at 0.
                // For example, a square profile with four equal sides gives V of 0, 0.25, 0.5 and
                // 0.75.
                if (i == 0)
                {
                    uvList[point.point1] = new Vector2(uvx2, 1);
                    uvList[point.point2] = new Vector2(uvx1, 1);
                    uvList[point.point3] = new Vector2(uvx2, itwidth);
                    uvList[point.point4] = new Vector2(uvx1, itwidth);
                }
                else
                {
                    uvList[point.point1] = new Vector2(uvx2, itwidth);
                    uvList[point.point2] = new Vector2(uvx1, itwidth);
                    uvList[point.point3] = new Vector2(uvx2, itwidth);
                    uvList[point.point4] = new Vector2(uvx1, itwidth);
                }
                Vector2 p1 = section[i];
                Vector2 p2 = section[nextIndex];
                itwidth += (p2 - p1).magnitude / allWidth;
            }
        }
        // Each corner k and each profile segment i to i+1 (wrapping to 0) becomes one quad between
        // corner k and the next corner, split into two triangles. The slots chosen pick up the
        // vertex copies made above, and the total is 2 * outerPos.Count * section.Length
        // triangles.
        for (int k = 0; k < outerPos.Count; k++)
        {
            int nextIndex = (k + 1 == outerPos.Count) ? 0 : k + 1;
            for (int i = 0; i < section.Length; i++)
            {
                int offsetPoint1 = i + 1 == section.Length ? 0 : i + 1;
                triangles.AddRange(new int[3] { points[k * section.Length + i].point4,
                                                points[nextIndex * section.Length + i].point3,
                                                points[nextIndex * section.Length + offsetPoint1].point1});

                triangles.AddRange(new int[3] {points[nextIndex * section.Length+ offsetPoint1].point1,
                                               points[k * section.Length + offsetPoint1].point2,
                                               points[k * section.Length + i].point4});
            }
        }
        // Unity meshes default to a 16-bit index format, so the vertex count built above has to
        // stay under 65536.
        Mesh mesh = new Mesh
        {
            vertices = vertices.ToArray(),
            uv = uvList.ToArray(),
            triangles = triangles.ToArray(),
        };

        // Normals are averaged across triangles that share a vertex, so the index sharing set up
        // in the first loop decides which edges look creased.
        mesh.RecalculateNormals();

        return mesh;
    }
    /// <summary>
    /// 创建图片Mesh
    /// </summary>
    /// <param name="vertices"></param>
    /// <param name="lowPoint"></param>
    /// <param name="highPoint"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="centerPoint"></param>
    /// <returns></returns>
    public static Mesh CreatePictureMesh(List<Vector2> vertices, float lowPoint, float highPoint, float width, float height, bool centerPoint = true)
    {
        // If lowPoint equals highPoint, the method builds a flat polygon; otherwise it builds a
        // cap at highPoint plus side walls down to lowPoint. The planar UV maps -width/2..width/2
        // and -height/2..height/2 onto 0..1, so the outline should be centred on the origin.
        // centerPoint chooses between a fan around (0,0) and a fan from vertex 0.
        List<Vector3> pictureV = new List<Vector3>();
        List<Vector2> pictureUV = new List<Vector2>();
        List<int> pictureT = new List<int>();
        if (lowPoint == highPoint)
        {
            //如果图片只有一个层，说明它没有厚度，使用平面创建器即可
            float halfWidth = width * 0.5f;
            float halfHeight = height * 0.5f;
            for (int i = 0; i < vertices.Count; i++)
            {
                pictureV.Add(new Vector3(vertices[i].x, vertices[i].y, highPoint));
                // For example, with width 2, x = 0.5 gives U = (0.5 + 1) / 2 = 0.75.
                pictureUV.Add(new Vector2((vertices[i].x + halfWidth) / width, (vertices[i].y + halfHeight) / height));
            }
            if (centerPoint)
            {
                pictureV.Add(new Vector3(0, 0, highPoint));
                pictureUV.Add(new Vector2(0.5f, 0.5f));
            }
            if (centerPoint)
            {
                //中心点构成的图片
                int centerPointIndex = vertices.Count;
                // Each triangle is (i, i + 1, centre), and wrapping i + 1 to 0 closes the fan.
                for (int i = 0; i < vertices.Count; i++)
                {
                    pictureT.Add(i);
                    pictureT.Add(i + 1 == vertices.Count ? 0 : i + 1);
                    pictureT.Add(centerPointIndex);
                }
            }
            else
            {
                // i runs to Count - 2 and i + 2 wraps, giving triangles (0, 1, 2), (0, 2, 3) and
                // so on. A fan from vertex 0 covers only outlines that every point can see from
                // vertex 0, such as convex ones.
                for (int i = 0; i < vertices.Count - 1; i++)
                {
                    int offsetPoint = i + 1 == vertices.Count ? 0 : i + 1;
                    int offsetPoint1 = i + 2 >= vertices.Count ? i + 2 - vertices.Count : i + 2;
                    pictureT.Add(0);
                    pictureT.Add(offsetPoint);
                    pictureT.Add(offsetPoint1);
                }
            }
        }
        else
        {
            float halfWidth = width * 0.5f;
            float halfHeight = height * 0.5f;
            //如果图片有厚度，说明只需要考虑侧面即可
            for (int i = 0; i < vertices.Count; i++)
            {
                // Each outline point gets four copies starting at i * 4. Slot 0 serves the cap,
                // slot 1 the top of the walls, slot 2 the bottom of the wall leaving the point,
                // and slot 3 the bottom of the wall arriving at it.
                pictureV.Add(new Vector3(vertices[i].x, vertices[i].y, highPoint));
                pictureV.Add(new Vector3(vertices[i].x, vertices[i].y, highPoint));
                pictureV.Add(new Vector3(vertices[i].x, vertices[i].y, lowPoint));
                pictureV.Add(new Vector3(vertices[i].x, vertices[i].y, lowPoint));
            }
            if (centerPoint) pictureV.Add(new Vector3(0, 0, highPoint));
            for (int offsetIndex = 0; offsetIndex < vertices.Count; offsetIndex++)
            {
                int index = offsetIndex * 4;
                int nextIndex = offsetIndex * 4 == (vertices.Count - 1) * 4 ? 0 : offsetIndex * 4 + 4;
                int preIndex = offsetIndex == 0 ? (vertices.Count - 1) * 4 : (offsetIndex - 1) * 4;
                //UpUV 这里反过来了，本来上的uv是第二个的
                pictureUV.Add(new Vector2((pictureV[index].x + halfWidth) / width, (pictureV[index].y + halfHeight) / height));
                pictureUV.Add(new Vector2((pictureV[index].x + halfWidth) / width, (pictureV[index].y + halfHeight) / height));
                // Slot 2 takes the planar UV of the point pushed (highPoint - lowPoint) away at a
                // right angle to the leaving edge, so the wall unfolds flat beside the picture and
                // the texture runs on over the edge. A -90 degree rotation maps (x, y) to (y, -x).
                // For example, an edge (1, 0) with depth 0.02 gives an offset of (0, -0.02).
                float resultAngle = -90 * Mathf.Deg2Rad;
                Vector2 newV2 = new Vector2(pictureV[nextIndex].x - pictureV[index].x, pictureV[nextIndex].y - pictureV[index].y);
                newV2 = (highPoint - lowPoint) * newV2.normalized;
                newV2 = new Vector2(newV2.x * Mathf.Cos(resultAngle) - newV2.y * Mathf.Sin(resultAngle), newV2.x * Mathf.Sin(resultAngle) + newV2.y * Mathf.Cos(resultAngle));
                pictureUV.Add(new Vector2((pictureV[index].x + newV2.x + halfWidth) / width, (pictureV[index].y + newV2.y + halfHeight) / height));
                //LeftUV 这里反过来了，本来上的uv是第二个的
                newV2 = new Vector2(pictureV[preIndex].x - pictureV[index].x, pictureV[preIndex].y - pictureV[index].y);
                newV2 = (highPoint - lowPoint) * newV2.normalized;
                // Here the edge vector points back to the previous point, so rotating it +90
                // degrees lands on the same side of that wall as the previous point's slot 2, and
                // the wall quad unfolds as a rectangle.
                resultAngle = 90 * Mathf.Deg2Rad;
                newV2 = new Vector2(newV2.x * Mathf.Cos(resultAngle) - newV2.y * Mathf.Sin(resultAngle), newV2.x * Mathf.Sin(resultAngle) + newV2.y * Mathf.Cos(resultAngle));
                pictureUV.Add(new Vector2((pictureV[index].x + newV2.x + halfWidth) / width, (pictureV[index].y + newV2.y + halfHeight) / height));
            }
            // The centre vertex and its UV are both appended last, so they share index
            // pictureV.Count - 1.
            if (centerPoint) pictureUV.Add(new Vector2(0.5f, 0.5f));
            if (centerPoint)
            {
                //中心点构成的图片
                int centerPointIndex = pictureV.Count - 1;
                // Each edge adds a cap triangle (slot 0, next slot 0, centre) and a wall quad
                // built from slots 1 and 2 at i and slots 3 and 1 at the next point.
                for (int i = 0; i < vertices.Count; i++)
                {
                    int index1 = i * 4;
                    int index2 = (i + 1 == vertices.Count ? 0 : (i + 1) * 4);
                    pictureT.Add(index1);
                    pictureT.Add(index2);
                    pictureT.Add(centerPointIndex);
                    pictureT.Add(index1 + 1);
                    pictureT.Add(index1 + 2);
                    pictureT.Add(index2 + 3);
                    pictureT.Add(index1 + 1);
                    pictureT.Add(index2 + 3);
                    pictureT.Add(index2 + 1);
                }
            }
            else
            {
                for (int i = 0; i < vertices.Count; i++)
                {
                    int index1 = i * 4;
                    int index2 = (i + 1 == vertices.Count ? 0 : (i + 1) * 4);
                    int index3 = i + 2 >= vertices.Count ? (i + 2 - vertices.Count) * 4 : (i + 2) * 4;
                    // The cap fans from slot 0 of the first point and skips the last edge, but
                    // every edge still gets its wall quad.
                    if (i < vertices.Count - 1)
                    {
                        pictureT.Add(0);
                        pictureT.Add(index2);
                        pictureT.Add(index3);
                    }
                    pictureT.Add(index1 + 1);
                    pictureT.Add(index1 + 2);
                    pictureT.Add(index2 + 3);
                    pictureT.Add(index1 + 1);
                    pictureT.Add(index2 + 3);
                    pictureT.Add(index2 + 1);
                }
            }
        }
        Mesh mesh = new Mesh
        {
            vertices = pictureV.ToArray(),
            uv = pictureUV.ToArray(),
            triangles = pictureT.ToArray(),
        };

        mesh.RecalculateNormals();
        return mesh;
    }
    /// <summary>
    /// 创建内纸板
    /// </summary>
    /// <param name="innerPos"></param>
    /// <param name="outerPos"></param>
    /// <param name="highPoint"></param>
    /// <param name="thick"></param>
    /// <returns></returns>
    public static Mesh CreateCardboardMesh(List<Vector2> innerPos, List<Vector2> outerPos, float highPoint, float thick)
    {
        // This builds the mat ring between the inner opening and the outer outline at highPoint.
        // When thick is non-zero it also builds a wall along the opening from highPoint up to
        // highPoint + thick. innerPos and outerPos must pair corners by index and have equal
        // counts.
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();
        // The bounds start at 0, so minX and minY never end above 0; the UVs below read only minX
        // and minY.
        float maxX = 0, minX = 0, maxY = 0, minY = 0;
        if (thick == 0)
        {
            for (int i = 0; i < innerPos.Count; i++)
            {
                // Slots 0 and 1 are inner copies and slot 2 is the outer point. The ring quad from
                // corner i uses slot 1 at i and slot 0 at the next corner.
                vertices.Add(new Vector3(innerPos[i].x, innerPos[i].y, highPoint));
                vertices.Add(new Vector3(innerPos[i].x, innerPos[i].y, highPoint));
                vertices.Add(new Vector3(outerPos[i].x, outerPos[i].y, highPoint));
                if (outerPos[i].x < minX)
                    minX = outerPos[i].x;
                if (outerPos[i].x > maxX)
                    maxX = outerPos[i].x;
                if (outerPos[i].y < minY)
                    minY = outerPos[i].y;
                if (outerPos[i].y > maxY)
                    maxY = outerPos[i].y;
            }
            for (int i = 0; i < innerPos.Count; i++)
            {
                // Dividing by 0.5 repeats the texture once per 0.5 units from the minimum corner.
                // For example, minX -0.3 and x 0.2 give U = 1.0.
                uv.Add(new Vector2((innerPos[i].x - minX) / 0.5f, (innerPos[i].y - minY) / 0.5f));
                uv.Add(new Vector2((innerPos[i].x - minX) / 0.5f, (innerPos[i].y - minY) / 0.5f));
                uv.Add(new Vector2((outerPos[i].x - minX) / 0.5f, (outerPos[i].y - minY) / 0.5f));
            }
            for (int i = 0; i < innerPos.Count; i++)
            {
                int index = i * 3;
                int nextIndex = i + 1 == innerPos.Count ? 0 : (i + 1) * 3;
                // The two triangles are (inner i, outer i, outer next) and (inner i, outer next,
                // inner next).
                triangles.Add(index + 1);
                triangles.Add(index + 2);
                triangles.Add(nextIndex + 2);
                triangles.Add(index + 1);
                triangles.Add(nextIndex + 2);
                triangles.Add(nextIndex);
            }
        }
        else
        {
            for (int i = 0; i < innerPos.Count; i++)
            {
                // Slots 0 to 2 match the flat case, slot 3 is the inner point at highPoint, and
                // slot 4 is the inner point lifted by thick.
                vertices.Add(new Vector3(innerPos[i].x, innerPos[i].y, highPoint));
                vertices.Add(new Vector3(innerPos[i].x, innerPos[i].y, highPoint));
                vertices.Add(new Vector3(outerPos[i].x, outerPos[i].y, highPoint));
                vertices.Add(new Vector3(innerPos[i].x, innerPos[i].y, highPoint));
                vertices.Add(new Vector3(innerPos[i].x, innerPos[i].y, highPoint + thick));
                if (outerPos[i].x < minX)
                    minX = outerPos[i].x;
                if (outerPos[i].x > maxX)
                    maxX = outerPos[i].x;
                if (outerPos[i].y < minY)
                    minY = outerPos[i].y;
                if (outerPos[i].y > maxY)
                    maxY = outerPos[i].y;
            }
            for (int i = 0; i < innerPos.Count; i++)
            {
                uv.Add(new Vector2((innerPos[i].x - minX) / 0.5f, (innerPos[i].y - minY) / 0.5f));
                uv.Add(new Vector2((innerPos[i].x - minX) / 0.5f, (innerPos[i].y - minY) / 0.5f));
                uv.Add(new Vector2((outerPos[i].x - minX) / 0.5f, (outerPos[i].y - minY) / 0.5f));
                // Every corner's wall bottom gets (0,0) and its top gets (1,1), so the wall's UV
                // changes only from bottom to top.
                uv.Add(new Vector2(0, 0));
                uv.Add(new Vector2(1, 1));
            }
            for (int i = 0; i < innerPos.Count; i++)
            {
                int index = i * 5;
                int nextIndex = i + 1 == innerPos.Count ? 0 : (i + 1) * 5;
                triangles.Add(index + 1);
                triangles.Add(index + 2);
                triangles.Add(nextIndex + 2);
                triangles.Add(index + 1);
                triangles.Add(nextIndex + 2);
                triangles.Add(nextIndex);

                // The wall quad joins slots 3 and 4 at corner i with the same slots at the next
                // corner.
                triangles.Add(index + 3);
                triangles.Add(nextIndex + 3);
                triangles.Add(nextIndex + 4);
                triangles.Add(index + 3);
                triangles.Add(nextIndex + 4);
                triangles.Add(index + 4);
            }
        }
        Mesh mesh = new Mesh
        {
            vertices = vertices.ToArray(),
            uv = uv.ToArray(),
            triangles = triangles.ToArray(),
        };

        mesh.RecalculateNormals();
        return mesh;

    }
    /// <summary>
    /// 创建背板
    /// </summary>
    /// <param name="vertices"></param>
    /// <param name="lowPoint"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="centerPoint"></param>
    /// <returns></returns>
    public static Mesh CreateBackMesh(List<Vector2> vertices, float lowPoint, float width, float height, bool centerPoint = true)
    {
        // This builds a flat polygon at lowPoint, using the same origin-centred planar UV as the
        // picture.
        List<Vector3> backV = new List<Vector3>();
        List<Vector2> backUV = new List<Vector2>();
        List<int> backT = new List<int>();
        float halfWidth = width * 0.5f;
        float halfHeight = height * 0.5f;
        for (int i = 0; i < vertices.Count; i++)
        {
            backV.Add(new Vector3(vertices[i].x, vertices[i].y, lowPoint));
            backUV.Add(new Vector2((vertices[i].x + halfWidth) / width, (vertices[i].y + halfHeight) / height));
        }
        if (centerPoint)
        {
            backV.Add(new Vector3(0, 0, lowPoint));
            backUV.Add(new Vector2(0.5f, 0.5f));
        }
        if (centerPoint)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                // (centre, i + 1, i) reverses the picture's (i, i + 1, centre) winding, so the
                // back faces the other way along Z.
                backT.Add(vertices.Count);
                backT.Add(i + 1 == vertices.Count ? 0 : i + 1);
                backT.Add(i);
            }
        }
        else
        {
            for (int i = 0; i < vertices.Count - 1; i++)
            {
                int offsetPoint = i + 1 == vertices.Count ? 0 : i + 1;
                int offsetPoint1 = i + 2 >= vertices.Count ? i + 2 - vertices.Count : i + 2;
                // This is the same fan from vertex 0 as the flat picture, wound the reverse way.
                backT.Add(offsetPoint1);
                backT.Add(offsetPoint);
                backT.Add(0);
            }
        }
        Mesh mesh = new Mesh
        {
            vertices = backV.ToArray(),
            uv = backUV.ToArray(),
            triangles = backT.ToArray(),
        };

        mesh.RecalculateNormals();
        return mesh;
    }
    /// <summary>
    /// 创建阴影Mesh
    /// </summary>
    /// <param name="outerPos"></param>
    /// <param name="height"></param>
    /// <param name="thick"></param>
    /// <returns></returns>
    public static Mesh CreateShadow(List<Vector2> outerPos, float height, float thick)
    {
        // Every outline point gets a vertex at z = 0 and a second vertex where the line from the
        // light through that point, moved to z = -thick, meets the z = 0 plane. The light sits at
        // x = 0, y = height * 0.5 + 0.168, z = -thick - 0.4.
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();
        Vector3 lightPoint = new Vector3(0, height * 0.5f + 0.168f, -thick - 0.4f);
        for (int i = 0; i < outerPos.Count; i++)
        {
            vertices.Add(outerPos[i]);
            // U alternates between 0.05 and 0.95 by outline index. V runs from 0 at the outline to
            // 0.95 at the projected edge.
            uv.Add(new Vector2(i % 2 == 0 ? 0.05f : 0.95f, 0));
            Vector3 projectedPoint = GetIntersectWithLineAndPlane(lightPoint, new Vector3(outerPos[i].x, outerPos[i].y, -thick) - lightPoint, new Vector3(0, 0, -1), Vector3.zero);
            vertices.Add(projectedPoint);
            uv.Add(new Vector2(i % 2 == 0 ? 0.05f : 0.95f, 0.95f));
        }
        for (int i = 0; i < outerPos.Count; i++)
        {
            int nextIndex = i + 1 == outerPos.Count ? 0 : i + 1;
            int p1Index = i * 2;
            int p2Index = i * 2 + 1;
            int p3Index = nextIndex * 2 + 1;
            // Each edge offers two triangles. Their points are flattened to z = 0, so Set3Points
            // yields a normal along plus or minus Z. A triangle is kept only when that normal
            // equals (0, 0, -1) exactly, so triangles wound the other way are dropped.
            Vector3 p1 = new Vector3(vertices[p1Index].x, vertices[p1Index].y, 0);
            Vector3 p2 = new Vector3(vertices[p2Index].x, vertices[p2Index].y, 0);
            Vector3 p3 = new Vector3(vertices[p3Index].x, vertices[p3Index].y, 0);
            Plane plane = new Plane();
            plane.Set3Points(p1, p2, p3);
            if (plane.normal.Equals(new Vector3(0, 0, -1)))
            {
                triangles.Add(p1Index);
                triangles.Add(p2Index);
                triangles.Add(p3Index);
            }
            p1Index = i * 2;
            p2Index = nextIndex * 2 + 1;
            p3Index = nextIndex * 2;
            p1 = new Vector3(vertices[p1Index].x, vertices[p1Index].y, 0);
            p2 = new Vector3(vertices[p2Index].x, vertices[p2Index].y, 0);
            p3 = new Vector3(vertices[p3Index].x, vertices[p3Index].y, 0);
            plane = new Plane();
            plane.Set3Points(p1, p2, p3);

            if (plane.normal.Equals(new Vector3(0, 0, -1)))
            {
                triangles.Add(p1Index);
                triangles.Add(p2Index);
                triangles.Add(p3Index);
            }

        }
        Mesh mesh = new Mesh
        {
            vertices = vertices.ToArray(),
            uv = uv.ToArray(),
            triangles = triangles.ToArray(),
        };
        mesh.RecalculateNormals();
        return mesh;
    }
    /// <summary>
    /// 获取直线和平面的交点
    /// </summary>
    /// <param name="point"></param>
    /// <param name="direct"></param>
    /// <param name="planeNormal"></param>
    /// <param name="planePoint"></param>
    /// <returns></returns>
    private static Vector3 GetIntersectWithLineAndPlane(Vector3 point, Vector3 direct, Vector3 planeNormal, Vector3 planePoint)
    {
        // d is the distance along the unit direction to the plane: the plane's offset from point,
        // projected on the normal, divided by the direction's component along that normal. For
        // example, point (0,0,-1), direction (0,0,1) and a plane through the origin with normal
        // (0,0,-1) give d = -1/-1 = 1 and the result (0,0,0). A line parallel to the plane makes
        // the divisor zero.
        float d = Vector3.Dot(planePoint - point, planeNormal) / Vector3.Dot(direct.normalized, planeNormal);
        return d * direct.normalized + point;
    }

}
