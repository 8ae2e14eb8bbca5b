using System.Drawing;
using EvreRex.Common.Drawing;
using EvreRex.TextViewer;
using Xunit;

public class CommonTests
{
    [Fact]
    public void RoundedShapeWiderThanTallStaysInsideItsBounds()
    {
        using (Bitmap bmp = new Bitmap(60, 40))
        using (Graphics g = Graphics.FromImage(bmp))
        using (ShapeRenderer renderer = new ShapeRenderer())
        {
            g.Clear(Color.White);
            // A 40 x 10 area whose radius of 25 is more than half of either side.
            InkColor red = new InkColor(Color.Red, Color.Empty, Color.Empty, Color.Red);
            renderer.DrawGradientOval(g, new Rectangle(0, 0, 40, 10), 25, red, Color.Transparent, 0, GradientFillDirection.TopToBottom);

            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(20, 5).ToArgb());
            for (int y = 12; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(x, y).ToArgb());
        }
    }
}
