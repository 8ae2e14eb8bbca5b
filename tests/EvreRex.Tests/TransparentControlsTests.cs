using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using EvreRex.Common;
using EvreRex.Common.Drawing;
using EvreRex.TransparentControls;
using Xunit;

public class TransparentControlsTests
{
    // A transparent PNG of size x size with a filled circle of the colour.
    private static byte[] Circle(Color color, int size)
    {
        using (Bitmap bmp = new Bitmap(size, size, PixelFormat.Format32bppArgb))
        using (MemoryStream stream = new MemoryStream())
        {
            using (Graphics g = Graphics.FromImage(bmp))
            using (SolidBrush brush = new SolidBrush(color))
                g.FillEllipse(brush, 0, 0, size, size);
            bmp.Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }
    }

    private static Bitmap Plain(Color color, int width, int height)
    {
        Bitmap bmp = new Bitmap(width, height);
        using (Graphics g = Graphics.FromImage(bmp))
            g.Clear(color);
        return bmp;
    }

    private static Color Pixel(Control control, int x, int y)
    {
        using (Bitmap bmp = new Bitmap(control.Width, control.Height))
        {
            control.DrawToBitmap(bmp, new Rectangle(0, 0, control.Width, control.Height));
            return bmp.GetPixel(x, y);
        }
    }

    private static void AssertColor(Color expected, Color actual)
    {
        Assert.Equal(expected.ToArgb(), actual.ToArgb());
    }

