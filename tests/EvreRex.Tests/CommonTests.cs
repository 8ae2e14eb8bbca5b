using System.ComponentModel;
using System.Drawing;
using EvreRex.Common;
using EvreRex.Common.Drawing;
using EvreRex.TextViewer;
using Xunit;

public class CommonTests
{
    [Fact]
    public void ReplacingAnImageInTheListHooksTheNewOneAndDisposesTheOld()
    {
        using (PngImageList list = new PngImageList())
        {
            PngImage oldImage = new PngImage(), newImage = new PngImage();
            bool disposed = false;
            oldImage.Disposed += delegate { disposed = true; };
            list.Images.Add(oldImage);
            string changed = null;
            list.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e) { changed = e.PropertyName; };

            list.Images[0] = newImage;
            Assert.True(disposed);
            Assert.NotNull(changed);

            changed = null;
            newImage.UseColorKey = true;
            Assert.Equal("PropChangedCollection.Image.UseColorKey", changed);
        }
    }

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
