using System.Collections.Generic;
using System.Drawing;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Breaks a control's text into the lines drawn inside its text frame
	/// </summary>
	internal static class TextWrapper
	{
		/// <summary>
		/// One string per line: each line of the text is broken between words so that it fits
		/// width; a word wider than width stays on a line of its own.
		/// </summary>
		public static string[] WordwrapString(Graphics g, Font font, string text, int width, WrapperMode mode)
		{
			List<string> lines = new List<string>();
			foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
			{
				string line = string.Empty;
				foreach (string word in paragraph.Split(' '))
				{
					string longer = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && g.MeasureString(longer, font).Width > width)
					{
						lines.Add(line);
						line = word;
					}
					else
					{
						line = longer;
					}
				}
				lines.Add(line);
			}
			return lines.ToArray();
		}
	}
}
