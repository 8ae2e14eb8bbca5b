using System.Drawing;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Breaks a control's text into the lines drawn inside its text frame
	/// </summary>
	internal static class TextWrapper
	{
		private static readonly string[] LineBreaks = new string[] { "\r\n", "\n" };

		/// <summary>
		/// One string per line: each line of the text is broken between words so that it fits
		/// width (EvreRex.Common's TextWrapper.WrapText); Automatic is the only mode.
		/// </summary>
		public static string[] WordwrapString(Graphics g, Font font, string text, int width, WrapperMode mode)
		{
			return EvreRex.Common.TextRenderer.TextWrapper.WrapText(g, font, text, width, LineBreaks);
		}
	}
}
