using System.Collections.ObjectModel;
using EvreRex.Common;

namespace EvreRex.TouchList
{
    /// <summary>
    /// The layout of a row: its height and the item styles placed in it.
    /// </summary>
    public class RowStyle
    {
        private readonly ItemStyles m_ItemStyles = new ItemStyles();
        private string m_Name = string.Empty;
        private bool m_bShowCursorInDesigner;
        private int m_ScaledRowHeight;
        private int m_UnscaledWidth;

        public RowStyle()
        {
        }

        /// <summary>
        /// A copy with its own copies of the item styles
        /// </summary>
        public RowStyle(RowStyle copy)
        {
            m_Name = copy.m_Name;
            m_bShowCursorInDesigner = copy.m_bShowCursorInDesigner;
            m_ScaledRowHeight = copy.m_ScaledRowHeight;
            m_UnscaledWidth = copy.m_UnscaledWidth;
            foreach (ItemStyle itemStyle in copy.ItemStyles)
                m_ItemStyles.Add(itemStyle == null ? null : itemStyle.Clone());
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Whether the designer preview draws the selection cursor behind this style
        /// </summary>
        public bool ShowCursorInDesigner
        {
            get { return m_bShowCursorInDesigner; }
            set { m_bShowCursorInDesigner = value; }
        }

        /// <summary>
        /// Height at 96 dpi
        /// </summary>
        public int RowHeight
        {
            get { return (int)(m_ScaledRowHeight / HardwareParameters.ScaleFactor.ScaleDimensions.Height); }
            set { m_ScaledRowHeight = (int)(value * HardwareParameters.ScaleFactor.ScaleDimensions.Height); }
        }

        /// <summary>
        /// Height on this screen, in pixels
        /// </summary>
        public int ScaledRowHeight
        {
            get { return m_ScaledRowHeight; }
            set { m_ScaledRowHeight = value; }
        }

        /// <summary>
        /// Width of the list the style was laid out for, at 96 dpi
        /// </summary>
        public void SetUnscaledWidth(int width)
        {
            m_UnscaledWidth = width;
        }

        public ItemStyles ItemStyles
        {
            get { return m_ItemStyles; }
        }
    }

    public class ItemStyles : Collection<ItemStyle>
    {
    }

    /// <summary>
    /// The row styles of a list, which rows refer to by index. An index outside the collection
    /// gives null.
    /// </summary>
    public class RowStyles : Collection<RowStyle>
    {
        public event ItemChangedEventHandler Changed;

        public RowStyles(TouchList owner)
        {
        }

        public new RowStyle this[int index]
        {
            get { return index >= 0 && index < Count ? base[index] : null; }
        }

        protected override void InsertItem(int index, RowStyle item)
        {
            base.InsertItem(index, item);
            OnChanged(index);
        }

        protected override void SetItem(int index, RowStyle item)
        {
            base.SetItem(index, item);
            OnChanged(index);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnChanged(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnChanged(-1);
        }

        private void OnChanged(int index)
        {
            if (Changed != null)
                Changed(this, new ItemChangedEventArgs(index));
        }
    }
}
