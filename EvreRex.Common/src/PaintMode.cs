namespace EvreRex.Common
{
    /// <summary>
    /// How a BackgroundPainter reaches the screen on Windows CE
    /// </summary>
    public enum PaintMode
    {
        WindowsCE,
        OnPaintEvent
    }
}
