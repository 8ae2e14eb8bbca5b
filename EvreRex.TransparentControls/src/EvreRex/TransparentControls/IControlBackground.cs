using System.Drawing;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Фон элемента управления
	/// </summary>
	public interface IControlBackground
	{
		/// <summary>
		/// Both properties are read-only. Implementers own these bitmaps.
		/// </summary>
		Bitmap BackgroundImage
		{
			get;
		}

		Bitmap OffscreenImage
		{
			get;
		}
	}
}
