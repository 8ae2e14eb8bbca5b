namespace EvreRex.Common.Drawing
{
    /// <summary>
    /// Edge smoothing for DrawingHelper; the values are those of System.Drawing.Drawing2D.SmoothingMode.
    /// </summary>
    public enum SmoothingMode
    {
        Default = 0,
        HighQuality = 2,
        AntiAlias = 4,
        // The name the GDI+ flat API gives Default, as ShapeRenderer writes it.
        SmoothingModeDefault = Default
    }
}
