/*
 * Draws a progress bar on top of the double-buffered base control, splitting the work between its
 * two layers. The background layer holds the parent's background, the two-band gradients of the
 * filled and pending parts and a border, blended at Opacity when that is below 100. The foreground
 * layer adds a shine overlay and the title text. Setters mark layers dirty through
 * ReDrawBackground, ReDrawForeground or ReDrawAreas, and the base OnPaint rebuilds only the dirty
 * layers. Changing any color of the two InkColor objects switches the theme to Custom, and
 * choosing a theme reloads colors through the elements object while those change events are
 * unhooked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using EvreRex.Common.Drawing;

namespace EvreRex.ProgressBar
{
    /// <summary>
    /// Enumeration with the available visual palette for the control
    /// </summary>
    public enum ColorThemes
    {
        System,
        Blue,
        Red,
        Green,
        /// <summary>
        /// Chosen automatically by HandleValueChanged whenever a color of GradientColors or
        /// GradientColorsEmpty changes.
        /// </summary>
        Custom
    }

    /// <summary>
    /// Progress Bar control
    /// </summary>
    [DesignTimeVisible(true)]
    public class ProgressBar : DoubleBufferingControl
    {
        #region Fields

        // title
        private string _title = "Title";

        // progress
        private int _max = 100;

        /// <summary>
        /// Lower bound; the Minimum setter takes only non-negative values and never compares it
        /// with _max, so Minimum can end up at or above Maximum.
        /// </summary>
        private int _min = 0;

        // colors
        private ColorThemes _colorTheme = ColorThemes.Green;

        /// <summary>
        /// Current value, not clamped to the range; Draw and FillBackgroundCanvas turn it into a
        /// fill fraction themselves.
        /// </summary>
        private int _val = 0;

        /// <summary>
        /// Receives the theme on every theme change and supplies the border color used by
        /// ShouldSerializeBorderColor and ResetBorderColor.
        /// </summary>
        private ProgressBarElements _progressBarElements;

        /// <summary>
        /// Cached shine overlay sized to the client area less its one-pixel border; built lazily by
        /// FillCanvas and dropped on resize and dispose.
        /// </summary>
        private Bitmap _tickBitmap;

        // inks

        private InkColor _gradientColors;

        /// <summary>
        /// Gradient of the pending part, to the right of the filled part.
        /// </summary>
        private InkColor _gradientColorsEmpty;

        // colors
        private ColorThemes _defaultColorTheme;
        private Color _progressBarEmptyForeColor;
        private Color _progressBarBorderColor;
        // opacity
        private byte _progressBarOpacity;

        /// <summary>
        /// Flag to use the managed version of the gradients algorithms.
        /// By default this flag is set to false
        /// </summary>
        public static bool UseManagedGradient;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new Progress bar control
        /// </summary>
        public ProgressBar()
        {
            _max = 100;
            _min = 0;
            _val = 0;

            // legacy values (original control)
            Opacity = 100;
            // Height and Text run the OnResize and OnTextChanged overrides; these only mark layers
            // dirty or release a still null tick bitmap, so they work before the inks and elements
            // below exist.
            Height = 20;

            Text = _title;

            _gradientColors = new InkColor();
            _gradientColorsEmpty = new InkColor();

            // Remembered as the default compared by ShouldSerializeColorTheme and restored by
            // ResetColorTheme.
            _defaultColorTheme = _colorTheme;

            // The elements object gets the initial theme before the change handlers below are
            // attached, so nothing it does to the inks can flip the theme to Custom during
            // construction.
            _progressBarElements = new ProgressBarElements();
            _progressBarElements.ElementsChanged(_colorTheme);
            _progressBarElements.SetOwner(this);

            _gradientColors.PropertyChanged += HandleValueChanged;
            _gradientColorsEmpty.PropertyChanged += HandleValueChanged;

            // Text over the pending part stays black unless ForeColorEmpty is set.
            _progressBarEmptyForeColor = Color.Black;

        }

        /// <summary>
        /// Switches to the custom theme when a gradient color changes
        /// </summary>
        private void HandleValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // A no-op when the theme is already Custom; otherwise the setter runs InitializeColors
            // with Custom. The gradients are painted in the background layer, hence a background
            // rather than a foreground redraw.
            ColorTheme = ColorThemes.Custom;
            ReDrawBackground();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Progress bar opacity
        /// </summary>
        public new byte Opacity
        {
            get
            {
                return _progressBarOpacity;
            }

            // Hides the base Opacity, which keeps its own value from OpacityPercent and is the one
            // the base OnPaint reads; this percent value is read only by DrawBackground and
            // FillCanvas. Anything above 100 is stored as 100, e.g. 150 becomes 100, and setting
            // the current value does nothing.
            set
            {
                if (value != _progressBarOpacity)
                {
                    if (value > 100)
                    {
                        _progressBarOpacity = 100;

                    }
                    else if (value < 0)
                    {
                        _progressBarOpacity = 0;
                    }
                    else
                    {
                        _progressBarOpacity = value;
                    }

                    // Blending happens while the background layer is built, so a change needs a
                    // background rebuild.
                    ReDrawBackground();

                }
            }
        }

        /// <summary>
        /// Color of the pending progress
        /// </summary>
        public Color ForeColorEmpty
        {
            get
            {
                return _progressBarEmptyForeColor;
            }

            set
            {
                _progressBarEmptyForeColor = value;
                // Only the text uses this color, and the text lives in the foreground layer.
                ReDrawForeground();
            }
        }

        /// <summary>
        /// Specifies whether the border color should be serialized downstream or not
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeBorderColor()
        {
            // Compared with the border color of the current theme as reported by the elements
            // object, so a border matching the theme is not serialized.
            return !BorderColor.Equals(_progressBarElements.GetElements().borderColor);
        }

        /// <summary>
        /// Resets the border color
        /// </summary>
        protected virtual void ResetBorderColor()
        {
            BorderColor = _progressBarElements.GetElements().borderColor;
        }

        /// <summary>
        /// Specifies whether the color theme should be serialized downstream or not
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeColorTheme()
        {
            return !ColorTheme.Equals(_defaultColorTheme);
        }

        /// <summary>
        /// Resets the color theme
        /// </summary>
        protected virtual void ResetColorTheme()
        {
            ColorTheme = _defaultColorTheme;
        }

        /// <summary>
        /// Gradient colors of the control
        /// </summary>
        public InkColor GradientColors
        {
            get { return _gradientColors; }
        }

        /// <summary>
        /// Gradient colors of the pending progress
        /// </summary>
        public InkColor GradientColorsEmpty
        {
            get { return _gradientColorsEmpty; }
        }

        /// <summary>
        /// Text displayed in the control
        /// </summary>
        public string Title
        {
            // Title is another name for Text; the setter's ReDrawForeground adds to the one from
            // OnTextChanged, which costs nothing more since the second call only sets a flag and
            // the base invalidates once per paint.
            get { return base.Text; }
            set
            {
                base.Text = value;
                ReDrawForeground();
            }
        }

        /// <summary>
        /// Color scheme
        /// </summary>
        public ColorThemes ColorTheme
        {
            get { return _colorTheme; }
            set
            {
                if (_colorTheme != value)
                {
                    // Only a real change reloads colors, so assigning the current theme again
                    // leaves the inks as they are.
                    _colorTheme = value;
                    InitializeColors();
                }
            }
        }

        /// <summary>
        /// Initializes colors
        /// </summary>
        private void InitializeColors()
        {
            // Unsubscribe from events from previous init
            this.GradientColors.PropertyChanged -= HandleValueChanged;
            this.GradientColorsEmpty.PropertyChanged -= HandleValueChanged;

            // The handlers are detached around these calls so any ink change they cause is not
            // taken as a user edit that would switch the theme to Custom.
            _progressBarElements.ElementsChanged(_colorTheme);
            _progressBarElements.SetOwner(this);

            // Subscribe to events
            this.GradientColors.PropertyChanged += HandleValueChanged;
            this.GradientColorsEmpty.PropertyChanged += HandleValueChanged;
            // Gradients and border sit in the background layer.
            ReDrawBackground();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Runs after the base handler has dropped the back buffers; the tick bitmap also
            // follows the client size, so it is released to be rebuilt at the new size.
            ReleaseManagedObjects();
        }

        // The title is drawn with ForeColor, Font and Text into the cached foreground.
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            ReDrawForeground();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            ReDrawForeground();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ReDrawForeground();
        }

        #endregion


        #region Deprecated Property

        /// <summary>
        /// Gets/Set the color of the first gradient color
        /// </summary>
        [Obsolete("Please use GradientColors property")]
        public Color GradientColor1
        {
            get
            {
                return _gradientColors.Color1;
            }
            set
            {
                // Setting an ink color raises its change event, which already switches the theme
                // to Custom and rebuilds the background; the same holds for every deprecated
                // setter below.
                _gradientColors.Color1 = value;
                ReDrawForeground();
            }
        }

        /// <summary>
        /// Gets/Set the color of the second gradient color
        /// </summary>
        [Obsolete("Please use GradientColors property")]
        public Color GradientColor2
        {
            set
            {
                _gradientColors.Color2 = value;
                ReDrawForeground();
            }
            get { return _gradientColors.Color2; }
        }

        /// <summary>
        /// Gets/Set the color of the third gradient color
        /// </summary>
        [Obsolete("Please use GradientColors property")]
        public Color GradientColor3
        {
            set
            {
                _gradientColors.Color3 = value;
                ReDrawForeground();
            }
            get { return _gradientColors.Color3; }
        }

        /// <summary>
        /// Gets/Set the color of the fourth gradient color
        /// </summary>
        [Obsolete("Please use GradientColors property")]
        public Color GradientColor4
        {
            set
            {
                _gradientColors.Color4 = value;
                ReDrawForeground();
            }
            get { return _gradientColors.Color4; }
        }

        /// <summary>
        /// Gets/Set the color of the first empty gradient color
        /// </summary>
        [Obsolete("Please use GradientColorEmpty")]
        public Color GradientColorEmpty1
        {
            set
            {
                _gradientColorsEmpty.Color1 = value;
                ReDrawForeground();
            }
            get { return _gradientColorsEmpty.Color1; }
        }

        /// <summary>
        /// Gets/Set the color of the second empty gradient color
        /// </summary>
        [Obsolete("Please use GradientColorEmpty")]
        public Color GradientColorEmpty2
        {
            set
            {
                _gradientColorsEmpty.Color2 = value;
                ReDrawForeground();
            }
            get { return _gradientColorsEmpty.Color2; }
        }

        /// <summary>
        /// Gets/Set the color of the third empty gradient color
        /// </summary>
        [Obsolete("Please use GradientColorEmpty property")]
        public Color GradientColorEmpty3
        {
            set
            {
                _gradientColorsEmpty.Color3 = value;
                ReDrawForeground();
            }
            get { return _gradientColorsEmpty.Color3; }
        }

        /// <summary>
        /// Gets/Set the color of the fourth empty gradient color
        /// </summary>
        [Obsolete("Please use GradientColorEmpty property")]
        public Color GradientColorEmpty4
        {
            set
            {
                _gradientColorsEmpty.Color4 = value;
                ReDrawForeground();
            }
            get { return _gradientColorsEmpty.Color4; }
        }

        /// <summary>
        /// borderColor of the control
        /// </summary>
        public Color BorderColor
        {
            get { return _progressBarBorderColor; }
            set
            {
                _progressBarBorderColor = value;
                // The border is painted in the background layer.
                ReDrawBackground();

            }

        }

        /// <summary>
        /// Gets/Set the minimum value of the control
        /// </summary>
        public int Minimum
        {
            get
            {
                return _min;
            }
            set
            {
                if (_min != value && value >= 0)
                {
                    _min = value;
                    ReDrawAreas();
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/Set the maximum value of the control
        /// </summary>
        public int Maximum
        {
            get
            {
                return _max;
            }
            set
            {
                // Must stay above the current minimum, e.g. with Minimum 10 any value of 10 or
                // less is ignored.
                if (_max != value && _min < value)
                {
                    _max = value;
                    ReDrawAreas();
                }
            }
        }

        /// <summary>
        /// Gets/Set the current value of the control
        /// </summary>
        public int Value
        {
            get
            {
                return _val;
            }
            set
            {
                // No range check; a value below Minimum is drawn as an empty bar.
                if (_val != value)
                {
                    _val = value;
                    ReDrawAreas();
                }
            }
        }
        #endregion

        #region Private Methods

        protected override void DrawBackground(Graphics gx)
        {
            // Paints the parent's back color or background image first, so it shows through the
            // untouched border corners and under a partly opaque bar.
            base.DrawBackground(gx);
            base.Draw(gx);

            // At full opacity the bar goes straight onto the layer; at zero only the parent
            // background remains.
            if (Opacity == 100)
            {
                FillBackgroundCanvas(gx);
                return;
            }
            else if (Opacity == 0)
            {
                return;
            }
            else
            {
                // Partial opacity: the bar is composed with its own copy of the parent background
                // in a temporary frame, then blended over gx, which already holds that background.
                Bitmap frame = new Bitmap(Width, Height);
                using (Graphics gxOff = Graphics.FromImage(frame))
                {
                    DirtyBackground = true;
                    base.DrawBackground(gxOff);
                    FillBackgroundCanvas(gxOff);
                }

                // Scales the 0 to 100 percent to an alpha of 0 to 255 with truncation, e.g. 50
                // becomes 127.
                BmGraphics.DrawAlpha(gx, frame, (byte)(Opacity * 2.55f), 0, 0);
                frame.Dispose();
            }
        }

        protected override void Draw(Graphics gx)
        {
            float f;

            // Fill fraction f: below Minimum gives 0, an empty or inverted range gives 1 (full),
            // otherwise the linear ratio, e.g. Minimum 0, Maximum 100 and Value 30 give 0.3.
            if (Value < Minimum)
            {
                f = 0;
            }
            else if (Minimum >= Maximum)
            {
                f = 1;
            }
            else
            {
                f = (float)(Value - Minimum) / (float)(Maximum - Minimum);
            }

            // The shine goes down before the text so the title stays on top.
            FillCanvas(gx);

            // With Width 200 and f 0.3 this is 60 pixels wide, and Inflate(-1, -1) turns it into X
            // 1, Y 1, 58 wide and Height minus 2 high, inside the border.
            Rectangle rcFilled = new Rectangle(0, 0, (int)Math.Ceiling(Width * f), Height);
            rcFilled.Inflate(-1, -1);

            // X equals rcFilled.Right because rcFilled starts at 1, so the pending area begins
            // where the filled one ends; here it only serves as the clip for the second text
            // color.
            Rectangle rcEmpty = new Rectangle(rcFilled.Width + 1, rcFilled.Y, Width - rcFilled.X - 1, rcFilled.Height);
            RedrawProgressText(gx, ref rcFilled, ref rcEmpty);
        }


        private void FillBackgroundCanvas(Graphics gx)
        {
            float f;

            if (Value < Minimum)
            {
                f = 0;
            }
            else if (Minimum >= Maximum)
            {
                f = 1;
            }
            else
            {
                f = (float)(Value - Minimum) / (float)(Maximum - Minimum);
            }

            Rectangle rcFilled = new Rectangle(0, 0, (int)Math.Ceiling(Width * f), Height);
            rcFilled.Inflate(-1, -1);

            // Same geometry as Draw; the pending rectangle runs past the right edge, where the
            // bitmap being drawn on cuts it off.
            Rectangle rcEmpty = new Rectangle(rcFilled.Width + 1, rcFilled.Y, Width - rcFilled.X + 1, rcFilled.Height);

            // pending color
            FillPendingBackground(gx, ref rcEmpty);

            // With f 0 the inflated width is -2 and rcEmpty starts at -1, so the pending gradient
            // covers the whole interior and the filled gradient is skipped.
            if (rcFilled.Width > 0)
            {
                FillProgressBackground(gx, ref rcFilled);
            }


            // Drawn last so neither gradient covers the border.
            FillBorderColor(gx, ref rcFilled, ref rcEmpty);

        }

        // upper and lower halves of the filled area, each one with its own gradient
        private void FillProgressBackground(Graphics gx, ref Rectangle rcFilled)
        {
            Rectangle rcTop = rcFilled;
            // Integer halving: an interior 18 high gives two halves of 9, one 17 high gives 8 on
            // top and 9 below.
            rcTop.Height /= 2;
            GradientFill.Fill(gx, rcTop, _gradientColors.Color1, _gradientColors.Color2, GradientFill.FillDirection.TopToBottom);

            Rectangle rcBottom = rcTop;
            rcBottom.Y = rcTop.Bottom;
            rcBottom.Height = rcFilled.Height - rcTop.Height;
            GradientFill.Fill(gx, rcBottom, _gradientColors.Color3, _gradientColors.Color4, GradientFill.FillDirection.TopToBottom);
        }

        // upper and lower halves of the pending area, each one with its own gradient
        private void FillPendingBackground(Graphics gx, ref Rectangle rcEmpty)
        {
            Rectangle rcTop = rcEmpty;
            rcTop.Height /= 2;
            // Same split as the filled part, with the pending ink.
            GradientFill.Fill(gx, rcTop, _gradientColorsEmpty.Color1, _gradientColorsEmpty.Color2, GradientFill.FillDirection.TopToBottom);

            Rectangle rcBottom = rcTop;
            rcBottom.Y = rcTop.Bottom;
            rcBottom.Height = rcEmpty.Height - rcTop.Height;
            GradientFill.Fill(gx, rcBottom, _gradientColorsEmpty.Color3, _gradientColorsEmpty.Color4, GradientFill.FillDirection.TopToBottom);
        }

        // shine over the whole control, cached in the tick bitmap
        private void FillCanvas(Graphics gx)
        {
            Rectangle rcCanvas = ClientRectangle;
            rcCanvas.Inflate(-1, -1);

            // Built once per size and independent of colors and value, so only resize and dispose
            // release it. A client area under 3 pixels in either direction gives a zero or
            // negative size, which the Bitmap constructor rejects.
            if (_tickBitmap == null)
            {
                _tickBitmap = new Bitmap(rcCanvas.Width, rcCanvas.Height);
                using (Graphics gxTick = Graphics.FromImage(_tickBitmap))
                {
                    // Left half fades black to white and right half white to black, e.g. a 198
                    // wide interior gives two 99 wide bands meeting in the middle; an odd width
                    // gives the extra column to the right band.
                    Rectangle rcLeft = new Rectangle(0, 0, rcCanvas.Width / 2, rcCanvas.Height);

                    Rectangle rcRight = new Rectangle();
                    rcRight.X = rcLeft.Right;
                    rcRight.Y = 0;
                    rcRight.Width = rcCanvas.Width - rcRight.X;
                    rcRight.Height = rcCanvas.Height;

                    GradientFill.Fill(gxTick, rcLeft, Color.Black, Color.White, GradientFill.FillDirection.LeftToRight);
                    GradientFill.Fill(gxTick, rcRight, Color.White, Color.Black, GradientFill.FillDirection.LeftToRight);
                }
            }

            if (_tickBitmap != null)
            {
                // Drawn at (1, 1) to sit inside the border, with Opacity passed as the percent
                // value.
                BmGraphics.DrawAlpha(gx, _tickBitmap, Opacity, 1, 1);
            }
        }

        private void FillBorderColor(Graphics gx, ref Rectangle rcFilled, ref Rectangle rcEnd)
        {
            Pen pBorder = new Pen(BorderColor);
            // Each edge stops one pixel short of the corners, and the gradients start at row and
            // column 1, so the four corner pixels keep the parent background.
            gx.DrawLine(pBorder, 1, 0, Width - 2, 0);
            gx.DrawLine(pBorder, 1, Height - 1, Width - 2, Height - 1);

            gx.DrawLine(pBorder, 0, 1, 0, Height - 2);
            gx.DrawLine(pBorder, Width - 1, 1, Width - 1, Height - 2);

            pBorder.Dispose();
            pBorder = null;
        }

        private void RedrawProgressText(Graphics gx, ref Rectangle rcFilled, ref Rectangle rcEmpty)
        {
            // string
            if (Text == null || Text.Equals(string.Empty))
                return;

            // Both calls draw the same centered title over the whole client rectangle, each
            // clipped to one area, so the part over the filled bar uses ForeColor, the rest
            // ForeColorEmpty, and the two pieces line up.
            rcFilled = ShowText(gx, rcFilled, ForeColor);
            rcEmpty = ShowText(gx, rcEmpty, ForeColorEmpty);
        }

        private Rectangle ShowText(Graphics gx, Rectangle rcArea, Color c)
        {

            // Clipping limits the text to rcArea; the clip is reset afterwards so later drawing on
            // gx is not cut.
            Region rgArea = new Region(rcArea);
            gx.Clip = rgArea;

            StringFormat sFormat = new StringFormat();
            sFormat.Alignment = StringAlignment.Center;
            sFormat.LineAlignment = StringAlignment.Center;

            // The brush belongs to the shared PenBrushUtils cache, so it is not disposed here.
            gx.DrawString(Text, Font, PenBrushUtils.GetSolidBrush(c), ClientRectangle, sFormat);
            sFormat.Dispose();

            gx.ResetClip();
            rgArea.Dispose();
            rgArea = null;
            // Returned unchanged, so the ref rectangles of the caller keep their values.
            return rcArea;
        }

        private void ReDrawAreas()
        {
            DirtyForeground = true;
            DirtyBackground = true;
            // Value and range changes move the boundary in both layers, so both are marked dirty
            // and Refresh repaints at once instead of waiting for a queued Invalidate.
            Refresh();

        }



        private void ReleaseManagedObjects()
        {
            if (_tickBitmap != null)
            {
                _tickBitmap.Dispose();
                // Nulled so the next FillCanvas rebuilds it.
                _tickBitmap = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManagedObjects();
                // Empties the static brush cache shared by every user of PenBrushUtils, not only
                // this control's brushes.
                PenBrushUtils.ClearBrushes();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
