/// <summary>
/// A character position in an ItemLayout: paragraph (Row) and character index (Column).
/// </summary>
internal struct ItemPosition
{
    public int Row;
    public int Column;

    public ItemPosition(int row, int column)
    {
        Row = row;
        Column = column;
    }
}
