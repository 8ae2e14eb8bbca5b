using System.Drawing;
using EvreRex.Common.Drawing;

namespace EvreRex.ProgressBar
{
    /// <summary>
    /// Holds the colours of the selected theme and hands them to the progress bar
    /// </summary>
    internal class ProgressBarElements
    {
        private ColorThemes _theme;
        private ThemePalette _palette;

        /// <summary>
        /// Loads the palette of a theme. Custom has none of its own: the last preset palette stays
        /// as the reference for the defaults.
        /// </summary>
        public void ElementsChanged(ColorThemes theme)
        {
            _theme = theme;
            if (theme != ColorThemes.Custom)
            {
                _palette = CreatePalette(theme);
            }
        }

        /// <summary>
        /// Sets the owner's inks (with their defaults) and border colour. Custom keeps the owner's
        /// own colours.
        /// </summary>
        public void SetOwner(ProgressBar owner)
        {
            if (_theme == ColorThemes.Custom)
            {
                return;
            }

            InkColor fill = _palette.fill;
            InkColor empty = _palette.emptyFill;
            owner.GradientColors.SetDefaultValues(fill.Color1, fill.Color2, fill.Color3, fill.Color4);
            owner.GradientColorsEmpty.SetDefaultValues(empty.Color1, empty.Color2, empty.Color3, empty.Color4);
            owner.BorderColor = _palette.borderColor;
        }

        /// <summary>
        /// The palette of the theme
        /// </summary>
        public ThemePalette GetElements()
        {
            return _palette;
        }

        private static ThemePalette CreatePalette(ColorThemes theme)
        {
            ThemePalette palette = new ThemePalette();
            palette.emptyFill = new InkColor(Color.FromArgb(250, 250, 250), Color.FromArgb(230, 230, 230), Color.FromArgb(212, 212, 212), Color.FromArgb(236, 236, 236));
            palette.borderColor = Color.FromArgb(112, 112, 112);
            switch (theme)
            {
                case ColorThemes.System:
                    palette.fill = new InkColor(SystemColors.Highlight, SystemColors.Highlight, SystemColors.Highlight, SystemColors.Highlight);
                    palette.emptyFill = new InkColor(SystemColors.Window, SystemColors.Window, SystemColors.Window, SystemColors.Window);
                    palette.borderColor = SystemColors.ControlDark;
                    break;
                case ColorThemes.Blue:
                    palette.fill = new InkColor(Color.FromArgb(190, 220, 250), Color.FromArgb(90, 150, 225), Color.FromArgb(40, 100, 190), Color.FromArgb(80, 140, 220));
                    break;
                case ColorThemes.Red:
                    palette.fill = new InkColor(Color.FromArgb(250, 190, 190), Color.FromArgb(225, 90, 90), Color.FromArgb(180, 30, 30), Color.FromArgb(215, 80, 80));
                    break;
                default:
                    palette.fill = new InkColor(Color.FromArgb(190, 245, 190), Color.FromArgb(100, 205, 100), Color.FromArgb(40, 160, 40), Color.FromArgb(90, 200, 90));
                    break;
            }
            return palette;
        }
    }
}
