using System.Drawing;
using System.Drawing.Imaging;

namespace EvreRex.Common.Drawing
{
    /// <summary>
    /// Bitmap drawing helpers
    /// </summary>
    public static class BmGraphics
    {
        /// <summary>
        /// Draws the bitmap at (x, y) with a constant alpha, from 0 (invisible) to 255 (opaque).
        /// </summary>
        public static void DrawAlpha(Graphics gx, Bitmap bmp, byte alpha, int x, int y)
        {
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix33 = alpha / 255f;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                gx.DrawImage(bmp, new Rectangle(x, y, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }
}
