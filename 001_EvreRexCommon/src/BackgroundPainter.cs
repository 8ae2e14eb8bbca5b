namespace EvreRex.Common
{
    /// <summary>
    /// Painter of control backgrounds. WinCESettings.DisableGdiPlus is kept here.
    /// </summary>
    public class BackgroundPainter
    {
        /// <summary>
        /// True to fill shapes without GDI+ (hard edges, no smoothing)
        /// </summary>
        public static bool DisableGdiPlus { get; set; }
    }
}
