using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using EvreRex.Common;
using EvreRex.TransparentControls;

namespace EvreRexExample
{
    /// <summary>
    /// A TForm with a striped background holding the transparent controls: a TPanelVista with a
    /// TVistaButton, a TImageButton, two TRadioButtons, a TCheckBox and a TPictureBox. Their images
    /// are drawn here, saved as PNG files beside the program and listed in a PngImageList.
    /// </summary>
    internal static class TransparentControlsPage
    {
        public static void Fill(TabPage page)
        {
            PngImageList images = new PngImageList();
            AddImage(images, "tc_normal.png", 110, 50, g => FillRound(g, Color.SeaGreen, 110, 50));
            AddImage(images, "tc_pressed.png", 110, 50, g => FillRound(g, Color.DarkRed, 110, 50));
            AddImage(images, "tc_off.png", 20, 20, g => g.DrawEllipse(new Pen(Color.White, 3), 2, 2, 15, 15));
            AddImage(images, "tc_on.png", 20, 20, g => g.FillEllipse(Brushes.Gold, 1, 1, 18, 18));
            AddImage(images, "tc_box.png", 20, 20, g => g.DrawRectangle(new Pen(Color.White, 3), 2, 2, 15, 15));
            AddImage(images, "tc_ticked.png", 20, 20, g => g.FillRectangle(Brushes.Orange, 1, 1, 18, 18));
            AddImage(images, "tc_picture.png", 64, 64, g => g.FillPolygon(Brushes.DeepSkyBlue, new Point[] { new Point(32, 0), new Point(63, 32), new Point(32, 63), new Point(0, 32) }));

            TForm form = new TForm();
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Bounds = new Rectangle(8, 8, 608, 360);
            form.BackgroundImage = Stripes(Color.SteelBlue, Color.LightSteelBlue);

            TPanelVista panel = new TPanelVista();
            panel.Bounds = new Rectangle(20, 20, 220, 100);
            panel.Radius = 12;
            panel.BorderColor = Color.Black;
            TVistaButton vista = new TVistaButton();
            vista.Bounds = new Rectangle(20, 30, 180, 40);
            vista.Opacity = 255;
            vista.Text = "Vista button";
            panel.Controls.Add(vista);

            TImageButton imageButton = new TImageButton();
            imageButton.Bounds = new Rectangle(280, 40, 110, 50);
            imageButton.Text = "Press";
            imageButton.ForeColor = Color.White;
            imageButton.ImageFileNormal = images.Images[0].ImageFromFile;
            imageButton.ImageFilePressed = images.Images[1].ImageFromFile;

            TRadioButton first = NewRadio("First", 150, images);
            TRadioButton second = NewRadio("Second", 185, images);
            first.Checked = true;

            TCheckBox check = new TCheckBox();
            check.Bounds = new Rectangle(200, 150, 130, 24);
            check.Text = "Check";
            check.ImageAlignment = EvreRex.TransparentControls.Alignment.MiddleLeft;
            check.ImageFileUnchecked = images.Images[4].ImageFromFile;
            check.ImageFileChecked = images.Images[5].ImageFromFile;

            TPictureBox picture = new TPictureBox();
            picture.Bounds = new Rectangle(420, 140, 64, 64);
            picture.ImageFile = images.Images[6].ImageFromFile;

            form.Controls.AddRange(new Control[] { panel, imageButton, first, second, check, picture });

            Label status = new Label();
            status.Bounds = new Rectangle(8, 376, 420, 40);
            int clicks = 0;
            EventHandler show = delegate
            {
                status.Text = "Clicks: " + clicks + "   Checked: " + check.Checked + "   Radio: " + (first.Checked ? "First" : second.Checked ? "Second" : "none");
            };
            EventHandler click = delegate { clicks++; show(null, null); };
            vista.Click += click;
            imageButton.Click += click;
            check.CheckStateChanged += show;
            first.CheckStateChanged += show;
            second.CheckStateChanged += show;
            show(null, null);

            Button change = new Button();
            change.Bounds = new Rectangle(440, 376, 176, 30);
            change.Text = "Change background";
            bool warm = false;
            change.Click += delegate
            {
                warm = !warm;
                form.ChangeBackground(warm ? Stripes(Color.Sienna, Color.Wheat) : Stripes(Color.SteelBlue, Color.LightSteelBlue), AnimationType.MoveFromRightToLeft, 400, true);
            };

            page.Controls.Add(form);
            page.Controls.Add(status);
            page.Controls.Add(change);
            page.Disposed += delegate { images.Dispose(); };
            form.Show();
        }

        private static TRadioButton NewRadio(string text, int y, PngImageList images)
        {
            TRadioButton radio = new TRadioButton();
            radio.Bounds = new Rectangle(20, y, 130, 24);
            radio.Text = text;
            radio.TextAlignHorizontal = StringAlignment.Center;
            radio.ImageFileUnchecked = images.Images[2].ImageFromFile;
            radio.ImageFileChecked = images.Images[3].ImageFromFile;
            return radio;
        }

        /// <summary>
        /// Draws an image on a transparent bitmap, saves it as a PNG beside the program and adds it
        /// to the list by its file name.
        /// </summary>
        private static void AddImage(PngImageList images, string name, int width, int height, Action<Graphics> draw)
        {
            using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    draw(g);
                }
                bmp.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), ImageFormat.Png);
            }
            PngImage image = new PngImage();
            image.Name = name;
            image.ImageFromFile = name;
            images.Images.Add(image);
        }

        private static void FillRound(Graphics g, Color color, int width, int height)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillEllipse(brush, 0, 0, width - 1, height - 1);
            }
        }

        private static Bitmap Stripes(Color one, Color two)
        {
            Bitmap bmp = new Bitmap(608, 360);
            using (Graphics g = Graphics.FromImage(bmp))
            using (HatchBrush brush = new HatchBrush(HatchStyle.WideUpwardDiagonal, one, two))
            {
                g.FillRectangle(brush, 0, 0, bmp.Width, bmp.Height);
            }
            return bmp;
        }
    }
}
