using System;
using System.ComponentModel;
using System.Drawing;

namespace EvreRex.TouchList
{
    public class SelectedIndexChangedEventArgs : EventArgs
    {
        private readonly SelectionType m_SelectionType;

        public SelectedIndexChangedEventArgs(SelectionType selectionType)
        {
            m_SelectionType = selectionType;
        }

        public SelectionType SelectionType
        {
            get { return m_SelectionType; }
        }
    }

    /// <summary>
    /// The selection is about to move from OldIndex to NewIndex; Cancel keeps it.
    /// </summary>
    public class IndexEventArgs : CancelEventArgs
    {
        private readonly int m_OldIndex;
        private readonly int m_NewIndex;

        public IndexEventArgs(int oldIndex, int newIndex)
        {
            m_OldIndex = oldIndex;
            m_NewIndex = newIndex;
        }

        public int OldIndex
        {
            get { return m_OldIndex; }
        }

        public int NewIndex
        {
            get { return m_NewIndex; }
        }
    }

    /// <summary>
    /// Asks for the item of one item style in one row; the handler sets Item.
    /// </summary>
    public class GatheringItemEventArgs : EventArgs
    {
        private readonly int m_RowIndex;
        private readonly ItemStyle m_ItemStyle;
        private readonly bool m_IsSelectedRowStyle;

        public GatheringItemEventArgs(int rowIndex, ItemStyle itemStyle, bool isSelectedRowStyle)
        {
            m_RowIndex = rowIndex;
            m_ItemStyle = itemStyle;
            m_IsSelectedRowStyle = isSelectedRowStyle;
        }

        public int RowIndex
        {
            get { return m_RowIndex; }
        }

        public ItemStyle ItemStyle
        {
            get { return m_ItemStyle; }
        }

        public bool IsSelectedRowStyle
        {
            get { return m_IsSelectedRowStyle; }
        }

        public RowItem Item
        {
            get;
            set;
        }
    }

    public class ItemClickedEventArgs : EventArgs
    {
        private readonly ItemStyle m_ItemStyle;
        private readonly int m_RowIndex;
        private readonly RowItem m_Item;
        private readonly Point m_Location;

        public ItemClickedEventArgs(ItemStyle itemStyle, int rowIndex, RowItem item, Point location)
        {
            m_ItemStyle = itemStyle;
            m_RowIndex = rowIndex;
            m_Item = item;
            m_Location = location;
        }

        public ItemStyle ItemStyle
        {
            get { return m_ItemStyle; }
        }

        public int RowIndex
        {
            get { return m_RowIndex; }
        }

        public RowItem Item
        {
            get { return m_Item; }
        }

        /// <summary>
        /// Top-left of the clicked row in the view
        /// </summary>
        public Point Location
        {
            get { return m_Location; }
        }
    }

    public class ScrollingEventArgs : EventArgs
    {
        private readonly Point m_Offset;

        public ScrollingEventArgs(Point offset)
        {
            m_Offset = offset;
        }

        public Point Offset
        {
            get { return m_Offset; }
        }
    }

    public class EditingBegunEventArgs : EventArgs
    {
        private readonly EditableItemStyle m_ItemStyle;
        private readonly RowItem m_Item;

        public EditingBegunEventArgs(EditableItemStyle itemStyle, RowItem item)
        {
            m_ItemStyle = itemStyle;
            m_Item = item;
        }

        public EditableItemStyle ItemStyle
        {
            get { return m_ItemStyle; }
        }

        public RowItem Item
        {
            get { return m_Item; }
        }
    }

    public delegate void EditingEventHandler(object sender, EditingEventArgs e);

    public class EditingEventArgs : EventArgs
    {
        private readonly EditingFinishedType m_AfterEditingFinished;

        public EditingEventArgs(EditingFinishedType afterEditingFinished)
        {
            m_AfterEditingFinished = afterEditingFinished;
        }

        public EditingFinishedType AfterEditingFinished
        {
            get { return m_AfterEditingFinished; }
        }
    }

    public delegate void ItemChangedEventHandler(object sender, ItemChangedEventArgs e);

    /// <summary>
    /// The style at Index was added, replaced or removed.
    /// </summary>
    public class ItemChangedEventArgs : EventArgs
    {
        private readonly int m_Index;

        public ItemChangedEventArgs(int index)
        {
            m_Index = index;
        }

        public int Index
        {
            get { return m_Index; }
        }
    }
}
