/// <summary>
/// What a TableManager node is in a layout: the table, a row, a column, a spacing border shared
/// by its neighbours, a border of fixed size, or a framed picture.
/// </summary>
public enum BlockStyle
{
    Table,
    Row,
    Col,
    PublicBorder,
    FixedBorder,
    Frame
}
