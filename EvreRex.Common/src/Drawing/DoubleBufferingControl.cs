using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace EvreRex.Common.Drawing
{
    /// <summary>
    /// Abstract class that adds DoubleBuffering and Transparent support to WinForms
    /// and allow images alpha blend
    /// </summary>
    [DesignTimeVisible(false)]
    public abstract class DoubleBufferingControl : System.Windows.Forms.UserControl
    {
        #region Fields (7)

        /// <summary> 
        /// Guarda el background del parent dibujado dentro del evento OnPaint
        /// </summary>
        protected Bitmap m_BmpBackground;
        /// <summary>
        /// Shows whether the background of the control is dirty
        /// </summary>
        protected bool DirtyBackground;
        /// <summary>
        /// Shows whether the foreground of the control is dirty
        /// </summary>
        protected bool DirtyForeground;
        /// <summary>
        /// Flag that enables the back-buffers; it is cleared when the control
        /// is hosted by the windows form designer
        /// </summary>
        private bool bUseBackBuffers;
        /// <summary>
        /// Protege la imagen de los controles hijos del control durante el evento OnPaint 
        /// </summary>
        protected Bitmap m_BmpOffscreen;
        private System.ComponentModel.IContainer components;
        bool m_bInPaint = true;
        /// <summary>
        /// Layers a derived control may compose itself; the base class leaves them to it
        /// </summary>
        protected Bitmap m_BmpForeground;
        protected Bitmap m_BmpControlBitmap;
        protected Graphics gfxControl;
        private byte m_OpacityPercent = 100;
        /// <summary>
        /// The parent whose PropertyChanged is hooked and its handler, unhooked on the next parent change
        /// </summary>
        private INotifyPropertyChanged m_NotifyingParent;
        private PropertyChangedEventHandler m_ParentChangedHandler;

        #endregion Fields 

        #region Constructors (1)

        /// <summary>
        /// Constructor
        /// </summary>
        public DoubleBufferingControl()
        {
            // InitializeComponent runs first so the components container exists before any flag is
            // set; Dispose relies on it being non-null to release it.
            InitializeComponent();

            //flag that is initialized to true because we are in 
            //the constructor of the control.
            bUseBackBuffers = true;

            //no bitmap at construction time
            m_BmpBackground = null;
            // Both layers start dirty so the first paint builds the background bitmap and then the
            // offscreen copy before anything is drawn to the screen.
            DirtyBackground = true;
            DirtyForeground = true;
        }

        /// <summary>
        /// Release memory for background and offscreen images if disposing occurs
        /// </summary>
        /// <param name="disposing">Windows Form disposing state</param>
        protected override void Dispose(bool disposing)
        {

            // Bitmaps are released only on an explicit dispose; on the finalizer path they are
            // left alone because they may already have been finalized.
            if (disposing)
            {
                if (m_BmpOffscreen != null)
                {
                    m_BmpOffscreen.Dispose();
                    m_BmpOffscreen = null;
                }

                if (m_BmpBackground != null)
                {
                    m_BmpBackground.Dispose();
                    m_BmpBackground = null;
                }
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Constructors 

        #region Methods (10)

        // Protected Methods (8) 
        /// <summary>
        /// Overrides the painting of background to prevent clipped background
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //do not use OnPaintBackground
        }

        /// <summary>
        /// Retrieve the parent background image by painting it in the backbuffer
        /// and call also Draw method to paint things in it 
        /// </summary>
        /// <param name="e">Paint ARgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            //m_bInPaint as a new flag to avoid re-entrance
            //when some invalidations occur on paint. m_bInpaint behave as
            //a lock
            if (base.Site != null && base.Site.DesignMode)
            {
                // Under the designer the back-buffers are switched off and every paint draws
                // straight to the screen, so designer changes always show without cached bitmaps.
                bUseBackBuffers = false;
            }
            //extended drawing version
            if (bUseBackBuffers)
            {
                //##prepare back-buffers if needed!
                //check for existing bitmap
                if (m_BmpBackground == null)
                    m_BmpBackground = new Bitmap(ClientSize.Width, ClientSize.Height);

                // dibujar el background:
                //##must redraw background?
                if (DirtyBackground)
                {
                    //-->if yes, create a graphics instance and redraw graphics content
                    //dibujar el background a un bitmap
                    using (Graphics gxOff = Graphics.FromImage(m_BmpBackground))
                    {
                        // The background bitmap is rebuilt only when it is marked dirty, so a
                        // foreground-only change reuses the cached parent image.
                        DrawBackGround(gxOff);
                        DirtyBackground = false;
                    }
                }

                // The offscreen bitmap is a fresh clone of the background each time, so the
                // foreground is always drawn over a clean background and never over an older
                // foreground.
                if (DirtyForeground)
                {
                    //usar la implementacion de Draw(Graphics object) en las clases derivadas!
                    //previamente coge la imagen de background y los mete en el offscreen
                    //##must redraw foreground?

                    //create separated back-buffer for dirty foreground
                    if (m_BmpOffscreen != null)
                    {
                        // The previous offscreen bitmap is disposed before it is replaced so its
                        // native memory does not pile up across repaints.
                        m_BmpOffscreen.Dispose();
                    }

                    m_BmpOffscreen = (Bitmap)m_BmpBackground.Clone();

                    //-->if yes, create a graphics instance and redraw graphics content
                    using (Graphics gxOff = Graphics.FromImage(m_BmpOffscreen))
                    {
                        Draw(gxOff);
                        DirtyForeground = false;
                    }


                    //##we can draw immediatelly
                    //paint back-buffer (offscreen)
                }

                // This is the single blit to the screen; flicker is avoided because every layer
                // was composed offscreen first.
                if (Opacity == 255)
                {
                    e.Graphics.DrawImage(m_BmpOffscreen, 0, 0);
                }
                else
                {
                    // The foreground is blended over the background at Opacity.
                    e.Graphics.DrawImage(m_BmpBackground, 0, 0);
                    BmGraphics.DrawAlpha(e.Graphics, m_BmpOffscreen, Opacity, 0, 0);
                }
            }
            else
            {
                // Without buffers nothing is cached, so the background is marked dirty to keep the
                // flag consistent if buffering is switched back on.
                DirtyBackground = true;
                DrawBackGround(e.Graphics);
                Draw(e.Graphics);
            }


            base.OnPaint(e);
            // Resetting the flag here allows the next ReDraw call to invalidate again; between an
            // Invalidate and this point further ReDraw calls only set dirty flags.
            m_bInPaint = true;
        }

        /// <summary>
        /// Paints the background layer; by default it calls DrawBackground.
        /// </summary>
        /// <param name="gxOff">Graphics object that represents the background</param>
        protected virtual void DrawBackGround(Graphics gxOff)
        {
            DrawBackground(gxOff);
        }

        /// <summary>
        /// Retrieve the parent background and paint it in the background layer.
        /// </summary>
        /// <param name="gxOff">Graphics object that represents the background</param>
        protected virtual void DrawBackground(Graphics gxOff)
        {
            // The parent type is resolved by name at run time; if it cannot be found the control
            // falls back to the parent's back colour.
            Type parentType = Type.GetType("EvreRex.ProgressBar.TransparentLabel");

            // parent is not a transparent label
            if (parentType == null || !(parentType.IsInstanceOfType(Parent)))
            {
                //no BackgroundImage to take from the parent, use its back color
                gxOff.Clear(Parent.BackColor);
            }
            else
            {
                // A transparent parent supplies its background image so the bar looks see-through
                // over it.
                getImageFromParent(parentType, gxOff);
            }

        }

        /// <summary>
        /// Ask the control for redraw its background. Use when the BackgroundImage
        /// of the Parent change suddenly and it needs to be updated
        /// </summary>
        /// <param name="e"></param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // The former parent is unhooked, so it neither keeps this control alive nor redraws it
            // after a move to another parent or a dispose (which clears Parent).
            if (m_NotifyingParent != null)
            {
                m_NotifyingParent.PropertyChanged -= m_ParentChangedHandler;
                m_NotifyingParent = null;
            }

            // Only parents that raise PropertyChanged can tell the control that their background
            // image has changed.
            if (Parent is INotifyPropertyChanged)
            {
                INotifyPropertyChanged c = Parent as INotifyPropertyChanged;

                // delegate to redraw background
                m_ParentChangedHandler = delegate(object o, PropertyChangedEventArgs args)
                {
                    // Only a BackgroundImage change, or a null or empty name (every property
                    // changed), forces a background rebuild; every other property name is ignored.
                    if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName.Equals("BackgroundImage"))
                    {
                        ReDrawBackground();
                    }
                };
                c.PropertyChanged += m_ParentChangedHandler;
                m_NotifyingParent = c;
            }
        }

        /// <summary>
        /// Virtual class that should be override to paint in the foreground
        /// </summary>
        /// <param name="gxOff">Foreground graphics</param>
        protected virtual void Draw(Graphics gxOff)
        { }

        /// <summary>
        /// Calls to ReDraw the background of the Control
        /// </summary>
        protected void ReDrawBackground()
        {
            DirtyBackground = true;
            // Both flags are set because the foreground is drawn onto a clone of the background,
            // so a new background also needs a new foreground.
            DirtyForeground = true; //because background and foreground share the same bitmap
            // Only the first request between two paints calls Invalidate; later ones just mark
            // layers dirty and are picked up by the pending paint.
            if (m_bInPaint)
            {
                Invalidate();
                m_bInPaint = false;
            }
        }

        /// <summary>
        /// Calls to ReDraw the foreground of the control
        /// </summary>
        protected void ReDrawForeground()
        {
            DirtyForeground = true;
            if (m_bInPaint)
            {
                Invalidate();
                m_bInPaint = false;
            }
        }

        /// <summary>
        /// Same as ReDrawBackground
        /// </summary>
        protected void RedrawBackground()
        {
            ReDrawBackground();
        }

        /// <summary>
        /// Same as ReDrawForeground
        /// </summary>
        protected void RedrawForeground()
        {
            ReDrawForeground();
        }

        /// <summary>
        /// Opacity of the foreground over the background, in percent (0 to 100)
        /// </summary>
        public byte OpacityPercent
        {
            get { return m_OpacityPercent; }
            set
            {
                m_OpacityPercent = Math.Min(value, (byte)100);
                ReDrawForeground();
            }
        }

        /// <summary>
        /// Opacity of the foreground, from 0 (transparent) to 255 (opaque)
        /// </summary>
        public byte Opacity
        {
            get { return (byte)(m_OpacityPercent * 255 / 100); }
        }

        /// <summary>
        /// Raised when the control's image has changed
        /// </summary>
        public event GraphicsChangedEventHandler GraphicsChanged;

        /// <summary>
        /// Raises GraphicsChanged
        /// </summary>
        protected virtual void OnGraphicsChanged(EventArgs e)
        {
            if (GraphicsChanged != null)
            {
                GraphicsChanged(this, e);
            }
        }

        /// <summary>
        /// Draws the part of the control's image inside area at the origin of gfx
        /// </summary>
        public void GetMyBackground(Graphics gfx, Rectangle area)
        {
            if (m_BmpOffscreen != null)
            {
                gfx.DrawImage(m_BmpOffscreen, 0, 0, area, GraphicsUnit.Pixel);
                return;
            }
            gfx.Clear(BackColor);
        }

        /// <summary>
        /// Recalculate the bitmap size and position
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // Both bitmaps match the old ClientSize, so they are disposed here and OnPaint
            // recreates them at the new size.
            if (m_BmpOffscreen != null)
            {
                m_BmpOffscreen.Dispose();
                m_BmpOffscreen = null;
            }

            if (m_BmpBackground != null)
            {
                m_BmpBackground.Dispose();
                m_BmpBackground = null;
            }

            DirtyBackground = true;
            DirtyForeground = true;
            base.OnResize(e);

        }

        // Private Methods (2) 

        /// <summary>
        /// Paint the image from parent props into a graphic context
        /// </summary>
        /// <param name="type">Parent type represents TransparentLabel</param>
        /// <param name="gxOff">Graphic context to put the parent image</param>
        private void getImageFromParent(Type type, Graphics gxOff)
        {


            //BackgroundImage property of Label is accessed 
            PropertyInfo pBackgroundImage = type.GetProperty("BackgroundImage");

            if (pBackgroundImage != null)
            {
                //BackgroundImage get accessor invocation
                Bitmap b = pBackgroundImage.GetValue(Parent, null) as Bitmap;

                if (b != null)
                {
                    // Uses sourceRect (ClientSize) of Draw method to DrawImage 
                    // a region from handle of parent controlthat overlaps the location of the
                    // Progress Control
                    Rectangle destRect = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
                    // The source rectangle is moved to this control's Location, so the part of the
                    // parent image under the bar is copied. For example, a bar at (10, 40) sized
                    // 100x20 copies parent pixels (10..110, 40..60).
                    Rectangle srcRect = destRect;
                    srcRect.Location = this.Location;

                    gxOff.DrawImage(b, destRect, srcRect, GraphicsUnit.Pixel);
                }
                else
                {
                    // clear background
                    gxOff.Clear(Parent.BackColor);
                }

            }
            else
            {
                // A TransparentLabel parent without a BackgroundImage property cannot be painted,
                // so this is treated as an error instead of falling back to a colour.
                throw new MissingMethodException("Description property not found");
            }

        }

        /// <summary>
        /// Call to Init Components of UserControl(starting point of the control)
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        #endregion Methods 
    }
}
