using System.Drawing;
using EvreRex.Common.Drawing;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Draws a bitmap at a constant opacity, from 0 (invisible) to 255 (opaque)
	/// </summary>
	internal static class ImageDrawer
	{
		public static void DrawImageTransparent(Graphics g, Bitmap bmp, byte opacity, int x, int y)
		{
			BmGraphics.DrawAlpha(g, bmp, opacity, x, y);
		}
	}
}
