using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Text laid out as paragraphs in one font, one line per paragraph.
/// </summary>
internal sealed class ItemLayout
{
    private readonly Font font;

    public ItemLayout(Font font)
    {
        this.font = font;
    }

    public readonly List<Paragraph> Paragraphs = new List<Paragraph>();

    /// <summary>
    /// The x position, from the line start, of the character at the position.
    /// </summary>
    public int GetXLocationFromCharIndex(ItemPosition position)
    {
        string text = Paragraphs[position.Row].Text.Substring(0, position.Column);
        return text.Length == 0 ? 0 : TextRenderer.MeasureText(text, font, Size.Empty, TextFormatFlags.NoPadding).Width;
    }
}

/// <summary>
/// One paragraph of an ItemLayout; IsCommnetFirstLine marks the first line of a comment.
/// </summary>
internal sealed class Paragraph
{
    public string Text = string.Empty;
    public bool IsCommnetFirstLine;
}
