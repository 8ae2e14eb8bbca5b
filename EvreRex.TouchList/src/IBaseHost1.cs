/// <summary>
/// Host side that is told whenever the cursor changes.
/// </summary>
internal interface IBaseHost1
{
    void OnCursorChanged();
}
