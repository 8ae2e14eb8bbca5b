#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using EvreRex.Common;

#endregion

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Form with a background image.
	/// </summary>
	public class TForm : Form, IControlBitmap, INotifyPropertyChanged, IDisposable, IControlBackground
    {
        /// <summary>
        /// Bitmap of the static background. Shared among all forms.
        /// </summary>
        private static Bitmap bitmap;
        /// <summary>
        /// Rectangle of the static background bitmap.
        /// </summary>
        private static Rectangle rectangle;

		/// <summary>
		/// Form-sized rendering of the static background. Shared across all forms.
		/// </summary>
		private static Bitmap bkbitmap;

		public TForm()
		{
			// A form that is never resized still stretches its background over its client area.
			this.originalBounds = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);
		}

		/// <summary>
		/// Static background - all instances of TForm without their own background image will use this.
		/// </summary>
		public static Bitmap StaticBackgroundImage
		{
			get
			{
				return bitmap;
			}
			set
			{
				bitmap = value;
				// Update static information that all the forms depend on.
				UpdateStatics();
			}
		}

		/// <summary>
		/// Recalculate static information. Because this should only occur infrequently,
		/// it is not worrisome to allocate memory as needed.
		/// </summary>
		private static void UpdateStatics()
		{
			// A null static image keeps the old rectangle, which is harmless because painting
			// checks the image first. The shared rendering is always dropped so the next paint
			// rebuilds it.
			if (bitmap != null)
			{
				rectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			}

			if (bkbitmap != null)
			{
				bkbitmap.Dispose();
				bkbitmap = null;
			}
		}

		/// <summary>
		/// Event that triggers when a property on the control has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The form has changed. If the specific property is capable of modifying the
		/// visual display of the TransparentControl, call Invalidate after making the
		/// internal changes to the control.
		/// </summary>
		/// <param name="e">Specifies which property was changed</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// Send out a cascade event.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}

			// Only a change of the painted background tells children to re-copy their region.
			if (e.PropertyName == "backgroundcolor") {
				this.OnGraphicsChanged(EventArgs.Empty);
			}
		}

        /// <summary>
        /// Set to false to turn off background image stretching.
        /// </summary>
        private bool stretchBackground = true;
        /// <summary>
        /// Set to false to turn off background image stretching.
        /// </summary>
        /// <example>
        /// <code>
        /// this.control.StretchBackground = false;
        /// </code>
        /// </example>
        public bool StretchBackground
        {
            get
            {
                return this.stretchBackground;
            }
            set
            {
                if (this.stretchBackground != value)
                {
                    this.stretchBackground = value;

                    // The buffer holds the old stretch mode, so it is discarded before repainting.
                    // A form without its own image shows the shared rendering, which is dropped too.
                    this.Clear();
                    if (this.backgroundImage == null)
                        TForm.UpdateStatics();

                    this.Invalidate();
                    OnPropertyChanged(new PropertyChangedEventArgs("stretchbackground"));
                }
            }
        }

        /// <summary>
        /// The designer writes this property only when it differs from the default of true.
        /// </summary>
        protected virtual bool ShouldSerializeStretchBackground()
        {
            return !this.stretchBackground;
        }

		private Point origin = new Point(0, 0);
        
		public override Color BackColor {
			get {
				return base.BackColor;
			}
			set {
				if (value != base.BackColor)
				{
					base.BackColor = value;

					this.Clear();
					if (this.backgroundImage == null)
						TForm.UpdateStatics();

					base.Invalidate();
					OnPropertyChanged(new PropertyChangedEventArgs("backgroundcolor"));
				}
			} 
		}

		private bool doubleBufferingEnabled = true;

		public bool EnableDoubleBuffering
		{
			get
			{
				return this.doubleBufferingEnabled;
			}
			set
			{
				if (this.doubleBufferingEnabled != value)
				{
					this.doubleBufferingEnabled = value;

					this.OnPropertyChanged(new PropertyChangedEventArgs("doublebuffering"));
				}
			} 
		}


        private Bitmap backgroundImage;

		/// <summary>
		/// Source rectangle of the background image.
		/// </summary>
		private Rectangle backgroundSource;

		public Bitmap BackgroundImage
		{
			get
			{
				// With no image of its own, the form reports the shared static image, so callers
				// see whichever picture is actually painted.
				return (this.backgroundImage == null && TForm.bitmap != null) ? TForm.bitmap : this.backgroundImage;
			}
			set
			{
				this.backgroundImage = value;

				// Raise the event.
				this.OnBackgroundImageChanged();
				this.OnPropertyChanged(new PropertyChangedEventArgs("backgroundimage"));
			}
		}

		protected virtual bool ShouldSerializeBackgroundImage()
		{
			// The designer serializes only the form's own image, never the shared static one.
			return (this.backgroundImage != null);
		}

		/// <summary>
		/// Called when the BackgroundImage property is changed.
		/// </summary>
		private void OnBackgroundImageChanged()
		{
			if (this.backgroundImage != null)
			{
				this.backgroundSource = new Rectangle(0, 0, this.backgroundImage.Width, this.backgroundImage.Height);
			}

			this.Clear();

			base.Invalidate();
		}


		private Bitmap offscreenBitmap;

		private Graphics offscreenGraphics;

		/// <summary>
		/// Client area of the form, used as the destination when stretching the background.
		/// </summary>
		private Rectangle originalBounds;

		public Bitmap OffscreenImage
		{ 
			get 
			{
				// The buffer is rebuilt lazily after Clear has dropped it, so readers always get a
				// picture for the current size and settings.
				if (this.offscreenBitmap == null)
				{
					this.UpdateOffscreenBitmap();
				}

				// Forms without their own image have no offscreen buffer and hand out the shared
				// form-sized rendering instead. It is sized to whichever form rendered it last.
				if ((this.backgroundImage == null) && (TForm.bkbitmap != null))
				{
					return TForm.bkbitmap;
				}

				return this.offscreenBitmap;
			}
		}

		#region Dispose implementation

		/// <summary>
        /// Destructor.
        /// </summary>
        ~TForm()
        {
            this.Dispose(false);
        }

        bool disposed;

        /// <summary>
        /// Implementation of the IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Managed buffers and the base form are released only on explicit disposal. The
                // finalizer path only marks the object as disposed.
                if (disposing)
                {
					this.Clear();
                    base.Dispose(true);
                }
                disposed = true;
            }
		}

		#endregion


		/// <summary>
		/// Change the background with a transition. aDuration specifies the amount of time, in miliseconds,
		/// to transition.
		/// </summary>
		public void ChangeBackground(Bitmap aBitmap, AnimationType anAnimationType, int aDuration, bool aMoveOldBitmap)
		{
			// A form without a background has no old picture to move, and without a new picture
			// there is nothing to merge with it; only the new one (or nothing) slides in.
			aMoveOldBitmap = aMoveOldBitmap && this.OffscreenImage != null && aBitmap != null;

			// The slide draws straight to the screen, outside the paint cycle. This Graphics is
			// released before the new image is assigned.
			Graphics g = this.CreateGraphics();

			switch (anAnimationType)
			{
				case AnimationType.MoveFromLeftToRight:
					this.MoveFromLeftToRight(g, aDuration, aBitmap, aMoveOldBitmap);
					break;

				case AnimationType.MoveFromRightToLeft:
					this.MoveFromRightToLeft(g, aDuration, aBitmap, aMoveOldBitmap);
					break;

				case AnimationType.MoveFromTopToBottom:
					this.MoveFromTopToBottom(g, aDuration, aBitmap, aMoveOldBitmap);
					break;

				case AnimationType.MoveFromBottomToTop:
					this.MoveFromBottomToTop(g, aDuration, aBitmap, aMoveOldBitmap);
					break;
			}

			if (g != null)
			{
				g.Dispose();
				g = null;
			}

			// The final background is set only after the animation. The setter clears the buffers
			// and invalidates, so the next paint shows the new image normally. The temporary
			// frames are disposed, but aBitmap is kept as the form's image.
			this.BackgroundImage = aBitmap;
		}

		private void MoveFromRightToLeft(Graphics g, int aDuration, Bitmap aBitmap, bool aMoveOldBitmap)
		{
			Point location = new Point(this.Width, 0);
			// The start time is taken 5 ms early, so the first measured frame time is never zero.
			int tick = Environment.TickCount - 5;
			int move = (int)(25F * DpiFactor);
			bool isFirst = true;

			Bitmap onscreen = null;
			Bitmap offscreen = null;

			if (aMoveOldBitmap)
			{
				// Create a moving background (two images in one, side-by-side).
				this.MergeBitmappies(ref onscreen, aBitmap, true, true);
			}
			else
			{
				this.SimpleBitmap(ref offscreen, aBitmap);
			}

			while (location.X > 0)
			{
				if (isFirst)
				{
					// The clock is restarted right before the first draw, so only the cost of one
					// frame is measured.
					tick = Environment.TickCount - 5;
				}

				if (onscreen != null)
				{
					// The merged strip holds the old picture on the left and the new one on the
					// right. Drawing it at X - Width moves from showing the old one (X = Width) to
					// showing the new one (X = 0).
					g.DrawImage(onscreen, location.X - this.Width, 0);
				}
				else
				{
					g.DrawImage(offscreen, location.X, 0);
				}

				// The step size is computed once, after the first frame. It is clamped to at least
				// 1, so it is never recomputed and the loop always advances.
				if (isFirst || move <= 0)
				{
					// Measure the difference in time.
					tick = Environment.TickCount - tick;

					// Get the total number of ticks times 20, which is how often we draw.
					if (aDuration / tick == 0)
					{
						move = this.Width;
					}
					else
					{
						move = (this.Width / (aDuration / tick));
						// Integer division can give 0 when the duration allows more frames than
						// there are pixels. One pixel per frame keeps the loop finite.
						move = (move <= 0) ? 1 : move;
					}

					isFirst = false;
				}

				// Without the old picture, only the new one slides in over whatever is on screen.
				location.X -= move;
			}

			this.DestroyBitmaps(onscreen, offscreen);
		}

		private void MoveFromLeftToRight(Graphics g, int aDuration, Bitmap aBitmap, bool aMoveOldBitmap)
		{
			Point location = new Point(-this.Width, 0);
			int tick = Environment.TickCount - 5;
			int move = (int)(25F * DpiFactor);
			bool isFirst = true;

			Bitmap onscreen = null;
			Bitmap offscreen = null;

			if (aMoveOldBitmap)
			{
				// Create a moving background (two images in one, side-by-side).
				this.MergeBitmappies(ref onscreen, aBitmap, true, false);
			}
			else
			{
				this.SimpleBitmap(ref offscreen, aBitmap);
			}

			while (location.X < 0)
			{
				if (isFirst)
				{
					tick = Environment.TickCount - 5;
				}

				if (onscreen != null)
				{
					// Here the new picture is on the left and the old one on the right. Drawing at
					// X, which starts at -Width, first shows the old one and ends showing the new
					// one at X = 0.
					g.DrawImage(onscreen, location.X, 0);
				}
				else
				{
					g.DrawImage(offscreen, location.X, 0);
				}

				if (isFirst || move <= 0)
				{
					// Measure the difference in time.
					tick = Environment.TickCount - tick;

					// Get the total number of ticks times 20, which is how often we draw.
					if (aDuration / tick == 0)
					{
						move = this.Width;
					}
					else
					{
						move = (this.Width / (aDuration / tick));
						move = (move <= 0) ? 1 : move;
					}

					isFirst = false;
				}

				location.X += move;
			}

			this.DestroyBitmaps(onscreen, offscreen);
		}

		private void MoveFromBottomToTop(Graphics g, int aDuration, Bitmap aBitmap, bool aMoveOldBitmap)
		{
			Point location = new Point(0, this.Height);
			int tick = Environment.TickCount - 5;
			int move = (int)(25F * DpiFactor);
			bool isFirst = true;

			Bitmap onscreen = null;
			Bitmap offscreen = null;

			if (aMoveOldBitmap)
			{
				// Create a moving background (two images in one, top-to-bottom).
				this.MergeBitmappies(ref onscreen, aBitmap, false, true);
			}
			else
			{
				this.SimpleBitmap(ref offscreen, aBitmap);
			}

			while (location.Y > 0)
			{
				if (isFirst)
				{
					tick = Environment.TickCount - 5;
				}

				if (onscreen != null)
				{
					// Vertical counterpart: old picture on top, new below. Drawing at Y - Height
					// ends with the new picture in view.
					g.DrawImage(onscreen, 0, location.Y - this.Height);
				}
				else
				{
					g.DrawImage(offscreen, 0, location.Y);
				}

				if (isFirst || move <= 0)
				{
					// Measure the difference in time.
					tick = Environment.TickCount - tick;

					// Get the total number of ticks times 20, which is how often we draw.
					if (aDuration / tick == 0)
					{
						move = this.Height;
					}
					else
					{
						move = (this.Height / (aDuration / tick));
						move = (move <= 0) ? 1 : move;
					}

					isFirst = false;
				}

				location.Y -= move;
			}

			this.DestroyBitmaps(onscreen, offscreen);
		}

		private void MoveFromTopToBottom(Graphics g, int aDuration, Bitmap aBitmap, bool aMoveOldBitmap)
		{
			Point location = new Point(0, -this.Height);
			int tick = Environment.TickCount - 5;
			int move = (int)(25F * DpiFactor);
			bool isFirst = true;

			Bitmap onscreen = null;
			Bitmap offscreen = null;

			if (aMoveOldBitmap)
			{
				// Create a moving background (two images in one, top-to-bottom).
				this.MergeBitmappies(ref onscreen, aBitmap, false, false);
			}
			else
			{
				this.SimpleBitmap(ref offscreen, aBitmap);
			}

			while (location.Y < 0)
			{
				if (isFirst)
				{
					tick = Environment.TickCount - 5;
				}

				if (onscreen != null)
				{
					// New picture on top, old below. Y runs from -Height up to 0.
					g.DrawImage(onscreen, 0, location.Y);
				}
				else
				{
					g.DrawImage(offscreen, 0, location.Y);
				}

				if (isFirst || move <= 0)
				{
					// Measure the difference in time.
					tick = Environment.TickCount - tick;

					// Get the total number of ticks times 20, which is how often we draw.
					if (aDuration / tick == 0)
					{
						move = this.Height;
					}
					else
					{
						move = (this.Height / (aDuration / tick));
						move = (move <= 0) ? 1 : move;
					}

					isFirst = false;
				}

				location.Y += move;
			}

			this.DestroyBitmaps(onscreen, offscreen);
		}

		private void DestroyBitmaps(Bitmap onscreen, Bitmap offscreen)
		{
			if (onscreen != null)
			{
				onscreen.Dispose();
				onscreen = null;
			}

			if (offscreen != null)
			{
				offscreen.Dispose();
				offscreen = null;
			}
		}

		/// <summary>
		/// The new picture is scaled to the current background size, so the slide ends matching the
		/// stretched look.
		/// </summary>
		private void SimpleBitmap(ref Bitmap offscreen, Bitmap aBitmap)
		{
			if (offscreen != null)
			{
				offscreen.Dispose();
				offscreen = null;
			}

			// Create a new offscreen buffer.
			// Get a width and height equal to the current form.
			offscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

			// Without a new picture the buffer stays empty.
			if (aBitmap == null)
				return;

			// Create a graphics from this so we can draw a texture onscreen.
			using (Graphics g = Graphics.FromImage(offscreen))
			{
				// Draw the background texture.
				g.DrawImage(
					aBitmap,
					new Rectangle(0, 0, offscreen.Width, offscreen.Height),
					new Rectangle(0, 0, aBitmap.Width, aBitmap.Height),
					GraphicsUnit.Pixel);

			}
		}

		/// <summary>
		/// This function creates a dual bitmap (two side by side) from the texture passed in and the current
		/// offscreen image.
		/// </summary>
		private void MergeBitmappies(ref Bitmap onscreen, Bitmap aBitmap, bool doubleWidth, bool first)
		{
			// With no new picture there is nothing to merge. onscreen stays null and the caller
			// falls back to the single-picture path.
			if (aBitmap == null)
			{
				return;
			}

			if (onscreen != null)
			{
				onscreen.Dispose();
				onscreen = null;
			}

			// Create a new offscreen buffer.
			// Get a width and height equal to the current form and width times two.
			onscreen = new Bitmap((this.OffscreenImage.Width * ((doubleWidth) ? 2 : 1)), (this.OffscreenImage.Height * ((doubleWidth) ? 1 : 2)));

			// Create a graphics from this so we can draw a texture onscreen.
			using (Graphics g = Graphics.FromImage(onscreen))
			{
				// Draw the background texture.
				g.DrawImage(
					this.OffscreenImage,
					new Rectangle((first) ? 0 : ((doubleWidth) ? this.OffscreenImage.Width : 0),
						(doubleWidth) ? 0 : ((first) ? 0 : this.OffscreenImage.Height),
						this.OffscreenImage.Width,
						this.OffscreenImage.Height),
					new Rectangle(0, 0, this.OffscreenImage.Width, this.OffscreenImage.Height),
					GraphicsUnit.Pixel);

				g.DrawImage(
					aBitmap,
					new Rectangle((doubleWidth) ? ((first) ? this.OffscreenImage.Width : 0) : 0,
						(doubleWidth) ? 0 : ((first) ? this.OffscreenImage.Height : 0),
						this.OffscreenImage.Width,
						this.OffscreenImage.Height),
					new Rectangle(0, 0, aBitmap.Width, aBitmap.Height),
					GraphicsUnit.Pixel);
			}
		}

		private float DpiFactor
		{
			get
			{
				// The scale is relative to 96 dpi. At 192 dpi the factor is 2, so the initial 25
				// px step becomes 50.
				return this.CurrentAutoScaleDimensions.Height / 96F;
			}
		}


		/// <summary>
		/// This event is fired by the Windows forms Draw engine
		/// and then we send it down the tree and recursively draw
		/// all of our children.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// With buffering off, the background is repainted from the source image on every paint
			// and no buffer is kept.
			if (this.doubleBufferingEnabled == true)
			{
				this.UpdateOffscreenBitmap();

				// A form with its own image paints from its private buffer. Otherwise it uses the
				// shared rendering of the static image, or just the back color.
				if (this.offscreenBitmap != null)
				{
					// Simple!
					e.Graphics.DrawImage(this.offscreenBitmap, 0, 0);
				}
				else if (TForm.bitmap != null)
				{
					// The shared rendering is built by the first form that needs it and reused by
					// others of the same size.
					if (TForm.bkbitmap == null)
					{
						this.CreateBackgroundBitmap();
					}

					if (TForm.bkbitmap != null)
					{
						// Simple also.
						e.Graphics.DrawImage(TForm.bkbitmap, 0, 0);
					}
				}
				else
				{
					// ...and this is simpler.
					e.Graphics.Clear(this.BackColor);
				}
			}
			else
			{
				this.OnPaintBackground(e.Graphics);
			}
		}

		/// <summary>
		/// Update the offscreen bitmap if the background image is set.
		/// </summary>
		private void UpdateOffscreenBitmap()
		{
			// The private buffer is built once and reused until Clear disposes it on resize or on
			// a change of image, color or stretching.
			if (this.offscreenBitmap == null && this.backgroundImage != null)
			{
				this.offscreenBitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

				if (this.offscreenGraphics != null)
				{
					this.offscreenGraphics.Dispose();
					this.offscreenGraphics = null;
				}

				// Get another graphics.
				this.offscreenGraphics = Graphics.FromImage(this.offscreenBitmap);

				this.OnPaintBackground(this.offscreenGraphics);

				// Reporting "backgroundcolor" raises GraphicsChanged, so child controls copy their
				// region again from the fresh buffer.
				this.OnPropertyChanged(new PropertyChangedEventArgs("backgroundcolor"));
			}
			else
			{
				// Without its own image, the form refreshes the shared rendering instead. That
				// rendering is recreated only when missing or sized for a different form.
				if (this.backgroundImage == null && TForm.bitmap != null)
				{
					this.CreateBackgroundBitmap();
				}
			}
		}

		private void CreateBackgroundBitmap()
		{
			// Only one shared rendering exists. A form of a different size discards it and renders
			// its own size.
			if (TForm.bkbitmap != null && (TForm.bkbitmap.Width != this.ClientSize.Width || TForm.bkbitmap.Height != this.ClientSize.Height))
			{
				TForm.bkbitmap.Dispose();
				TForm.bkbitmap = null;
			}

			if (TForm.bkbitmap == null)
			{
				TForm.bkbitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

				if (this.offscreenGraphics != null)
				{
					this.offscreenGraphics.Dispose();
					this.offscreenGraphics = null;
				}

				// Get another graphics.
				this.offscreenGraphics = Graphics.FromImage(TForm.bkbitmap);

				this.OnPaintBackground(this.offscreenGraphics);

				// Children are told to re-copy their background after the shared rendering is
				// rebuilt.
				this.OnPropertyChanged(new PropertyChangedEventArgs("backgroundcolor"));
			}

		}

		/// <summary>
		/// Function that actually draws a control background.
		/// </summary>
		private void OnPaintBackground(Graphics e)
		{
			// The back color is painted first, so an unstretched image smaller than the form
			// leaves that color around it.
			e.Clear(this.BackColor);

			// If a background image is set, we need to recalculate
			// the default location of that image.
			if (this.backgroundImage != null && e != null)
			{
				// When stretched, the whole source image is scaled to originalBounds, which
				// OnResize keeps equal to the form size.
				if (this.stretchBackground)
				{
					// Draw the background image.
					e.DrawImage(
						this.backgroundImage,
						this.originalBounds,
						this.backgroundSource,
						GraphicsUnit.Pixel);
				}
				else
				{
					// When not stretched, the image is drawn 1:1 at the origin and cropped by the
					// form.
					e.DrawImage(
						this.backgroundImage,
						this.backgroundSource,
						this.backgroundSource,
						GraphicsUnit.Pixel);
				}
			}
			else
			{
				if (TForm.bitmap != null)
				{
					if (this.stretchBackground)
					{
						// Draw the background image.
						e.DrawImage(
							TForm.bitmap,
							this.originalBounds,
							TForm.rectangle,
							GraphicsUnit.Pixel);
					}
					else
					{
						e.DrawImage(
							TForm.bitmap,
							TForm.rectangle,
							TForm.rectangle,
							GraphicsUnit.Pixel);
					}
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// The old buffers are dropped before the base resize triggers a repaint, so the
			// repaint rebuilds them at the new size.
			this.Clear();

			// Size has changed - set the originalBounds rectangle to reflect the
			// change in size. Children copy the buffers in client coordinates, so they cover the
			// client area, not the window with its border.
			this.originalBounds = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);

			base.OnResize(e);
		}

		private void Clear()
		{
			// Need to clear out the in-memory buffers to force a recalculation of the background
			// image for the next repaint event.
			if (this.offscreenBitmap != null)
			{
				this.offscreenBitmap.Dispose();
				this.offscreenBitmap = null;
			}

			if (this.offscreenGraphics != null)
			{
				this.offscreenGraphics.Dispose();
				this.offscreenGraphics = null;
			}
		}

		public void GetMyBackground(Graphics gfx, Rectangle area)
		{
			if (this.OffscreenImage != null) {
				// The requested area of the background is copied to the origin of gfx. This lets a
				// child control paint the part of the form behind itself.
				gfx.DrawImage(this.OffscreenImage, 0, 0, area, GraphicsUnit.Pixel);
			}
			else {
				gfx.Clear(this.BackColor);			
			}
		}

		#region GraphicsChange event

		/// <summary>
		/// Fires when visual representation of the control changes.
		/// </summary>
		public event GraphicsChangedEventHandler GraphicsChanged;

		/// <summary>
		/// Raises the GraphicsChanged event.
		/// </summary>
		protected virtual void OnGraphicsChanged(EventArgs e)
		{
			if (this.GraphicsChanged != null) {
				this.GraphicsChanged(this, e);
			}
		}

		#endregion

	}
}
