using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using EvreRex.Common.Environment;

namespace EvreRex.Common.Drawing
{
    /// <summary>
    /// Draws rounded rectangles filled with an InkColor gradient.
    /// </summary>
    public class DrawingHelper : IDisposable
    {
        private SmoothingMode m_SmoothingMode = SmoothingMode.Default;

        /// <summary>
        /// Sets the edge smoothing of the shapes drawn next
        /// </summary>
        public void SetSmoothingMode(SmoothingMode mode)
        {
            m_SmoothingMode = mode;
        }

        /// <summary>
        /// Fills a rectangle with rounded corners and draws its border. With Color2 and Color3 set,
        /// the first half runs Color1 to Color2 and the second half Color3 to Color4; otherwise the
        /// fill runs Color1 to Color4. An empty border colour or width draws no border.
        /// </summary>
        public void FillRoundedRect(Graphics g, Rectangle r, float radius, InkColor fill, Color border, float borderWidth, GradientFillDirection direction)
        {
            if (r.Width <= 0 || r.Height <= 0)
            {
                return;
            }

            System.Drawing.Drawing2D.SmoothingMode previous = g.SmoothingMode;
            // Without GDI+ shapes get hard edges, e.g. over a colour-key background.
            g.SmoothingMode = WinCESettings.DisableGdiPlus ? System.Drawing.Drawing2D.SmoothingMode.None : (System.Drawing.Drawing2D.SmoothingMode)m_SmoothingMode;
            using (GraphicsPath path = CreateRoundedPath(r, radius))
            using (LinearGradientBrush brush = new LinearGradientBrush(r, fill.Color1, fill.Color4, GetAngle(direction)))
            {
                brush.WrapMode = WrapMode.TileFlipXY;
                if (!fill.Color2.IsEmpty && !fill.Color3.IsEmpty)
                {
                    ColorBlend blend = new ColorBlend(4);
                    blend.Colors = new Color[] { fill.Color1, fill.Color2, fill.Color3, fill.Color4 };
                    blend.Positions = new float[] { 0f, 0.5f, 0.5f, 1f };
                    brush.InterpolationColors = blend;
                }

                g.FillPath(brush, path);
                if (!border.IsEmpty && borderWidth > 0)
                {
                    using (Pen pen = new Pen(border, borderWidth))
                    {
                        g.DrawPath(pen, path);
                    }
                }
            }
            g.SmoothingMode = previous;
        }

        private static float GetAngle(GradientFillDirection direction)
        {
            switch (direction)
            {
                case GradientFillDirection.TopToBottom:
                    return 90f;
                case GradientFillDirection.BottomToTop:
                    return 270f;
                default:
                    return 0f;
            }
        }

        private static GraphicsPath CreateRoundedPath(Rectangle r, float radius)
        {
            GraphicsPath path = new GraphicsPath();
            float d = Math.Min(2 * radius, Math.Min(r.Width, r.Height));
            if (d <= 0)
            {
                path.AddRectangle(r);
                return path;
            }

            path.AddArc(r.X, r.Y, d, d, 180, 90);
            path.AddArc(r.Right - d, r.Y, d, d, 270, 90);
            path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
            path.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// The helper holds no drawing objects between calls.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
