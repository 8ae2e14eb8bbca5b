using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using EvreRex.Common;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Form with a background image.
	/// </summary>
	public class TFormLite : Form, IControlBitmap, INotifyPropertyChanged, IControlBackground
	{
		public TFormLite()
		{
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
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}

			// Both an image change and a color change alter what children copy, so either raises
			// GraphicsChanged.
			if (e.PropertyName == "backgroundimage" || e.PropertyName == "backgroundcolor") {
				this.OnGraphicsChanged(EventArgs.Empty);
			}
		}

		public override Color BackColor {
			get {
				return base.BackColor;
			}
			set {
				if (value != base.BackColor)
				{
					base.BackColor = value;

					// No buffer is kept here, so invalidating is enough for the new color to show.
					base.Invalidate();
					OnPropertyChanged(new PropertyChangedEventArgs("backgroundcolor"));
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
				return this.backgroundImage;
			}
			set
			{
				this.backgroundImage = value;

				// Raise the event.
				this.OnBackgroundImageChanged();
				this.OnPropertyChanged(new PropertyChangedEventArgs("backgroundimage"));
			}
		}

		/// <summary>
		/// Called when the BackgroundImage property is changed.
		/// </summary>
		private void OnBackgroundImageChanged()
		{
			if (this.backgroundImage != null)
			{
				// A null image keeps the old rectangle, but painting checks the image first, so it
				// is never used.
				this.backgroundSource = new Rectangle(0, 0, this.backgroundImage.Width, this.backgroundImage.Height);
			}

			base.Invalidate();
		}

		public Bitmap OffscreenImage
		{ 
			get 
			{
				// The raw image doubles as the offscreen picture. This matches what is painted,
				// because it is drawn unscaled at the origin, so image coordinates equal form
				// coordinates.
				return this.backgroundImage;
			}
		}

		/// <summary>
		/// This event is fired by the Windows forms Draw engine
		/// and then we send it down the tree and recursively draw
		/// all of our children.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// The background is painted directly from the image on every paint, with no buffering.
			this.OnPaintBackground(e.Graphics);
		}

		/// <summary>
		/// Function that actually draws a control background.
		/// </summary>
		private void OnPaintBackground(Graphics e)
		{
			e.Clear(this.BackColor);

			// If a background image is set, we need to recalculate
			// the default location of that image.
			if (this.backgroundImage != null && e != null)
			{
				// Draw the background image.
				e.DrawImage(
					this.backgroundImage,
					this.backgroundSource,
					this.backgroundSource,
					GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// Get the pixel values from the background at a certain area. This is called
		/// to simulate a background transparency. This class will actually draw the
		/// image from (0, 0) on the graphics, using the specified area as the source
		/// rectangle.
		/// </summary>
		public void GetMyBackground(Graphics gfx, Rectangle area)
		{
			if (this.OffscreenImage != null) {
				// Areas outside the image get the back color, as the form shows there.
				gfx.Clear(this.BackColor);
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
