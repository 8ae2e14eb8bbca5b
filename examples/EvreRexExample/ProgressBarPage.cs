using System;
using System.Drawing;
using System.Windows.Forms;
using EvreRex.ProgressBar;
using ProgressBar = EvreRex.ProgressBar.ProgressBar;

namespace EvreRexExample
{
    /// <summary>
    /// Two progress bars, one with a colour theme and one Custom with its own gradient; a timer
    /// moves their values and a button switches the first bar's theme.
    /// </summary>
    internal static class ProgressBarPage
    {
        public static void Fill(TabPage page)
        {
            ProgressBar themed = new ProgressBar();
            themed.Bounds = new Rectangle(20, 20, 400, 30);
            themed.ColorTheme = ColorThemes.Blue;
            themed.ForeColor = Color.White;
            themed.ForeColorEmpty = Color.Navy;

            ProgressBar custom = new ProgressBar();
            custom.Bounds = new Rectangle(20, 70, 400, 30);
            custom.Maximum = 200;
            custom.GradientColors.SetColor(Color.FromArgb(255, 230, 160), Color.Orange, Color.DarkOrange, Color.FromArgb(255, 170, 60));
            custom.GradientColorsEmpty.SetColor(Color.FromArgb(60, 60, 60), Color.FromArgb(40, 40, 40), Color.Black, Color.FromArgb(30, 30, 30));
            custom.BorderColor = Color.DarkOrange;
            custom.ForeColor = Color.Black;
            custom.ForeColorEmpty = Color.White;

            Button theme = new Button();
            theme.Bounds = new Rectangle(440, 20, 160, 30);
            theme.Text = "Theme: " + themed.ColorTheme;
            theme.Click += delegate
            {
                themed.ColorTheme = (ColorThemes)(((int)themed.ColorTheme + 1) % 4);
                theme.Text = "Theme: " + themed.ColorTheme;
            };

            Button step = new Button();
            step.Bounds = new Rectangle(440, 70, 160, 30);
            step.Text = "Step";

            Timer timer = new Timer();
            timer.Interval = 100;
            EventHandler advance = delegate
            {
                themed.Value = (themed.Value + 1) % (themed.Maximum + 1);
                custom.Value = (custom.Value + 3) % (custom.Maximum + 1);
                themed.Title = themed.ColorTheme + " " + themed.Value + "%";
                custom.Title = "Custom " + custom.Value + " / " + custom.Maximum;
            };
            timer.Tick += advance;
            step.Click += advance;
            page.Disposed += delegate { timer.Dispose(); };
            timer.Start();

            page.Controls.Add(themed);
            page.Controls.Add(custom);
            page.Controls.Add(theme);
            page.Controls.Add(step);
        }
    }
}
