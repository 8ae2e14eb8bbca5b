/// <summary>
/// Contract with one parameterless callback that a host receives on cursor changes.
/// </summary>
internal interface IBaseHost
{
    void OnCursorChanged();
}
