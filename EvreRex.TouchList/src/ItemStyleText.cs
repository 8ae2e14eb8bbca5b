using System;
using System.Drawing;
using System.Windows.Forms;
using EvreRex.Common.Drawing;
using EvreRex.Common.Layout;

namespace EvreRex.TouchList
{
    /// <summary>
    /// Shows the item's Data as text: one line centred in the bounds, or with TextWrapEnabled
    /// wrapped lines from the top, which can be scrolled when they do not fit.
    /// </summary>
    public class ItemStyleText : ItemStyle, IScrollableItemStyle
    {
        private Font m_Font = Control.DefaultFont;
        private Color m_ForeColor = Color.Black;
        private bool m_bTextWrapEnabled;

        public Font Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public Color ForeColor
        {
            get { return m_ForeColor; }
            set { m_ForeColor = value; }
        }

        public bool TextWrapEnabled
        {
            get { return m_bTextWrapEnabled; }
            set { m_bTextWrapEnabled = value; }
        }

        public bool ScrollingEnabled
        {
            get { return m_bTextWrapEnabled; }
        }

        public override void Draw(Graphics gfx, RowItem item, Point rowLocation, bool isPressed)
        {
            Rectangle rect = GetDrawingRectangle(rowLocation);
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = Alignment == Alignment.Far ? StringAlignment.Far : StringAlignment.Near;
                if (m_bTextWrapEnabled)
                {
                    Region clip = gfx.Clip;
                    gfx.IntersectClip(rect);
                    gfx.DrawString(GetText(item), m_Font, PenBrushUtils.GetSolidBrush(m_ForeColor),
                        new RectangleF(rect.X, rect.Y - item.Offset.Y, rect.Width, rect.Height + item.Offset.Y), format);
                    gfx.Clip = clip;
                }
                else
                {
                    format.LineAlignment = StringAlignment.Center;
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    gfx.DrawString(GetText(item), m_Font, PenBrushUtils.GetSolidBrush(m_ForeColor), rect, format);
                }
            }
        }

        public Size GetDocumentDimensions(Graphics gfx, RowItem item)
        {
            SizeF size = gfx.MeasureString(GetText(item), m_Font, ScaledBounds.Width);
            return new Size(ScaledBounds.Width, (int)Math.Ceiling(size.Height));
        }

        public Size GetViewDimensions(Graphics gfx)
        {
            return ScaledBounds.Size;
        }

        /// <summary>
        /// The text shown for the item
        /// </summary>
        protected virtual string GetText(RowItem item)
        {
            return item == null ? string.Empty : Convert.ToString(item.Data);
        }
    }

    /// <summary>
    /// A fixed text, the same in every row; labels may share a name.
    /// </summary>
    public class ItemStyleLabel : ItemStyleText
    {
        private string m_Text = string.Empty;

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        protected override string GetText(RowItem item)
        {
            return m_Text;
        }
    }
}
