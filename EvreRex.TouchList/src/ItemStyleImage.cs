using System;
using System.Drawing;
using System.Windows.Forms;
using EvreRex.Common;
using EvreRex.Common.Drawing;
using EvreRex.Common.Layout;

namespace EvreRex.TouchList
{
    /// <summary>
    /// Shows the image of ImageList whose index is the item's Data: stretched over the bounds, or
    /// at its own size at the near or far edge, centred vertically. No index draws nothing.
    /// </summary>
    public class ItemStyleImage : ItemStyle
    {
        private bool m_bStretchImage;
        private PngImageList m_ImageList;

        public bool StretchImage
        {
            get { return m_bStretchImage; }
            set { m_bStretchImage = value; }
        }

        public PngImageList ImageList
        {
            get { return m_ImageList; }
            set { m_ImageList = value; }
        }

        public override void Draw(Graphics gfx, RowItem item, Point rowLocation, bool isPressed)
        {
            if (item == null || !(item.Data is int) || m_ImageList == null || m_ImageList.Images == null)
                return;
            int index = (int)item.Data;
            if (index < 0 || index >= m_ImageList.Images.Count)
                return;

            PngImage image = m_ImageList.Images[index];
            Rectangle rect = GetDrawingRectangle(rowLocation);
            if (!m_bStretchImage)
            {
                Size size = image.Size;
                int x = Alignment == Alignment.Far ? rect.Right - size.Width : rect.X;
                rect = new Rectangle(x, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
            }
            image.Draw(gfx, rect);
        }
    }

    /// <summary>
    /// Shows a bool Data as a check box; a tap toggles it, which writes it back.
    /// </summary>
    public class ItemStyleCheckBox : ItemStyle
    {
        public override void Draw(Graphics gfx, RowItem item, Point rowLocation, bool isPressed)
        {
            Rectangle rect = GetDrawingRectangle(rowLocation);
            int size = Math.Min(13, Math.Min(rect.Width, rect.Height));
            if (size <= 0)
                return;
            int x = Alignment == Alignment.Far ? rect.Right - size : rect.X;
            ButtonState state = ButtonState.Flat;
            if (item != null && item.Data is bool && (bool)item.Data)
                state |= ButtonState.Checked;
            if (isPressed)
                state |= ButtonState.Pushed;
            ControlPaint.DrawCheckBox(gfx, x, rect.Y + (rect.Height - size) / 2, size, size, state);
        }

        /// <summary>
        /// The box is drawn pushed while pressed.
        /// </summary>
        public override bool OnMouseDown()
        {
            return true;
        }

        public override bool OnMouseUp()
        {
            return true;
        }

        public override bool OnClick(RowItem item)
        {
            if (item == null || !(item.Data is bool))
                return false;
            item.Data = !(bool)item.Data;
            return true;
        }
    }

    /// <summary>
    /// A rectangle filled with FillColor, the same in every row; rectangles may share a name.
    /// </summary>
    public class ItemStyleRectangle : ItemStyle
    {
        private Color m_FillColor = Color.LightGray;

        public Color FillColor
        {
            get { return m_FillColor; }
            set { m_FillColor = value; }
        }

        public override void Draw(Graphics gfx, RowItem item, Point rowLocation, bool isPressed)
        {
            gfx.FillRectangle(PenBrushUtils.GetSolidBrush(m_FillColor), GetDrawingRectangle(rowLocation));
        }
    }
}
