using System;
using System.Drawing;
using EvreRex.Common.Drawing;

namespace EvreRex.Common
{
    /// <summary>
    /// Painter of control backgrounds: a rounded rectangle filled with an InkColor gradient and
    /// framed by a border. WinCESettings.DisableGdiPlus is kept here.
    /// </summary>
    public class BackgroundPainter : IDisposable
    {
        private PaintMode m_PaintMode;

        /// <summary>
        /// True to fill shapes without GDI+ (hard edges, no smoothing)
        /// </summary>
        public static bool DisableGdiPlus { get; set; }

        /// <summary>
        /// Chooses how the Windows CE painter reaches the screen; the managed painter draws the
        /// same way in every mode.
        /// </summary>
        public void SetPaintMode(PaintMode mode)
        {
            m_PaintMode = mode;
        }

        /// <summary>
        /// Same as SetPaintMode
        /// </summary>
        public void SetDrawMode(PaintMode mode)
        {
            SetPaintMode(mode);
        }

        /// <summary>
        /// Fills the rounded area top to bottom with the ink's gradient and draws its border.
        /// </summary>
        public void DrawBackgroundArea(Graphics g, Rectangle area, int radius, InkColor ink, Color borderColor, float borderWidth)
        {
            RoundedBorderPainter.DrawInkRoundedBorder(g, area, radius, ink, borderColor, borderWidth);
        }

        /// <summary>
        /// Same as DrawBackgroundArea; the radius is truncated to whole pixels.
        /// </summary>
        public void DrawButton4Bound(Graphics g, Rectangle area, float radius, InkColor ink, Color borderColor, float borderWidth)
        {
            DrawBackgroundArea(g, area, (int)radius, ink, borderColor, borderWidth);
        }

        /// <summary>
        /// The managed painter keeps no drawing objects between calls, so there is nothing to release.
        /// </summary>
        public void DisposeTransparencyDrawer()
        {
        }

        public void Dispose()
        {
            DisposeTransparencyDrawer();
        }
    }
}
