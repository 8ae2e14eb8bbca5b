/// <summary>
/// Caret steps over an ItemLayout for ScrollInputHandler. SelectionStart and SelectionEnd are the
/// two drag handles (start and end of the selection); each step moves the selection's value and the
/// handle standing on it. MoveLeft and MoveRight step one character back and forward, MoveUp and
/// MoveDown one paragraph up and down, MoveEnd to the end of the paragraph.
/// </summary>
internal sealed class ScrollActions
{
    private readonly ItemLayout doc;
    private readonly SelectionModel selection;

    public ScrollActions(ItemLayout doc, SelectionModel selection, ItemPosition start, ItemPosition end)
    {
        this.doc = doc;
        this.selection = selection;
        SelectionStart = start;
        SelectionEnd = end;
    }

    public ItemPosition SelectionStart { get; private set; }

    public ItemPosition SelectionEnd { get; private set; }

    public void MoveLeft()
    {
        MoveTo(selection.Value.Row, selection.Value.Column - 1);
    }

    public void MoveRight()
    {
        MoveTo(selection.Value.Row, selection.Value.Column + 1);
    }

    public void MoveUp()
    {
        MoveTo(selection.Value.Row - 1, selection.Value.Column);
    }

    public void MoveDown()
    {
        MoveTo(selection.Value.Row + 1, selection.Value.Column);
    }

    public void MoveEnd()
    {
        MoveTo(selection.Value.Row, int.MaxValue);
    }

    private void MoveTo(int row, int column)
    {
        row = System.Math.Max(0, System.Math.Min(doc.Paragraphs.Count - 1, row));
        column = System.Math.Max(0, System.Math.Min(doc.Paragraphs[row].Text.Length, column));
        ItemPosition old = selection.Value;
        selection.Value = new ItemPosition(row, column);
        if (SelectionStart.Equals(old))
            SelectionStart = selection.Value;
        else if (SelectionEnd.Equals(old))
            SelectionEnd = selection.Value;
    }
}
