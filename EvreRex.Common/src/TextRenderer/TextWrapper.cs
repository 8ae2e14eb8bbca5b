using System;
using System.Collections.Generic;
using System.Drawing;
using EvreRex.Common.Layout;

namespace EvreRex.Common.TextRenderer
{
    /// <summary>
    /// Draws and wraps text inside a box.
    /// </summary>
    public static class TextWrapper
    {
        /// <summary>
        /// Draws text inside bounds less the margins, vertically centred, at the alignment's edge.
        /// NoWrap clips at the edge, Truncate ends with an ellipsis, WordWrap breaks at words.
        /// </summary>
        public static void DrawText(Graphics g, Rectangle bounds, string text, Font font, Color color, Alignment alignment, TextWrappingModes wrapMode, Margins margins)
        {
            if (margins != null)
            {
                bounds.X += margins.Left;
                bounds.Y += margins.Top;
                bounds.Width -= margins.Left + margins.Right;
                bounds.Height -= margins.Top + margins.Bottom;
            }
            if (string.IsNullOrEmpty(text) || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            using (StringFormat format = new StringFormat())
            using (SolidBrush brush = new SolidBrush(color))
            {
                format.Alignment = alignment == Alignment.Far ? StringAlignment.Far : StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                if (wrapMode != TextWrappingModes.WordWrap)
                {
                    format.FormatFlags = StringFormatFlags.NoWrap;
                }
                if (wrapMode == TextWrappingModes.Truncate)
                {
                    format.Trimming = StringTrimming.EllipsisCharacter;
                }
                g.DrawString(text, font, brush, bounds, format);
            }
        }

        /// <summary>
        /// Splits text at the separators, then breaks each part at spaces into lines no wider than
        /// width. A word wider than width keeps a line of its own.
        /// </summary>
        public static string[] WrapText(Graphics g, Font font, string text, int width, string[] separators)
        {
            List<string> lines = new List<string>();
            foreach (string part in text.Split(separators, StringSplitOptions.None))
            {
                string line = string.Empty;
                foreach (string word in part.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && g.MeasureString(candidate, font).Width > width)
                    {
                        lines.Add(line);
                        candidate = word;
                    }
                    line = candidate;
                }
                lines.Add(line);
            }
            return lines.ToArray();
        }
    }
}
