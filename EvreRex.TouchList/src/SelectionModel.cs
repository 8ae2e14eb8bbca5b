/// <summary>
/// The caret position being dragged.
/// </summary>
internal sealed class SelectionModel
{
    public ItemPosition Value;
}
