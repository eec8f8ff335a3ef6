/// <summary>
/// The four vertex indices of one profile point at a frame corner (see MeshBuilder).
/// </summary>
public class Point4
{
    public int point1;
    public int point2;
    public int point3;
    public int point4;
}
