using System.Drawing;
using System.Windows.Forms;
using EvreRex.ProgressBar;
using Xunit;
using ProgressBar = EvreRex.ProgressBar.ProgressBar;

public class ProgressBarTests
{
    // A 200 x 24 bar on a white form, filled red and empty blue (which makes its theme Custom).
    private static ProgressBar ShowBar(Form form)
    {
        ProgressBar bar = new ProgressBar();
        bar.Bounds = new Rectangle(0, 0, 200, 24);
        bar.GradientColors.SetColor(Color.Red, Color.Red, Color.Red, Color.Red);
        bar.GradientColorsEmpty.SetColor(Color.Blue, Color.Blue, Color.Blue, Color.Blue);
        form.BackColor = Color.White;
        form.Controls.Add(bar);
        form.Show();
        return bar;
    }

    private static Bitmap Render(Control bar)
    {
        Bitmap bmp = new Bitmap(bar.Width, bar.Height);
        bar.DrawToBitmap(bmp, new Rectangle(0, 0, bar.Width, bar.Height));
        return bmp;
    }

    private static int Count(Bitmap bmp, Color c, int x0, int x1)
    {
        int n = 0;
        for (int x = x0; x < x1; x++)
            for (int y = 0; y < bmp.Height; y++)
                if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb())
                    n++;
        return n;
    }

    [Fact]
    public void DrawsFillTitleAndEmptyPartAtValue()
    {
        using (Form form = new Form())
        {
            ProgressBar bar = ShowBar(form);
            bar.Value = 50;
            bar.Font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
            bar.Title = "MMMMMMMM";
            bar.ForeColor = Color.Lime;
            bar.ForeColorEmpty = Color.Yellow;

            Assert.Equal(ColorThemes.Custom, bar.ColorTheme);
            using (Bitmap bmp = Render(bar))
            {
                Color filled = bmp.GetPixel(20, 2), empty = bmp.GetPixel(180, 2);
                Assert.True(filled.R > 150 && filled.B < 100, "filled " + filled);
                Assert.True(empty.B > 150 && empty.R < 100, "empty " + empty);
                Assert.True(Count(bmp, Color.Lime, 0, 99) > 0);
                Assert.Equal(0, Count(bmp, Color.Yellow, 0, 99));
                Assert.True(Count(bmp, Color.Yellow, 102, 200) > 0);
                Assert.Equal(0, Count(bmp, Color.Lime, 102, 200));
            }
        }
    }

    [Fact]
    public void ThemesSetTheInksAndCustomKeepsTheUsersColours()
    {
        using (ProgressBar bar = new ProgressBar())
        {
            Color green = bar.GradientColors.Color1, border = bar.BorderColor;
            bar.ColorTheme = ColorThemes.Blue;
            Assert.NotEqual(green, bar.GradientColors.Color1);
            bar.ColorTheme = ColorThemes.Green;
            Assert.Equal(green, bar.GradientColors.Color1);
            Assert.Equal(border, bar.BorderColor);

            bar.GradientColorsEmpty.Color3 = Color.Purple;
            Assert.Equal(ColorThemes.Custom, bar.ColorTheme);
            Assert.Equal(Color.Purple, bar.GradientColorsEmpty.Color3);
            Assert.Equal(green, bar.GradientColors.Color1);

            bar.ColorTheme = ColorThemes.Red;
            Assert.NotEqual(Color.Purple, bar.GradientColorsEmpty.Color3);
        }
    }

    [Fact]
    public void IgnoresMaximumNotAboveMinimumAndNegativeMinimum()
    {
        using (ProgressBar bar = new ProgressBar())
        {
            bar.Minimum = 10;
            bar.Maximum = 10;
            bar.Minimum = -1;
            Assert.Equal(10, bar.Minimum);
            Assert.Equal(100, bar.Maximum);
        }
    }

    [Fact]
    public void BorderAndTitleChangesRedrawTheCachedBar()
    {
        using (Form form = new Form())
        {
            ProgressBar bar = ShowBar(form);
            bar.Value = 100;
            Render(bar).Dispose();

            bar.BorderColor = Color.Lime;
            bar.Font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
            bar.ForeColor = Color.Yellow;
            using (Bitmap bmp = Render(bar))
            {
                Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(100, 0).ToArgb());
                Assert.True(Count(bmp, Color.Yellow, 0, 200) > 0);
            }
        }
    }

    [Fact]
    public void OpacityBlendsTheBarOverItsParent()
    {
        using (Form form = new Form())
        {
            ProgressBar bar = ShowBar(form);
            bar.Value = 100;
            int opaque;
            using (Bitmap bmp = Render(bar))
                opaque = bmp.GetPixel(10, 2).G;
            bar.Opacity = 50;
            using (Bitmap bmp = Render(bar))
                Assert.True(bmp.GetPixel(10, 2).G > opaque + 60);
        }
    }

    [Fact]
    public void DrawsAtThreePixelsHigh()
    {
        using (Form form = new Form())
        {
            ProgressBar bar = ShowBar(form);
            bar.Height = 3;
            bar.Value = 50;
            // Inside the border only one row is left: its bottom half gets the fill colours.
            using (Bitmap bmp = Render(bar))
            {
                Color filled = bmp.GetPixel(20, 1), empty = bmp.GetPixel(180, 1);
                Assert.True(filled.R > 150 && filled.B < 100, "filled " + filled);
                Assert.True(empty.B > 150 && empty.R < 100, "empty " + empty);
            }
        }
    }
}
