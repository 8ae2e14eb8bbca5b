using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EvreRex.Common;
using EvreRex.Common.Layout;

namespace EvreRex.TouchList
{
    /// <summary>
    /// One item in a row style: where it sits in the row and how it draws its RowItem. Name is the
    /// key of its item in the row, DisplayMember the property of a bound list item it shows.
    /// Bounds are at 96 dpi; ScaledBounds are the same bounds on this screen.
    /// </summary>
    public abstract class ItemStyle
    {
        private string m_Name = string.Empty;
        private string m_DisplayMember = string.Empty;
        private Alignment m_Alignment = Alignment.Near;
        private AnchorStyles m_Anchor = AnchorStyles.Left;
        private Rectangle m_ScaledBounds;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string DisplayMember
        {
            get { return m_DisplayMember; }
            set { m_DisplayMember = value; }
        }

        public Alignment Alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        /// <summary>
        /// How the item follows a change of the list's width
        /// </summary>
        public AnchorStyles Anchor
        {
            get { return m_Anchor; }
            set { m_Anchor = value; }
        }

        public Rectangle Bounds
        {
            get
            {
                SizeF scale = HardwareParameters.ScaleFactor.ScaleDimensions;
                return new Rectangle((int)(m_ScaledBounds.X / scale.Width), (int)(m_ScaledBounds.Y / scale.Height),
                    (int)(m_ScaledBounds.Width / scale.Width), (int)(m_ScaledBounds.Height / scale.Height));
            }
            set
            {
                SizeF scale = HardwareParameters.ScaleFactor.ScaleDimensions;
                m_ScaledBounds = new Rectangle((int)(value.X * scale.Width), (int)(value.Y * scale.Height),
                    (int)(value.Width * scale.Width), (int)(value.Height * scale.Height));
            }
        }

        public Rectangle ScaledBounds
        {
            get { return m_ScaledBounds; }
            set { m_ScaledBounds = value; }
        }

        /// <summary>
        /// Draws the item of a row whose top-left is rowLocation
        /// </summary>
        public abstract void Draw(Graphics gfx, RowItem item, Point rowLocation, bool isPressed);

        /// <summary>
        /// Draws a preview without data: the outline and the name
        /// </summary>
        public virtual void DrawInDesigner(Graphics gfx, Point rowLocation)
        {
            Rectangle rect = GetDrawingRectangle(rowLocation);
            using (Pen pen = new Pen(Color.Gray))
            {
                pen.DashStyle = DashStyle.Dot;
                gfx.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            }
            TextRenderer.DrawText(gfx, ToString(), Control.DefaultFont, rect, Color.Gray, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        /// <summary>
        /// The finger went down on the item; true asks for a repaint.
        /// </summary>
        public virtual bool OnMouseDown()
        {
            return false;
        }

        /// <summary>
        /// The finger was lifted from the item; true asks for a repaint.
        /// </summary>
        public virtual bool OnMouseUp()
        {
            return false;
        }

        /// <summary>
        /// The item was tapped; true asks for a repaint.
        /// </summary>
        public virtual bool OnClick(RowItem item)
        {
            return false;
        }

        public override string ToString()
        {
            return m_Name != null && m_Name.Length > 0 ? m_Name : GetType().Name;
        }

        /// <summary>
        /// A copy for another row style
        /// </summary>
        internal ItemStyle Clone()
        {
            return (ItemStyle)MemberwiseClone();
        }

        protected Rectangle GetDrawingRectangle(Point rowLocation)
        {
            return new Rectangle(rowLocation.X + m_ScaledBounds.X, rowLocation.Y + m_ScaledBounds.Y, m_ScaledBounds.Width, m_ScaledBounds.Height);
        }
    }

    /// <summary>
    /// An item style whose content can be larger than its bounds and scrolled by touch inside the
    /// selected row
    /// </summary>
    public interface IScrollableItemStyle
    {
        bool ScrollingEnabled
        {
            get;
        }

        Rectangle Bounds
        {
            get;
        }

        Size GetDocumentDimensions(Graphics gfx, RowItem item);

        Size GetViewDimensions(Graphics gfx);
    }
}
