/// <summary>
/// Contract with one parameterless Refresh method that returns nothing to callers.
/// </summary>
internal interface IRedrawable
{
    void Refresh();
}
