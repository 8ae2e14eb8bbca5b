/*
 * Draws a panel that looks see-through: it composes the part of its parent's offscreen image that
 * lies beneath it with a rounded, bordered gradient area, at an adjustable opacity. The composed
 * picture is cached in one bitmap, which is built lazily and reused. Resizing, any appearance
 * property, edits to the ink, and property changes reported by the parent all dispose the cache
 * and invalidate, so the next paint rebuilds it. The cache is also exposed through OffscreenImage
 * and BackgroundImage, so nested controls can draw what lies under them. Parent change notices are
 * passed on through PropertyChanged and GraphicsChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EvreRex.Common;
using EvreRex.Common.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using EvreRex.TransparentControls;


namespace EvreRex.TransparentControls
{
	public class TPanelVista : Panel, IControlBitmap, INotifyPropertyChanged, IControlBackground
	{
		/// <summary>
		/// Draws the rounded, bordered area. It is switched to Windows CE mode on that platform,
		/// and its transparency drawer is released on disposal.
		/// </summary>
		private BackgroundPainter _painter;

		/// <summary>
		/// The colors handed to the painter. The panel listens to its PropertyChanged, so edits
		/// made to the ink itself also drop the cache.
		/// </summary>
		private InkColor _gradientBackground;

		/// <summary>
		/// The cached composition of the parent image and the background. Null means stale, and the
		/// next paint or image request rebuilds it. It has the control's size from when it was
		/// built, which is why a resize drops it.
		/// </summary>
		private Bitmap _bmBack;

		private int _radius;

		/// <summary>
		/// True only while OnPaintBackground runs, so that a parent notice raised during painting
		/// does not clear the cache and refresh mid-paint.
		/// </summary>
		private bool _areWeInPaintEvent;

		private bool _disposed;

		private Color _borderColor = Color.Transparent;

		private float _borderWidth = 1f;

		/// <summary>
		/// Ranges over 0–255. Any value of 250 or more is drawn as fully opaque.
		/// </summary>
		private byte _opacity = 255;

		private delegate void ControlAction();

		protected override void OnResize(EventArgs e)
		{
			// The cached bitmap still has the old size, so it is dropped and the next paint
			// rebuilds it at the new size.
			_ClearBitmap();

			base.OnResize(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e) // This is the custom drawing code where most of the legwork is done.
		{

			// After disposal the cache and the painter must not be touched again.
			if (_disposed) return;

			_areWeInPaintEvent = true;

			// Uses client coordinates with origin 0,0, whatever the control's Location is.
			Rectangle localDrawingRect = new Rectangle(0, 0, this.Width, this.Height);

			if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				DrawOnClientForCEVista(e.Graphics, localDrawingRect, this._gradientBackground, this._borderColor, this._borderWidth);
			}
			else
			{
				Draw_LikeWin32(e.Graphics, localDrawingRect, this._gradientBackground, this._borderColor, this._borderWidth);
			}

			_areWeInPaintEvent = false;

		}

		/// <summary>
		/// Builds the cache once from the parent image plus the background. On every paint it then
		/// draws the parent first and the cached image over it, plain or blended at _opacity. On
		/// this path the blend is applied at each paint and is not stored in the cache.
		/// </summary>
		void Draw_LikeWin32(Graphics graphics, Rectangle localDrawingRect, InkColor ink, Color borderColor, float borderWidth)
		{

			if (_bmBack == null)
			{
				_bmBack = new Bitmap(localDrawingRect.Width, localDrawingRect.Height);

				using (Graphics gr = Graphics.FromImage(_bmBack))
				{

					// The rectangle is one pixel smaller, so the right and bottom border lines
					// fall inside the bitmap. For example, a 100x40 panel gets a 99x39 border
					// rectangle.
					Rectangle borderRect = new Rectangle(0, 0, localDrawingRect.Width - 1, localDrawingRect.Height - 1);

					_DrawParentIntoNormalCanvas(gr, new Point(0, 0));

					DrawBackground(gr, borderRect, ink, borderColor, borderWidth);


				}


			} //  if ( _bmBack == null )

			// The parent is painted first so that a blended cache shows the parent through it.
			_DrawParentIntoNormalCanvas(graphics, new Point(0, 0));


			// An opacity of 250 to 255 draws the image plainly. A value such as 128 blends the
			// image about half over the parent.
			if (_opacity >= 250)
				graphics.DrawImage(_bmBack, localDrawingRect.X, localDrawingRect.Y);
			else
			{
				ImageDrawer.DrawImageTransparent(graphics, _bmBack, _opacity, localDrawingRect.X, localDrawingRect.Y);
			}


		}

		/// <summary>
		/// Makes sure the cache exists, then draws it as is, because on this path the opacity blend
		/// is already stored in the cache.
		/// </summary>
		private void DrawOnClientForCEVista(Graphics graphics, Rectangle localDrawingRect, InkColor ink, Color borderColor, float borderWidth)
		{
			

			DrawOnClientForCEVista(localDrawingRect, ink, borderColor, borderWidth);

			graphics.DrawImage(_bmBack, localDrawingRect.X, localDrawingRect.Y);

		}

		/// <summary>
		/// Builds the cache in two passes: opaqueBitmap holds the opaque look, then _bmBack gets
		/// opaqueBitmap either copied directly or blended over the parent image at the current opacity.
		/// </summary>
		void DrawOnClientForCEVista(Rectangle localDrawingRect, InkColor ink, Color borderColor, float borderWidth)
		{
			// Nothing is rebuilt while a cache exists; only a cleared cache triggers the two
			// passes.
			if (_bmBack == null)
			{
				Bitmap opaqueBitmap = new Bitmap(localDrawingRect.Width, localDrawingRect.Height);

				using (Graphics gr = Graphics.FromImage(opaqueBitmap))
				{

					Rectangle borderRect = new Rectangle(0, 0, localDrawingRect.Width - 1, localDrawingRect.Height - 1);

					_DrawParentIntoNormalCanvas(gr, new Point(0, 0));

					DrawBackground(gr, borderRect, ink, borderColor, borderWidth);

				}

				_bmBack = new Bitmap(localDrawingRect.Width, localDrawingRect.Height);

				using (Graphics gr = Graphics.FromImage(_bmBack))
				{
					// At high opacity the cache is just the opaque image. Otherwise the parent is
					// redrawn as the base and the opaque image is blended over it, so the cache
					// holds the final translucent look.
					if (_opacity >= 250)
						gr.DrawImage(opaqueBitmap, 0, 0);

					else
					{
						_DrawParentIntoNormalCanvas(gr, new Point(0, 0));
						ImageDrawer.DrawImageTransparent(gr, opaqueBitmap, _opacity, 0, 0);
					}
				}


				// The opaque bitmap is only a working copy; the result now lives in _bmBack.
				if (opaqueBitmap != null)
				{
					opaqueBitmap.Dispose();
					opaqueBitmap = null;
				}

			}

		}

		/// <summary>
		/// Copies the region of the parent's offscreen image under this panel. Bounds is in parent
		/// coordinates, so a panel at 10,20 sized 100x40 reads the source rectangle (10,20,100,40).
		/// A parent without such an image gives a fill in its BackColor, so a parent must be set
		/// whenever this runs.
		/// </summary>
		private void _DrawParentIntoNormalCanvas(Graphics gfx, Point origin)
		{
			IControlBackground parentBackground = this.Parent as IControlBackground;

			if (parentBackground == null || parentBackground.OffscreenImage == null)
			{
				gfx.Clear(this.Parent.BackColor);
				return;
			}

			gfx.DrawImage(parentBackground.OffscreenImage, origin.X, origin.Y, this.Bounds, GraphicsUnit.Pixel);
		}

		private void DrawBackground(Graphics graphics, Rectangle borderRect, InkColor ink, Color borderColor, float borderWidth)
		{
			// On Windows CE the painter is put into CE mode before every draw.
			if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				_painter.SetPaintMode(PaintMode.WindowsCE);
			}

			_painter.DrawBackgroundArea(graphics, borderRect, _radius, ink, borderColor, borderWidth);
		}


		// Participates in EvreRex.Common.IControlBitmap interface.

		public void GetMyBackground(Graphics gfx, Rectangle area)
		{

			// Copies the region given by area from the panel's cache to the origin of gfx, so a
			// child can paint what lies beneath it. It falls back to BackColor while no cache can
			// be had.
			if (OffscreenImage != null)
			{

				gfx.DrawImage(OffscreenImage, 0, 0, area, GraphicsUnit.Pixel);

				return;
			}

			gfx.Clear(this.BackColor);

		}

		private GraphicsChangedEventHandler _graphicsChanged;

		/// <summary>
		/// The parent whose property changes the panel follows.
		/// </summary>
		private INotifyPropertyChanged _notifyingParent;

		public TPanelVista()
		{

			// Sets up the default ink before the painter is created.
			InitMemberVars();

			_painter = new BackgroundPainter();

			// Subscribes to each new parent that reports property changes, so the panel redraws
			// when what lies beneath it changes. The former parent is left first.
			this.ParentChanged += new EventHandler(

					delegate(object o, EventArgs ea)
					{
						// Leaves the former parent first, so an old container no longer drives
						// redraws of this panel.
						if (_notifyingParent != null)
							_notifyingParent.PropertyChanged -= new PropertyChangedEventHandler(_HandleParentChanged);
						_notifyingParent = this.Parent as INotifyPropertyChanged;

						if (this.Parent != null)
						{

							INotifyPropertyChanged pcParent = this.Parent as INotifyPropertyChanged;
							if (pcParent != null)
							{
								pcParent.PropertyChanged += new PropertyChangedEventHandler(_HandleParentChanged);
							}
						}

					}

 


			);


		}

		/// <summary>
		/// The add and remove accessors are synchronized on the instance.
		/// </summary>
		public event GraphicsChangedEventHandler GraphicsChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { _graphicsChanged += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { _graphicsChanged -= value; }
		}

		/// <summary>
		/// Raised after every forwarded property change, so listeners can redraw.
		/// </summary>
		protected virtual void OnGraphicsChanged(EventArgs e)
		{

			if (_graphicsChanged != null)
			{
				_graphicsChanged.Invoke(this, e);
			}
		}

		/// <summary>
		/// Gets or sets borderColor. 
		/// 
		/// </summary>
		public Color BorderColor
		{
			get
			{
				return _borderColor;
			}

			set
			{
				_borderColor = value;

				// Each appearance setter clears the cache before invalidating. Invalidating alone
				// would repaint the stale bitmap.
				_ClearBitmap();

				Invalidate();
			}
		}

		/// <summary>
		/// The designer writes the value only when it differs from the Transparent default. The
		/// other ShouldSerialize methods follow the same rule for their own defaults.
		/// </summary>
		protected virtual bool ShouldSerializeBorderColor()
		{
			return !_borderColor.Equals(Color.Transparent);
		}

		public float BorderWidth
		{
			get
			{
				return _borderWidth;
			}
			set
			{
				_borderWidth = value;

				_ClearBitmap();

				Invalidate();
			}
		}

		protected virtual bool ShouldSerializeBorderWidth()
		{
			return !(_borderWidth == 1.0F);
		}

		/// <summary>
		/// Gets or sets gradientBackground.
		/// 
		/// </summary>		
		public InkColor GradientBackground
		{
			get
			{
				return _gradientBackground;
			}
			set
			{
				// The panel follows changes of the ink it is given, and no longer of the one before.
				if (_gradientBackground != null)
					_gradientBackground.PropertyChanged -= new PropertyChangedEventHandler(_HandleGBChange);

				_gradientBackground = value;

				if (_gradientBackground != null)
					_gradientBackground.PropertyChanged += new PropertyChangedEventHandler(_HandleGBChange);

				_ClearBitmap();

				Invalidate();
			}
		}

		protected virtual bool ShouldSerializeGradientBackground()
		{
			return !(_gradientBackground == null);
		}

		#region Opacity member

		public byte Opacity
		{
			get
			{
				return _opacity;
			}
			set
			{
				// Setting the same value does nothing, which avoids a rebuild.
				if (_opacity != value)
				{
					_opacity = value;

					_ClearBitmap();

					Invalidate();
				}


			}
		}

		protected virtual bool ShouldSerializeOpacity()
		{
			return !(_opacity == 255);
		}
		#endregion

		#region Compulsory support for design mode

		/// <summary>
		/// Every change that affects the panel's look ends here, and the next paint or image
		/// request builds a new bitmap.
		/// </summary>
		private void _ClearBitmap()
		{
			if (_bmBack != null)
			{
				_bmBack.Dispose();
				_bmBack = null;
			}

		}


		#endregion


		#region Radius support

		/// <summary>
		/// Gets or sets radius.
		/// </summary>
		public int Radius
		{
			get
			{
				return _radius;
			}

			set
			{

				if (_radius != value)
				{
					_radius = value;

					_ClearBitmap();

					Invalidate();


				}


			} // set

		} // Radius

		protected virtual bool ShouldSerializeRadius()
		{
			return !(_radius == 0.0F);
		}

		#endregion

		/// <summary>
		/// Returns background bitmap.  
		/// </summary>

		// EvreRex.Common.IControlBitmap requires the 'BackgroundImage'.

		public Bitmap BackgroundImage
		{
			get
			{

				// On Windows CE the getter rebuilds a missing cache on demand. On other platforms
				// it returns the cache only after a paint has built it, and null before that.
				if (_bmBack == null)
				{

					// After disposal it returns null without rebuilding anything.
					if (_disposed) return _bmBack;
					
					Rectangle cr = new Rectangle(0, 0, this.Width, this.Height);

					if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
					{
						DrawOnClientForCEVista(cr, _gradientBackground, _borderColor, _borderWidth);
					}
				}


				return _bmBack;


			}
		}


		internal void OnImageReplaced(Bitmap bmBack)
		{


		}



		/// <summary>
		/// Child panels read this through IControlBackground when composing themselves. It follows
		/// the same lazy rule as BackgroundImage.
		/// </summary>
		public Bitmap OffscreenImage
		{
			
		
			get
			{
				if (_bmBack == null)
				{

					if (_disposed)
						return _bmBack;


					Rectangle cr = new Rectangle(0, 0, this.Width, this.Height);

					if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
					{
						DrawOnClientForCEVista(cr, _gradientBackground, _borderColor, _borderWidth);

					}

				}


				return _bmBack;
			}

		}

		/// <summary>
		/// The cache contains the parent's pixels, so a parent change clears it and repaints at
		/// once. During this panel's own paint the notice is only passed on.
		/// </summary>
		private void _HandleParentChanged(object sender, PropertyChangedEventArgs e)
		{

			if (_areWeInPaintEvent)
			{
				OnPropertyChanged(e);

				return;
			}


			_ClearBitmap();

			// Refresh paints synchronously, so panels that follow this one already find a rebuilt
			// image when they are notified next.
			this.Refresh();

			OnPropertyChanged(e);

		}



		#region Disposing

		/// <summary>
		/// The finalizer passes false, so it only sets the disposed flag.
		/// </summary>
		~TPanelVista()
		{
			_Dispose(false);
		}

		// The true parameter indicates that user code initiated the disposing
		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A parent disposes its controls through Control.Dispose, which comes here; the panel's
		/// own resources go first, then the base panel and its children.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases the panel's own resources first, then those of the base panel and its
			// children.
			_Dispose(disposing);
			base.Dispose(disposing);
		}


		/// <summary>
		/// Runs at most once; managed resources are released only on disposal, not from the
		/// finalizer.
		/// </summary>
		private void _Dispose(bool bDisposing)
		{
			if (!_disposed)
			{
				if (bDisposing)
				{
					if (_painter != null)
					{
						_painter.DisposeTransparencyDrawer();
					}

					// Unsubscribes so that a shared ink no longer calls into a disposed panel.
					if (_gradientBackground != null)
						_gradientBackground.PropertyChanged -= new PropertyChangedEventHandler(_HandleGBChange);

					_ClearBitmap();
					
				}


				_disposed = true;

			}
		}

		#endregion

		#region Init State

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Each change is passed on through both events: PropertyChanged first, then
		/// GraphicsChanged.
		/// </summary>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{

			if (PropertyChanged != null)
				PropertyChanged(this, e);

			OnGraphicsChanged(EventArgs.Empty);


		}


		private void InitMemberVars()
		{

			// GradientBackground member var


			_gradientBackground = new InkColor();

			// The default scheme has two gray colors with the two middle slots left empty.
			_gradientBackground.SetColorScheme(Color.FromArgb(97, 97, 97), Color.Empty, Color.Empty, Color.FromArgb(32, 32, 32));

			_gradientBackground.PropertyChanged += new PropertyChangedEventHandler(_HandleGBChange);

		}

		private void _HandleGBChange(object sender, PropertyChangedEventArgs e)
		{


			// The ink may change on another thread. The work is queued to the UI thread in order,
			// clearing the cache first and invalidating second.
			if (this.InvokeRequired)
			{
				base.BeginInvoke(new ControlAction(_ClearBitmap));

				base.BeginInvoke(new ControlAction(this.Invalidate));

				return;
			}

			_ClearBitmap();

			Invalidate();
		}



		#endregion


	} // Class
} //  NS