    private class TestButton : TImageButton
    {
        public void Mouse(bool down)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0);
            if (down)
                OnMouseDown(e);
            else
                OnMouseUp(e);
        }
    }

    [Fact]
    public void CheckBoxClickTogglesCheckedAndItsImage()
    {
        using (TForm form = new TForm())
        {
            TCheckBox check = new TCheckBox();
            check.Bounds = new Rectangle(0, 0, 40, 40);
            check.LoadImageUncheckedFromArray(Circle(Color.Blue, 40));
            check.LoadImageCheckedFromArray(Circle(Color.Red, 40));
            int changes = 0;
            check.CheckStateChanged += delegate { changes++; };
            form.Controls.Add(check);
            form.Show();

            AssertColor(Color.Blue, Pixel(check, 20, 20));
            check.PerformClick(0);
            Assert.True(check.Checked);
            AssertColor(Color.Red, Pixel(check, 20, 20));
            check.PerformClick(0);
            Assert.False(check.Checked);
            Assert.Equal(2, changes);
        }
    }

    [Fact]
    public void RadioButtonClearsTheOthersOfItsParentOnly()
    {
        using (TForm form = new TForm())
        {
            TRadioButton first = new TRadioButton(), second = new TRadioButton(), other = new TRadioButton();
            Panel group = new Panel();
            group.Controls.Add(other);
            form.Controls.AddRange(new Control[] { first, second, group });
            form.Show();
            first.Checked = true;
            other.Checked = true;

            second.PerformClick(0);
            Assert.True(second.Checked);
            Assert.False(first.Checked);
            Assert.True(other.Checked);
        }
    }

    [Fact]
    public void ImageButtonShowsPressedImageWhileDownAndClicksOnRelease()
    {
        using (TForm form = new TForm())
        {
            TestButton button = new TestButton();
            button.Bounds = new Rectangle(0, 0, 40, 40);
            button.LoadImageNormalFromArray(Circle(Color.Lime, 40));
            button.LoadImagePressedFromArray(Circle(Color.Red, 40));
            int clicks = 0;
            button.Click += delegate { clicks++; };
            form.Controls.Add(button);
            form.Show();

            button.Mouse(true);
            AssertColor(Color.Red, Pixel(button, 20, 20));
            Assert.Equal(0, clicks);
            button.Mouse(false);
            AssertColor(Color.Lime, Pixel(button, 20, 20));
            Assert.Equal(1, clicks);
        }
    }

    [Fact]
    public void PictureBoxDrawsItsImageOverTheFormBackground()
    {
        using (TForm form = new TForm())
        {
            form.BackgroundImage = Plain(Color.Blue, 100, 100);
            form.StretchBackground = false;
            TPictureBox picture = new TPictureBox();
            picture.Bounds = new Rectangle(10, 10, 40, 40);
            picture.LoadImageFromArray(Circle(Color.Red, 40));
            form.Controls.Add(picture);
            form.Show();

            Assert.Equal(new Size(40, 40), picture.LoadedImageSize);
            AssertColor(Color.Red, Pixel(picture, 20, 20));
            AssertColor(Color.Blue, Pixel(picture, 1, 1));
        }
    }

    [Fact]
    public void VistaButtonDrawsItsGradientOverThePanel()
    {
        using (TForm form = new TForm())
        {
            TPanelVista panel = new TPanelVista();
            panel.Bounds = new Rectangle(0, 0, 100, 60);
            panel.GradientBackground.SetColorScheme(Color.Green, Color.Empty, Color.Empty, Color.Green);
            TVistaButton vista = new TVistaButton();
            vista.Bounds = new Rectangle(10, 10, 80, 40);
            vista.Text = "";
            vista.FocusIndicationEnabled = false;
            vista.GradientBackground.SetColor(Color.Red, Color.Empty, Color.Empty, Color.Red);
            panel.Controls.Add(vista);
            form.Controls.Add(panel);
            form.Show();

            AssertColor(Color.Green, Pixel(panel, 50, 30));
            AssertColor(Color.Red, Pixel(vista, 40, 20));
            AssertColor(Color.Green, Pixel(vista, 0, 0));
        }
    }

    [Fact]
    public void PngImageDrawsItsImageAtRunTime()
    {
        using (PngImage image = new PngImage())
        using (Bitmap bmp = Plain(Color.White, 20, 20))
        {
            image.LoadImageFromArray(Circle(Color.Red, 20));
            using (Graphics g = Graphics.FromImage(bmp))
                image.Draw(g, new Rectangle(0, 0, 20, 20));
            Assert.Equal(new Size(20, 20), image.Size);
            AssertColor(Color.Red, bmp.GetPixel(10, 10));
            AssertColor(Color.White, bmp.GetPixel(1, 1));
        }
    }

    [Fact]
    public void ImageFilesAreFoundBesideTheAssemblyAndAMissingOneIsOnlyReported()
    {
        string folder = Path.GetDirectoryName(typeof(TButtonBase).Assembly.Location);
        Assert.Equal(Path.GetFullPath(folder), Path.GetFullPath(TButtonBase.GetAppPath()));
        File.WriteAllBytes(Path.Combine(folder, "tc_test.png"), Circle(Color.Red, 40));
        using (TForm form = new TForm())
        {
            TImageButton button = new TImageButton();
            button.Bounds = new Rectangle(0, 0, 40, 40);
            form.Controls.Add(button);
            form.Show();

            button.ImageFileNormal = "tc_test.png";
            AssertColor(Color.Red, Pixel(button, 20, 20));
            button.ImageFilePressed = "no_such_image.png";
            Assert.Equal("no_such_image.png", button.ImageFilePressed);
            AssertColor(Color.Red, Pixel(button, 20, 20));
        }
    }

    [Fact]
    public void TFormBackgroundCoversTheClientArea()
    {
        using (TForm form = new TForm())
        {
            form.ClientSize = new Size(100, 100);
            Bitmap image = Plain(Color.Blue, 100, 100);
            using (Graphics g = Graphics.FromImage(image))
                g.FillRectangle(Brushes.Red, 0, 90, 100, 10);
            form.BackgroundImage = image;
            form.Show();

            Assert.Equal(form.ClientSize, form.OffscreenImage.Size);
            AssertColor(Color.Red, form.OffscreenImage.GetPixel(50, 99));
        }
    }

    [Fact]
    public void FormsWithoutOwnImageShareTheStaticOneAndChangeBackgroundNeedsNone()
    {
        TForm.StaticBackgroundImage = Plain(Color.Blue, 50, 50);
        try
        {
            using (TForm own = new TForm())
            using (TForm shared = new TForm())
            {
                own.BackgroundImage = Plain(Color.Red, 50, 50);
                own.Show();
                shared.Show();
                Pixel(own, 5, 5);
                Pixel(own, 5, 5);
                AssertColor(Color.Blue, shared.OffscreenImage.GetPixel(5, 5));
            }
        }
        finally
        {
            TForm.StaticBackgroundImage = null;
        }
        using (TForm form = new TForm())
        {
            form.Show();
            form.ChangeBackground(Plain(Color.Red, 50, 50), AnimationType.MoveFromLeftToRight, 0, true);
            AssertColor(Color.Red, form.OffscreenImage.GetPixel(5, 5));
        }
    }

    [Fact]
    public void StretchBackgroundChangeShowsOnAFormUsingTheStaticImage()
    {
        TForm.StaticBackgroundImage = Plain(Color.Blue, 50, 50);
        try
        {
            using (TForm form = new TForm())
            {
                form.ClientSize = new Size(100, 100);
                form.Show();
                AssertColor(Color.Blue, form.OffscreenImage.GetPixel(75, 75));

                form.StretchBackground = false;
                AssertColor(form.BackColor, form.OffscreenImage.GetPixel(75, 75));
                AssertColor(Color.Blue, form.OffscreenImage.GetPixel(25, 25));
            }
        }
        finally
        {
            TForm.StaticBackgroundImage = null;
        }
    }

    [Fact]
    public void ClearingAnImageNameThatWasNeverLoadedReportsNoError()
    {
        TextWriter error = Console.Error;
        StringWriter report = new StringWriter();
        Console.SetError(report);
        try
        {
            using (TCheckBox check = new TCheckBox())
            using (TPictureBox picture = new TPictureBox())
            {
                check.ImageFileUnchecked = "";
                check.ImageResxChecked = "";
                picture.ImageFile = "";
                picture.ImageResx = "";
            }
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.Equal("", report.ToString());
    }

    [Fact]
    public void DisposingAPanelDisposesItAndItsControls()
    {
        using (TForm form = new TForm())
        {
            TPanelVista panel = new TPanelVista();
            TVistaButton vista = new TVistaButton();
            panel.Controls.Add(vista);
            form.Controls.Add(panel);
            form.Show();

            panel.Dispose();
            Assert.True(panel.IsDisposed);
            Assert.True(vista.IsDisposed);
            Assert.Empty(form.Controls);
        }
    }

    [Fact]
    public void AGivenInkRepaintsOnItsChanges()
    {
        using (TForm form = new TForm())
        {
            TPanelVista panel = new TPanelVista();
            panel.Bounds = new Rectangle(0, 0, 100, 60);
            TVistaButton vista = new TVistaButton();
            vista.Bounds = new Rectangle(0, 0, 80, 40);
            vista.Text = "";
            vista.FocusIndicationEnabled = false;
            form.Controls.AddRange(new Control[] { panel, vista });
            form.Show();
            InkColor panelInk = new InkColor(), vistaInk = new InkColor();
            panel.GradientBackground = panelInk;
            vista.GradientBackground = vistaInk;
            panelInk.SetColor(Color.Red, Color.Empty, Color.Empty, Color.Red);
            vistaInk.SetColor(Color.Red, Color.Empty, Color.Empty, Color.Red);
            AssertColor(Color.Red, Pixel(panel, 50, 30));
            AssertColor(Color.Red, Pixel(vista, 40, 20));

            panelInk.SetColor(Color.Blue, Color.Empty, Color.Empty, Color.Blue);
            vistaInk.SetColor(Color.Blue, Color.Empty, Color.Empty, Color.Blue);
            AssertColor(Color.Blue, Pixel(panel, 50, 30));
            AssertColor(Color.Blue, Pixel(vista, 40, 20));
        }
    }

    [Fact]
    public void ClearingAnImageListDisposesItsImages()
    {
        using (PngImageList list = new PngImageList())
        {
            PngImage image = new PngImage();
            bool disposed = false;
            image.Disposed += delegate { disposed = true; };
            list.Images.Add(image);
            list.Images.Clear();
            Assert.True(disposed);
        }
    }
}
