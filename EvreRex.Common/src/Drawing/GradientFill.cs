using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvreRex.Common.Drawing
{
    /// <summary>
    /// Fills a rectangle with a two-colour linear gradient (the managed form of the GradientFill call).
    /// </summary>
    public sealed class GradientFill
    {
        /// <summary>
        /// The way the colour runs across the rectangle
        /// </summary>
        public enum FillDirection
        {
            /// <summary>
            /// The colour runs from the left edge to the right edge; every row is the same.
            /// </summary>
            LeftToRight,
            /// <summary>
            /// The colour runs from the top edge to the bottom edge.
            /// </summary>
            TopToBottom,
            /// <summary>
            /// Same as LeftToRight: filled row by row, from top to bottom.
            /// </summary>
            ByRowsFromTopToBottom = LeftToRight,
            /// <summary>
            /// Same as LeftToRight.
            /// </summary>
            Left = LeftToRight
        }

        /// <summary>
        /// Fills the rectangle from startColor to endColor. An empty rectangle draws nothing.
        /// </summary>
        public static void Fill(Graphics gx, Rectangle rc, Color startColor, Color endColor, FillDirection fillDir)
        {
            if (rc.Width <= 0 || rc.Height <= 0)
            {
                return;
            }

            LinearGradientMode mode = fillDir == FillDirection.TopToBottom ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal;
            using (LinearGradientBrush brush = new LinearGradientBrush(rc, startColor, endColor, mode))
            {
                // Flipped tiling keeps the first row or column from taking the end colour.
                brush.WrapMode = WrapMode.TileFlipXY;
                gx.FillRectangle(brush, rc);
            }
        }
    }
}
