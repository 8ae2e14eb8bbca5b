using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EvreRex.Common.Environment;

namespace EvreRex.TransparentControls
{
    /// <summary>
    /// Base class for transparent buttons
    /// </summary>
    public abstract class TButtonBase : UserControl, IDisposable
    {
        [DllImport("PNGNative.dll", EntryPoint = "DrawPNG", SetLastError = true)]
        private static extern int DrawPNG(IntPtr lpImage,
            IntPtr hdc, int x, int y);

        #region Private variables
        private IContainer components;
        private Vibrator feedback = new Vibrator();
        #endregion

        #region Public Events
        private PaintEventHandler onPaintedEvent;
        public event PaintEventHandler Painted
        {
            add
            {
                onPaintedEvent += value;
            }
            remove
            {
                onPaintedEvent -= value;
            }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Raises an <see cref="Painted"/> event
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="aLocation"></param>
        protected void OnPainted(Graphics gr, Point aLocation)
        {
            // Handlers see a clip limited to this control's rectangle at aLocation. The clip is
            // reset afterwards so later drawing is not cut.
            if (onPaintedEvent != null)
            {
                Rectangle lRectangle = new Rectangle(aLocation.X, aLocation.Y, this.Width, this.Height);
                using (Region lRegion = new Region(lRectangle))
                {
                    gr.Clip = lRegion;
                    onPaintedEvent(this, new PaintEventArgs(gr, lRectangle));
                    gr.ResetClip();
                }
            }
        }
        #endregion
        #region Internal Fields
        internal int vibratePeriod = 0;
        internal string soundResourceName = string.Empty;
        internal Stream soundStream = null;
        internal byte[] soundData = null;
        #endregion
        #region Protected Fields
        private Bitmap cachedImage;
        internal Bitmap normalImage, pressedImage, pressedFallbackImage, iconImage, iconFallbackImage, disabledImage, disabledFallbackImage;
        #endregion
        #region Protected Auto-Properties
        internal DrawableImage baseIcon, pressedIcon, overlayIcon, disabledIcon, altIcon, focusedIcon, focusedPressedIcon;
        internal string normalPath = string.Empty, normalResourceName = string.Empty, pressedPath = string.Empty, pressedResourceName = string.Empty;
        internal string iconFileName = string.Empty, iconResourceName = string.Empty, disabledPath = string.Empty, disabledResourceName = string.Empty;
        internal string disabledPressedPath = string.Empty, disabledPressedResourceName = string.Empty, focusedPath = string.Empty, focusedResourceName = string.Empty;
        internal string focusedPressedPath = string.Empty, focusedPressedResourceName = string.Empty;
        internal Size normalSize, pressedSize, altSize;
        internal Size disabledSize, disabledPressedSize;
        internal Size focusedSize, focusedPressedSize;
        internal bool isArmed;
        internal bool isHighlighted;
        internal bool preventFocus;
        internal WrapperMode wrapMode;
        internal bool isReady = true;
        internal StringFormat stringFormat;
        internal bool autoScaleEnabled = true;
        internal bool stretch;
        internal Alignment alignment;
        internal int spacingX;
        internal int spacingY;
        private Graphics mTempGraphics;
        private Bitmap mTempImage;
        private bool mRedrawBackground;
        internal bool isPaintingBackground;
        private INotifyPropertyChanged notifyingParent;
        private bool disposed;
        #endregion
        #region Image and Icon Accessors
        internal Bitmap GetCachedImage()
        {
            return cachedImage;
        }
        internal void SetCachedImage(Bitmap value)
        {
            cachedImage = value;
        }
        /// <summary>
        /// The fallback is used only when iconImage is null. This is the bitmap DrawIconDesktop
        /// places at iconOffset.
        /// </summary>
        internal virtual Bitmap GetIconImage()
        {
            if (iconImage == null)
            {
                return iconFallbackImage;
            }
            return iconImage;
        }
        /// <summary>
        /// Disabled beats pressed, and pressed needs both isArmed and isHighlighted. Each state
        /// falls back to its fallback bitmap when the main one is null, and normal falls back to
        /// the cached image.
        /// </summary>
        internal virtual Bitmap GetCurrentImage()
        {
            if (!Enabled)
            {
                if (disabledImage == null)
                {
                    return disabledFallbackImage;
                }
                return disabledImage;
            }
            if (isArmed && isHighlighted)
            {
                if (pressedImage == null)
                {
                    return pressedFallbackImage;
                }
                return pressedImage;
            }
            if (normalImage == null)
            {
                return GetCachedImage();
            }
            return normalImage;
        }
        internal virtual DrawableImage GetBaseIcon()
        {
            return baseIcon;
        }
        /// <summary>
        /// The control takes ownership of the value and disposes the previous icon. Passing the
        /// icon that is already set would dispose it before it is stored again.
        /// </summary>
        internal virtual void SetBaseIcon(DrawableImage value)
        {
            if (baseIcon != null)
            {
                baseIcon.Dispose();
                baseIcon = null;
            }
            baseIcon = value;
            InvalidateImageCache();
            this.Invalidate();
        }
        internal virtual DrawableImage GetPressedIcon()
        {
            return pressedIcon;
        }
        internal virtual void SetPressedIcon(DrawableImage value)
        {
            if (pressedIcon != null)
            {
                pressedIcon.Dispose();
                pressedIcon = null;
            }
            pressedIcon = value;
            InvalidateImageCache();
            this.Invalidate();
        }
        internal virtual DrawableImage GetOverlayIcon()
        {
            return overlayIcon;
        }
        internal virtual void SetOverlayIcon(DrawableImage value)
        {
            if (overlayIcon != null)
            {
                overlayIcon.Dispose();
                overlayIcon = null;
            }
            overlayIcon = value;
            InvalidateImageCache();
            this.Invalidate();
        }
        internal virtual DrawableImage GetDisabledIcon()
        {
            return disabledIcon;
        }
        internal virtual void SetDisabledIcon(DrawableImage value)
        {
            if (disabledIcon != null)
            {
                disabledIcon.Dispose();
                disabledIcon = null;
            }
            disabledIcon = value;
            InvalidateImageCache();
            this.Invalidate();
        }
        internal virtual DrawableImage GetAltIcon()
        {
            return altIcon;
        }
        internal virtual void SetAltIcon(DrawableImage value)
        {
            if (altIcon != null)
            {
                altIcon.Dispose();
                altIcon = null;
            }
            altIcon = value;
            InvalidateImageCache();
            this.Invalidate();
        }
        internal virtual DrawableImage GetFocusedIcon()
        {
            return focusedIcon;
        }
        internal virtual void SetFocusedIcon(DrawableImage value)
        {
            if (focusedIcon != null)
            {
                focusedIcon.Dispose();
                focusedIcon = null;
            }
            focusedIcon = value;
            InvalidateImageCache();
            this.Invalidate();
        }
        internal virtual DrawableImage GetFocusedPressedIcon()
        {
            return focusedPressedIcon;
        }
        internal virtual void SetFocusedPressedIcon(DrawableImage value)
        {
            if (focusedPressedIcon != null)
            {
                focusedPressedIcon.Dispose();
                focusedPressedIcon = null;
            }
            focusedPressedIcon = value;
            InvalidateImageCache();
            this.Invalidate();
        }
        #endregion
        #region Protected Properties
        internal SizeF scaleFactor = new SizeF(1, 1);
        internal Point iconOffset = new Point(2, 2);
        private int mTextMarginLeft = 2;
        private int mTextMarginRight = 2;
        private int mTextMarginTop = 2;
        private int mTextMarginBottom = 2;
        protected bool IsDesignMode
        {
            get
            {
                return DesignMode;
            }
        }
        public int TextMarginLeft
        {
            // The getter returns the margin times the DPI factor, truncated, while the setter
            // stores the raw value. At 1.5, setting 3 reads back 4.
            get { return (int)(mTextMarginLeft * scaleFactor.Width); }
            set
            {
                // Only a real change drops the cache and repaints, since that rebuild is expensive
                // on CE.
                if (mTextMarginLeft != value)
                {
                    mTextMarginLeft = value;
                    InvalidateImageCache();
                    //Also Redraw the Control
                    this.Invalidate();
                }
            }
        }
        public int TextMarginRight
        {
            get { return (int)(mTextMarginRight * scaleFactor.Width); }
            set
            {
                if (mTextMarginRight != value)
                {
                    mTextMarginRight = value;
                    InvalidateImageCache();
                    //Also Redraw the Control
                    this.Invalidate();
                }
            }
        }
        public int TextMarginTop
        {
            get { return (int)(mTextMarginTop * scaleFactor.Height); }
            set
            {
                if (mTextMarginTop != value)
                {
                    mTextMarginTop = value;
                    InvalidateImageCache();
                    //Also Redraw the Control
                    this.Invalidate();
                }
            }
        }
        public int TextMarginBottom
        {
            get { return (int)(mTextMarginBottom * scaleFactor.Height); }
            set
            {
                if (mTextMarginBottom != value)
                {
                    mTextMarginBottom = value;
                    InvalidateImageCache();
                    //Also Redraw the Control
                    this.Invalidate();
                }
            }
        }
        internal Alignment GetAlignment()
        {
            return alignment;
        }
        internal void SetAlignment(Alignment value)
        {
            if (alignment != value)
            {
                alignment = value;
                InvalidateImageCache();
                //Also Redraw the Control
                this.Invalidate();
            }
        }
        public bool AutoScale
        {
            get { return this.autoScaleEnabled; }
            set { autoScaleEnabled = value; }
        }
        /// <summary>
        /// Only the non-default value (false) is written to the designer file.
        /// </summary>
        protected virtual bool ShouldSerializeAutoScale()
        {
            return !this.autoScaleEnabled;
        }
        public bool StretchImage
        {
            get { return stretch; }
            set
            {
                stretch = value;
                InvalidateImageCache();
                //Also Redraw the Control
                this.Invalidate(); 
            }
        }
        /// <summary>
        /// Only written to the designer file when true, which is not the default.
        /// </summary>
        protected virtual bool ShouldSerializeStretchImage()
        {
            return stretch;
        }
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                if (value != base.ForeColor)
                {
                    base.ForeColor = value;
                    InvalidateImageCache();
                    // A hidden control is not refreshed now; it rebuilds when next painted,
                    // because the cache is already gone.
                    if (Visible)
                    {
                        RefreshControl(false);
                    }
                }
            }
        }
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                if (value != base.BackColor)
                {
                    base.BackColor = value;
                    InvalidateImageCache();
                    if (Visible)
                    {
                        RefreshControl(false);
                    }
                }
            }
        }
        /// <summary>
        /// Horizontal alignment of the controls Text property 
        /// (left, right or center justification applied horizontally)
        /// </summary>
        public StringAlignment TextAlignHorizontal
        {
            get { return stringFormat.Alignment; }
            set
            {
                stringFormat.Alignment = value;
                InvalidateImageCache();
                //Also Redraw the Control
                this.Invalidate();
            }
        }
        /// <summary>
        /// Determines if the TextAlignHorizontal property should be serialized on the parent window's designer file.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeTextAlignHorizontal()
        {
            // Center is the default set in the constructor and by ResetTextAlignHorizontal, so
            // only other values are written.
            return stringFormat.Alignment != StringAlignment.Center;
        }

        public virtual void ResetTextAlignHorizontal()
        {
            stringFormat.Alignment = StringAlignment.Center;
        }
        /// <summary>
        /// Vertical alignment of the controls Text property 
        /// (left, right or center justification applied vertically)
        /// </summary>
        public StringAlignment TextAlignVertical
        {
            get { return stringFormat.LineAlignment; }
            set
            {
                stringFormat.LineAlignment = value;
                InvalidateImageCache();
                //Also Redraw the Control
                this.Invalidate();
            }
        }
        /// <summary>
        /// Determines if the TextAlignVertical property should be serialized on the parent window's designer file.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeTextAlignVertical()
        {
            return stringFormat.LineAlignment != StringAlignment.Center;
        }

        public virtual void ResetTextAlignVertical()
        {
            stringFormat.LineAlignment = StringAlignment.Center;
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (base.Text != value)
                {
                    base.Text = value;
                    InvalidateImageCache();
                    //Also Redraw the Control
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Determines if the Text property should be serialized on the parent window's designer file.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeText()
        {
            return true;
        }
        #endregion
        #region Helper Methods and Event Handlers
        #region "Handling the Enabled Property"
        /// <summary>
        /// Handle the Enabled Property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inst_EnabledChanged(object sender, System.EventArgs e)
        {
            mRedrawBackground = true;
            this.Invalidate();
        }
        #endregion

        #region "Handling the Parent Color"
        private void inst_ParentChanged(object sender, System.EventArgs e)
        {
            // The handler is taken off the old parent before the new one is looked at. Otherwise
            // the previous parent would keep refreshing this control after it moved.
            DetachHandlers();
            if (this.Parent != null)
            {
                INotifyPropertyChanged lParentNotifier = this.Parent as INotifyPropertyChanged;
                if (lParentNotifier != null)
                {
                    notifyingParent = lParentNotifier;
                    lParentNotifier.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(inst_ParentThemeChanged);
                }
            }
        }
        private void DetachHandlers()
        {
            if (notifyingParent != null)
            {
                // A new delegate for the same method and target compares equal to the one that was
                // added, so this removes the original subscription.
                notifyingParent.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(inst_ParentThemeChanged);
                notifyingParent = null;
            }
        }
        private void inst_ParentThemeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Events raised while this control paints its own background are ignored, so painting
            // cannot feed back into another refresh.
            if (isPaintingBackground)
            {
                return;
            }
            // RefreshControl(false) keeps the cache, so this flag is what makes OnPaintBackground
            // throw the old picture away on the next paint.
            mRedrawBackground = true;
            RefreshControl(false);
        }
        #endregion
        #endregion

        #region Constructor, Destructor, and Dispose Methods

        public TButtonBase()
            : base()
        {
            // InitializeComponent runs only off CE, so components stays null on the device.
            // Dispose checks for that.
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                InitializeComponent();
            }
            Size = new Size(100, 50);
            BackColor = Color.Transparent;
            // The Text setter runs before stringFormat exists. This is harmless, because it only
            // drops the cache and invalidates without painting yet.
            Text = StringLookup.GetString(-976450232);

            //StringAlignment text alignment
            stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;

            // These subscriptions are removed again in MyDispose.
            ParentChanged += new EventHandler(inst_ParentChanged);
            EnabledChanged += new EventHandler(inst_EnabledChanged);
        }


        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Managed resources are released only
        /// when disposing is true, not from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    MyDispose();
                }
                if (disposing && components != null)
                    components.Dispose();
                base.Dispose(disposing);
            }
            disposed = true;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        #endregion

        ~TButtonBase()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases every image, icon, sound stream and the offscreen buffer owned by the control,
        /// and unhooks all handlers. Each field is nulled after disposal so a second call is
        /// harmless.
        /// </summary>
        public virtual void MyDispose()
        {
            //Clear the Parent Event Handler
            DetachHandlers();
            this.ParentChanged -= new System.EventHandler(inst_ParentChanged);
            this.EnabledChanged -= new System.EventHandler(inst_EnabledChanged);

            if (stringFormat != null)
            {
                stringFormat.Dispose();
                stringFormat = null;
            }
            if (soundStream != null)
            {
                soundStream.Dispose();
                soundStream = null;
            }
            if (baseIcon != null)
            {
                baseIcon.Dispose();
                baseIcon = null;
            }
            if (pressedIcon != null)
            {
                pressedIcon.Dispose();
                pressedIcon = null;
            }
            if (overlayIcon != null)
            {
                overlayIcon.Dispose();
                overlayIcon = null;
            }
            if (disabledIcon != null)
            {
                disabledIcon.Dispose();
                disabledIcon = null;
            }
            if (altIcon != null)
            {
                altIcon.Dispose();
                altIcon = null;
            }
            if (focusedIcon != null)
            {
                focusedIcon.Dispose();
                focusedIcon = null;
            }
            if (focusedPressedIcon != null)
            {
                focusedPressedIcon.Dispose();
                focusedPressedIcon = null;
            }
            if (normalImage != null)
            {
                normalImage.Dispose();
                normalImage = null;
            }
            if (GetCachedImage() != null)
            {
                GetCachedImage().Dispose();
                SetCachedImage(null);
            }
            if (pressedImage != null)
            {
                pressedImage.Dispose();
                pressedImage = null;
            }
            if (pressedFallbackImage != null)
            {
                pressedFallbackImage.Dispose();
                pressedFallbackImage = null;
            }
            if (iconImage != null)
            {
                iconImage.Dispose();
                iconImage = null;
            }
            if (iconFallbackImage != null)
            {
                iconFallbackImage.Dispose();
                iconFallbackImage = null;
            }
            if (disabledImage != null)
            {
                disabledImage.Dispose();
                disabledImage = null;
            }
            if (disabledFallbackImage != null)
            {
                disabledFallbackImage.Dispose();
                disabledFallbackImage = null;
            }
            if (mTempImage != null)
            {
                mTempImage.Dispose();
                mTempImage = null;
            }
            if (mTempGraphics != null)
            {
                mTempGraphics.Dispose();
                mTempGraphics = null;
            }
        }
        /// <summary>
        /// Plays the sound whether from stream, array or embedded resource.
        /// </summary>
        protected void PlaySound()
        {
            // Priority order: an assigned stream, then a byte array, then an embedded resource.
            // The resource stream is kept in soundStream, so later presses use the first branch.
            if (soundStream != null)
            {
                PlaySound(soundStream);
                return;
            }
            else if (soundData != null)
            {
                PlaySound(soundData);
                return;
            }
            if (soundStream == null && soundResourceName != null && soundResourceName.Length > 0)
            {
                try
                {
                    // Any failure to find or play the resource, including a missing name, is
                    // swallowed, so a bad sound never breaks the button.
                    soundStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(soundResourceName);
                    SoundPlayer player = new SoundPlayer(soundStream);
                    player.Play();
                    soundStream.Position = 0;
                }
                catch (Exception)
                {
                }
            }
        }
        protected void PlaySound(Stream aStream)
        {
            if (aStream != null)
            {
                SoundPlayer player = new SoundPlayer(aStream);
                player.Play();
                // The position is reset so the same stream can be played again on the next press.
                aStream.Position = 0;
            }
        }
        protected void PlaySound(byte[] anArray)
        {
            if (anArray != null)
            {
                SoundPlayer player = new SoundPlayer(anArray);
                player.Play();
            }
        }
        /// <summary>
        /// Vibrates the handheld device if it supports vibration
        /// </summary>
        protected void Vibrate()
        {
            // Zero or a negative period means no vibration.
            if (vibratePeriod > 0)
            {
                feedback.Vibrate(vibratePeriod);
            }
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The offscreen bitmap has the old size, so it is dropped to be recreated at the new
            // size.
            InvalidateImageCache();
        }

        internal virtual void InvalidateImageCache()
        {
            if (mTempGraphics != null)
            {
                mTempGraphics.Dispose();
                mTempGraphics = null;
            }
            if (mTempImage != null)
            {
                mTempImage.Dispose();
                mTempImage = null;
            }
        }
        internal bool IsPointInside(int x, int y)
        {
            bool bReturn = false;
            try
            {
                // Any exception, for example from a control being torn down, is reported as
                // "outside".
                bReturn = ClientRectangle.Contains(x, y);
            }
            catch (Exception) { }
            return bReturn;
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // This flag is raised while drawing, so inst_ParentThemeChanged ignores
            // PropertyChanged events the parent raises during this pass. Without it a parent
            // change during painting would start another refresh.
            isPaintingBackground = true;
            // At run time the whole button is composed once into mTempImage and then only
            // blitted. The cached image is rebuilt only after InvalidateImageCache has dropped it.
            if (!IsDesignMode)
            {
                // Set by EnabledChanged and by parent theme changes. It forces a rebuild because
                // the cached picture holds the old state or the old parent background.
                if (mRedrawBackground)
                {
                    InvalidateImageCache();
                    mRedrawBackground = false;
                }

                // Returns true only when a new bitmap was made, so DrawContent runs once per cache
                // rebuild, not on every paint.
                if (CreateOffScreenImage())
                {
                    DrawContent(mTempGraphics, new Point(0, 0));
                }
                // mTempImage is never null here: either it was kept from an earlier paint or
                // CreateOffScreenImage just made it.
                e.Graphics.DrawImage(mTempImage, 0, 0);

            }
            else
            {
                // Draw controls background
                //
                base.OnPaintBackground(e);

                //Render the Customized background image
                DrawBackground(e.Graphics, new Point(0, 0));
            }
            isPaintingBackground = false;
        }
        //Override the control's OnPaint so that the button can manage itself
        //instead of passing the PaintEvent to its container
        protected override void OnPaint(PaintEventArgs e)
        {
            // Do not inherit OnPaint
        }

        /// <summary>
        /// The bitmap is sized to Width and Height at creation time. OnResize drops it, so the next
        /// paint makes one that matches the new size.
        /// </summary>
        private bool CreateOffScreenImage()
        {
            if (mTempImage == null)
            {
                mTempImage = new Bitmap(Width, Height);
                mTempGraphics = Graphics.FromImage(mTempImage);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Composes the whole CE image in this order: parent background, state image, icon, text,
        /// then Painted handlers. Each later layer covers the earlier ones.
        /// </summary>
        internal virtual void DrawContent(Graphics gr, Point aLocation)
        {
            isReady = false;
            // ScaleControl may already have stored a factor. Resetting it here makes turning
            // AutoScale off take effect on the next rebuild.
            if (autoScaleEnabled == false)
            {
                scaleFactor = new SizeF(1, 1);
            }
            DrawParentBackground(gr, aLocation);

            DrawableImage lImage = null;
            Bitmap lBmp = null;
            // Either the native PNG library draws a file chosen by SelectImagePath, or managed
            // drawing uses the DrawableImage or Bitmap chosen by SelectImage. The two paths use
            // separate sets of fields.
            if (WinCESettings.UsePngLibrary)
            {
                //Render the Images through the native PNG library
                Size sz;
                string fileName = SelectImagePath(out sz);
                Rectangle destRectangle = GetAlignedRect(aLocation, sz.Width, sz.Height);
                string sPath = GetAppPath() + StringLookup.GetString(-976450211) + fileName;
                if (Path.GetExtension(sPath).ToLower().EndsWith(StringLookup.GetString(-976450203)) && File.Exists(sPath))
                {
                    IntPtr pInstance = Marshal.StringToBSTR(sPath);
                    // The HDC locks the Graphics until ReleaseHdc, so no Graphics drawing may run
                    // between here and the release.
                    IntPtr phdc = gr.GetHdc();
                    int Result = DrawPNG(pInstance, phdc, destRectangle.X, destRectangle.Y);
                    // Zero means success. Code 1 gets its own message carrying the file path, and
                    // any other code is reported with its number.
                    if (Result != 0)
                    {
                        // Process error code here 
                        switch (Result)
                        {
                            case 1:
                                ErrorReporter.Report(new Exception(StringLookup.GetString(-976450190),
                                    new Exception(StringLookup.GetString(-976450129) + sPath + StringLookup.GetString(-976450114))));
                                break;
                            default:
                                ErrorReporter.Report(new Exception(StringLookup.GetString(-976450556) + Result.ToString()));
                                break;
                        }
                    }
                    gr.ReleaseHdc(phdc);
                    // The BSTR was allocated by StringToBSTR and must be freed here on every path,
                    // or it leaks on each paint.
                    Marshal.FreeBSTR(pInstance);
                }
                else
                {
                    // An empty path means no image is set for this state, which is normal and not
                    // reported. A non-empty path that is missing or has the wrong extension is
                    // reported.
                    if (fileName != string.Empty)
                    {
                        ErrorReporter.Report(new Exception(StringLookup.GetString(-976450511) + fileName +
                            StringLookup.GetString(-976450500)));
                    }

                }
            }
            else
            {
                lImage = null;
                lBmp = null;
                SelectImage(ref lImage, ref lBmp);
                if (lImage != null)
                {
                    int width, height;
                    // When stretched, the image covers the control's full size. Otherwise its own
                    // size is multiplied by the DPI factor: 40x20 at 1.5 gives 60x30.
                    if (stretch)
                    {
                        width = Bounds.Width;
                        height = Bounds.Height;
                    }
                    else
                    {
                        width = (int)(lImage.GetSize().Width * scaleFactor.Width);
                        height = (int)(lImage.GetSize().Height * scaleFactor.Height);
                    }

                    Rectangle lDestRectangle = GetAlignedRect(aLocation,
                        width,
                        height);
                    lImage.Draw(gr, lDestRectangle);
                }
                else if (lBmp != null)
                {
                    Rectangle lDestinationRectangle = GetAlignedRect(aLocation, lBmp.Size.Width, lBmp.Size.Height);
                    // GetAlignedRect puts the right and bottom edges where the width and height
                    // go. Subtracting X and Y turns them back into a size: at X=10 with a 40px
                    // bitmap, 50 becomes 40.
                    lDestinationRectangle.Width -= lDestinationRectangle.X;
                    lDestinationRectangle.Height -= lDestinationRectangle.Y;
                    Rectangle lSourceRectangle = new Rectangle(0, 0, lBmp.Width, lBmp.Height);
                    ImageAttributes lImageAttributes = new ImageAttributes();
                    // The top-left pixel of the bitmap is the transparent colour. Every pixel of
                    // that exact colour is left out when drawing.
                    Color lColor = GetColorKey(lBmp);
                    lImageAttributes.SetColorKey(lColor, lColor);
                    gr.DrawImage(lBmp,
                                 lDestinationRectangle,
                                 lSourceRectangle.X,
                                 lSourceRectangle.Y,
                                 lSourceRectangle.Width,
                                 lSourceRectangle.Height,
                                 GraphicsUnit.Pixel,
                                 lImageAttributes);
                }
            }
            DrawIconCF(gr, aLocation);
            DrawLabel(gr, aLocation);
            OnPainted(gr, aLocation);
        }
        /// <summary>
        /// Priority order: disabled icon when disabled; then pressed (armed and highlighted),
        /// preferring the focused-pressed icon when focused; then focused; then base. A disabled
        /// control with no disabledIcon falls through to the enabled rules.
        /// </summary>
        internal virtual void SelectImage(ref DrawableImage Object, ref Bitmap Image)
        {
            if (!Enabled && disabledIcon != null)
            {
                Object = disabledIcon;
                Image = disabledImage;
            }
            else
            {
                if (isArmed && isHighlighted)
                {
                    if (Focused && focusedPressedIcon != null)
                    {
                        Object = focusedPressedIcon;
                        Image = pressedImage;
                        return;
                    }
                    else
                    {
                        // With no pressed icon, pressing shows the base icon, so the press has no
                        // visual change.
                        if (pressedIcon == null)
                        {
                            Object = baseIcon;
                            Image = normalImage;
                            return;
                        }
                        else
                        {
                            Object = pressedIcon;
                            Image = pressedImage;
                            return;
                        }
                    }
                }
                else
                {
                    if (Focused && focusedIcon != null)
                    {
                        if (isArmed && focusedPressedIcon != null)
                        {
                            Object = focusedPressedIcon;
                            Image = pressedImage;
                            return;
                        }
                        else
                        {
                            if (focusedIcon != null)
                            {
                                Object = focusedIcon;
                                Image = normalImage;
                                return;
                            }
                            else
                            {
                                Object = baseIcon;
                                Image = normalImage;
                                return;
                            }
                        }
                    }
                    else
                    {
                        Object = baseIcon;
                        Image = normalImage;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the file for the current state by the same priority as SelectImage. An empty
        /// path means "not set" and falls back to normalPath and normalSize. The returned Size
        /// always belongs to the returned path.
        /// </summary>
        internal virtual string SelectImagePath(out Size Size)
        {
            string ImageToRenderInWinCE = string.Empty;
            if (Enabled)
            {
                if (isArmed && isHighlighted)
                {
                    if (Focused && focusedPressedPath != string.Empty)
                    {
                        ImageToRenderInWinCE = focusedPressedPath;
                        Size = focusedPressedSize;
                    }
                    else
                    {
                        if (pressedPath == string.Empty)
                        {
                            ImageToRenderInWinCE = normalPath;
                            Size = normalSize;
                        }
                        else
                        {
                            ImageToRenderInWinCE = pressedPath;
                            Size = pressedSize;
                        }
                    }
                }
                else
                {
                    if (Focused && focusedPath != string.Empty)
                    {
                        if (isArmed && focusedPressedPath != string.Empty)
                        {
                            ImageToRenderInWinCE = focusedPressedPath;
                            Size = focusedPressedSize;
                        }
                        else
                        {
                            if (focusedPath != string.Empty)
                            {
                                ImageToRenderInWinCE = focusedPath;
                                Size = focusedSize;
                            }
                            else
                            {
                                ImageToRenderInWinCE = normalPath;
                                Size = normalSize;
                            }
                        }
                    }
                    else
                    {
                        ImageToRenderInWinCE = normalPath;
                        Size = normalSize;
                    }
                }
            }
            else
            {
                // The disabled pressed path is checked before the plain disabled path, so it wins
                // when both are set.
                if (isArmed && isHighlighted && disabledPressedPath != string.Empty)
                {
                    ImageToRenderInWinCE = disabledPressedPath;
                    Size = disabledPressedSize;
                }
                else
                {
                    if (isArmed && isHighlighted && disabledPath != string.Empty)
                    {
                        ImageToRenderInWinCE = disabledPath;
                        Size = disabledSize;
                    }
                    else
                    {
                        ImageToRenderInWinCE = normalPath;
                        Size = normalSize;
                    }
                }
            }
            return ImageToRenderInWinCE;
        }


        /// <summary>
        /// This is the desktop painting path. Failures drawing the state image are swallowed so the
        /// icon and text below still appear.
        /// </summary>
        internal virtual void DrawBackground(Graphics gr, Point aLocation)
        {
            try
            {
                isReady = false;
                if (GetCurrentImage() != null)
                {
                    Rectangle lAligned = GetAlignedRect(aLocation,
                                                        GetCurrentImage().Width,
                                                        GetCurrentImage().Height);

                    Rectangle lSource;

                    if (stretch)
                    {
                        lSource = new Rectangle(0, 0, Width, Height);
                    }
                    else
                    {
                        lSource = new Rectangle(lAligned.X, lAligned.Y, GetCurrentImage().Width, GetCurrentImage().Height);
                    }

                    Rectangle destRectangle = new Rectangle(0, 0, GetCurrentImage().Width, GetCurrentImage().Height);

                    gr.DrawImage(GetCurrentImage(), lSource, destRectangle, GraphicsUnit.Pixel);
                }
            }
            catch (Exception)
            {
                //Failures while rendering the background image are ignored
            }
            DrawIconDesktop(gr, aLocation);
            //Draw the Control's text
            DrawLabel(gr, aLocation);
        }
        /// <summary>
        /// This method can be overriden in subclasses to draw an icon on the top
        /// of the background.
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="aLocation"></param>
        protected virtual void DrawIconCF(Graphics gr, Point aLocation)
        {
            //First try to render the overlay icon if present
            if (overlayIcon != null)
            {
                int x = aLocation.X + (int)(iconOffset.X * scaleFactor.Width);
                int y = aLocation.Y + (int)(iconOffset.Y * scaleFactor.Height);
                // Width and height here are right and bottom edges, the same form GetAlignedRect
                // produces. Draw receives that shape.
                Rectangle lRectangle = new Rectangle(x, y,
                                                (int)(overlayIcon.GetSize().Width * scaleFactor.Width) + x,
                                                (int)(overlayIcon.GetSize().Height * scaleFactor.Height) + y);
                overlayIcon.Draw(gr, lRectangle);
                return;
            }

            //Try to Render the image from the Path Name provided in the iconFileName
            if (WinCESettings.UsePngLibrary && File.Exists(GetAppPath() + StringLookup.GetString(-976450211) + iconFileName))
            {
                int lIconPositionX = aLocation.X + (int)(iconOffset.X * scaleFactor.Width);
                int lIconPositionY = aLocation.Y + (int)(iconOffset.Y * scaleFactor.Height);
                if (iconFileName != null && iconFileName != string.Empty)
                {

                    string lIconFileName = GetAppPath() + StringLookup.GetString(-976450211) + iconFileName;
                    IntPtr lIconInstance = Marshal.StringToBSTR(lIconFileName);
                    // The Graphics cannot be used again until ReleaseHdc below. That is why the
                    // release comes before the error reporting, which may draw or show UI.
                    IntPtr lIconGraphicsHdc = gr.GetHdc();
                    int lResult = DrawPNG(lIconInstance,
                        lIconGraphicsHdc,
                        lIconPositionX,
                        lIconPositionY);
                    gr.ReleaseHdc(lIconGraphicsHdc);
                    Marshal.FreeBSTR(lIconInstance);
                    if (lResult != 0)
                    {

                        // Process error code here 
                        switch (lResult)
                        {
                            case 1:
                                ErrorReporter.Report(new Exception(StringLookup.GetString(-976450190),
                                    new Exception(StringLookup.GetString(-976450129) +
                                    lIconFileName + StringLookup.GetString(-976450451))));
                                break;
                            default:
                                ErrorReporter.Report(new Exception(StringLookup.GetString(-976450556) + lResult.ToString()));
                                break;
                        }
                        // After a reported failure the static icon is not drawn as a replacement.
                        // Only the path that skips the native branch reaches DrawIconStaticCF.
                        return;
                    }
                }
            }
            else
            {
                DrawIconStaticCF(gr, aLocation);
            }
        }

        protected virtual void DrawIconStaticCF(Graphics gr, Point aLocation)
        {
        }

        protected virtual void DrawIconDesktop(Graphics gr, Point aLocation)
        {
            if (GetIconImage() != null)
            {
                int lIconPositionX = aLocation.X + (int)(iconOffset.X * scaleFactor.Width);
                int lIconPositionY = aLocation.Y + (int)(iconOffset.Y * scaleFactor.Height);
                Rectangle lSrcRect = new Rectangle(0, 0, GetIconImage().Width, GetIconImage().Height);
                Rectangle lDestRect = new Rectangle(lIconPositionX, lIconPositionY, lSrcRect.Width, lSrcRect.Height);
                gr.DrawImage(GetIconImage(), lDestRect, lSrcRect, GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// This method can be overriden in subclasses to modify the text location
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="aLocation"></param>
        internal virtual void DrawLabel(Graphics gr, Point aLocation)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                Rectangle lTextFrame = GetTextBounds(aLocation);
                DrawLabelText(gr, lTextFrame);
            }
        }
        /// <summary>
        /// This method can be overriden in subclasses to draw a string on the top
        /// of the background.
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="aFrame"></param>
        internal virtual void DrawLabelText(Graphics gr, Rectangle aFrame)
        {
            // A frame with zero or negative width appears when the margins add up to at least the
            // control width. Nothing is drawn then.
            if (Text == null || Text.Length == 0 || aFrame.Width <= 0)
            {
                return;
            }
            SolidBrush lForegroundColor = new SolidBrush(ForeColor);

            // The text is wrapped to the frame width, so the rows below are drawn one per wrapped
            // line.
            string[] lTextLines = TextWrapper.WordwrapString(gr, Font, Text, aFrame.Width, wrapMode);

            SizeF lMeasuredSize = new SizeF(0, 0);
            float lMaxWidth = 0;
            float lMaxHeight = 0;
            for (int i = 0; i < lTextLines.Length; i++)
            {
                lMeasuredSize = gr.MeasureString(lTextLines[i], Font);
                if (lMaxWidth < lMeasuredSize.Width)
                {
                    lMaxWidth = lMeasuredSize.Width;
                }
                if (lMaxHeight < lMeasuredSize.Height)
                {
                    lMaxHeight = lMeasuredSize.Height;
                }
            }

            // Every row takes the height of the tallest line. Three lines with a tallest of 14
            // give a block 42 high.
            SizeF lTextSize = new SizeF(lMaxWidth, lMaxHeight * lTextLines.Length);
            Rectangle lRow;
            int lXcoordinates = aFrame.X;
            int lYcoordinates = aFrame.Y;
            if (stringFormat.LineAlignment != StringAlignment.Near)
            {
                if (stringFormat.LineAlignment == StringAlignment.Center)
                {
                    // Centring: a frame 46 high with two 14-high lines gives a block of 28 and an
                    // offset of (46-28)/2 = 9. Far alignment would give 18.
                    lYcoordinates += (int)((aFrame.Height - lTextSize.Height) / 2);
                }
                else
                {
                    lYcoordinates += (int)(aFrame.Height - lTextSize.Height);
                }
            }
            lRow = new Rectangle(lXcoordinates, lYcoordinates, aFrame.Width, (int)lMaxHeight);

            // Lines that overflow the frame are clipped to it instead of being drawn over the
            // margins.
            Region lClippedRegion = new Region(aFrame);
            gr.Clip = lClippedRegion;
            lRow.Height = (int)lMaxHeight;
            for (int i = 0; i < lTextLines.Length; i++)
            {
                gr.DrawString(lTextLines[i], Font, lForegroundColor, lRow, stringFormat);
                lRow.Y += (int)lMaxHeight;
            }
            gr.ResetClip();
            lClippedRegion.Dispose();
            lClippedRegion = null;
            lForegroundColor.Dispose();
            lForegroundColor = null;
        }
        /// <summary>
        /// Determines where the text should be positioned while the 
        /// owner button is rendered so that it does not overlap 
        /// the borders of the control
        /// </summary>
        /// <param name="aLocation">current absolute location</param>
        /// <returns>The Frame within which the text string should be positioned</returns>
        internal virtual Rectangle GetTextBounds(Point aLocation)
        {
            // Margins are already scaled here. A 100-wide control with margins of 2 at a factor of
            // 1.5 gives 3+3, leaving 94. The result can be zero or negative for small controls.
            int lWidth = Width - TextMarginLeft - TextMarginRight;
            int lHeight = Height - TextMarginTop - TextMarginBottom;
            return new Rectangle(aLocation.X + TextMarginLeft,
                 aLocation.Y + TextMarginTop,
                 lWidth,
                 lHeight);
        }

        internal virtual Rectangle GetAlignedRect(Point p, int width, int height)
        {
            return ComputeAlignedRect(alignment, stretch, p, width, height);
        }
        internal virtual Rectangle ComputeAlignedRect(Alignment anAlignment, bool stretchImage, Point p, int width, int height)
        {
            Rectangle result;
            int x = 0, y = 0;
            if (stretchImage)
            {
                // The third and fourth arguments are the right and bottom edges (origin plus
                // size), not a size. Callers that need a real width and height subtract X and Y
                // again.
                result = new Rectangle(p.X + x, p.Y + y, p.X + x + width, p.Y + y + height);
                return result;
            }
            else
            {
                switch (anAlignment)
                {
                    case Alignment.TopCenter:
                        // A wider image than the control gives a negative offset, so the image is
                        // centred and overhangs both sides.
                        x = (Width - width) / 2;
                        break;
                    case Alignment.TopRight:
                        x = Width - width;
                        break;
                    case Alignment.MiddleLeft:
                        y = (Height - height) / 2;
                        break;
                    case Alignment.MiddleCenter:
                        x = (Width - width) / 2;
                        y = (Height - height) / 2;
                        break;
                    case Alignment.MiddleRight:
                        x = Width - width;
                        y = (Height - height) / 2;
                        break;
                    case Alignment.BottomLeft:
                        y = Height - height;
                        break;
                    case Alignment.BottomCenter:
                        x = (Width - width) / 2;
                        y = Height - height;
                        break;
                    case Alignment.BottomRight:
                        x = Width - width;
                        y = Height - height;
                        break;
                    case Alignment.TopLeft:
                    default:
                        break;
                }

                // With MiddleCenter, a 100x50 control and a 40x20 image at p=(0,0), x=30 and y=15.
                // The result is (30,15,70,35): left, top, right and bottom edges.
                result = new Rectangle(p.X + x, p.Y + y, p.X + x + width, p.Y + y + height);
                return result;
            }
        }
        /// <summary>
        /// Renders the parent's offscreen image behind the control at the desired position (aLocation),
        /// or clears the surface with the appropriate background colour.
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="aLocation"></param>

        internal virtual void DrawParentBackground(Graphics gr, Point aLocation)
        {
            // When the parent offers an offscreen image, the pixels under this control are copied
            // from it. This gives the look of transparency, which the platform does not do
            // natively for child controls.
            IControlBackground parentBackground = Parent as IControlBackground;
            if (parentBackground == null || parentBackground.OffscreenImage == null)
            {
                // Without a parent offscreen image, a Transparent button falls back to the
                // parent's solid colour. With no parent at all, the control's own BackColor is
                // used, even if it is Transparent.
                if (Parent != null)
                {
                    if (BackColor.Equals(Color.Transparent))
                    {
                        gr.Clear(Parent.BackColor);
                        return;
                    }
                }
                gr.Clear(BackColor);
                return;
            }
            Rectangle lRectangle = Bounds;
            lRectangle.X = Bounds.X;
            lRectangle.Y = Bounds.Y;
            if (gr != null)
            {
                // Bounds is in parent coordinates, so it selects the matching area of the parent's
                // image. That area is then drawn at aLocation on the target surface.
                gr.DrawImage(parentBackground.OffscreenImage,
                    aLocation.X,
                    aLocation.Y,
                    lRectangle,
                    GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// The framework's DPI factor is stored for text, margins and icon offsets only while
        /// AutoScale is on. Layout scaling by the base class happens either way.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            if (autoScaleEnabled)
            {
                scaleFactor = factor;
            }
            base.ScaleControl(factor, specified);
        }
        private Color GetColorKey(Bitmap bmp)
        {
            return bmp.GetPixel(0, 0);
        }

        #region Force redraw methods
        public override void Refresh()
        {
            // Dropping the cache first makes Refresh rebuild the CE image instead of reusing the
            // stale one.
            InvalidateImageCache();
            base.Refresh();
        }
        #endregion
        #region Refresh and image loading
        /// <summary>
        /// Passing false repaints from the existing cache. Pass true when the look of the control
        /// changed.
        /// </summary>
        internal void RefreshControl(bool clearOriginalImage)
        {
            if (clearOriginalImage)
            {
                InvalidateImageCache();
            }
            base.Refresh();
        }
        /// <summary>
        /// Any existing icon is disposed first, so an empty name or null assembly leaves the slot
        /// cleared. Nothing is loaded in the designer, and failures are reported with err instead
        /// of thrown.
        /// </summary>
        internal static void LoadIconLayer(ref DrawableImage layer, Assembly assembly, string pngName, string err)
        {
            if (layer != null)
            {
                layer.Dispose();
                layer = null;
            }
            if (assembly == null || pngName == null || pngName.Length == 0)
            {
                return;
            }
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                try
                {
                    layer = DrawableImage.FromResource(assembly, pngName);
                }
                catch (Exception)
                {
                    ErrorReporter.Report(new ArgumentException(err));
                }
            }

        }
        #endregion
        /// <summary>
        /// Returns the directory of the executing assembly
        /// </summary>
        public static string GetAppPath()
        {
            Assembly lAssembly = Assembly.GetExecutingAssembly();
            // CodeBase is a file URI; its local path gives the folder of the assembly's own
            // location. Image file names are relative to it.
            return Path.GetDirectoryName(new Uri(lAssembly.GetName().CodeBase).LocalPath);
        }
        /// <summary>
        /// Tries the path as given, then relative to the application folder. Returns Size.Empty
        /// when neither exists. The bitmap is disposed once its size is read.
        /// </summary>
        protected static Size GetImageSize(string aFilePath)
        {
            string path = aFilePath;
            if (!File.Exists(path))
            {
                path = Path.Combine(GetAppPath(), aFilePath);
            }
            if (!File.Exists(path))
            {
                return Size.Empty;
            }
            using (Bitmap bmp = new Bitmap(path))
            {
                return new Size(bmp.Width, bmp.Height);
            }
        }
    }
}
