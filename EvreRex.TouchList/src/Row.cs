using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvreRex.TouchList
{
    /// <summary>
    /// One loaded row: its items by item style name and the indexes of its two row styles.
    /// </summary>
    public class Row
    {
        private static int s_DefaultNormalRowStyle = 0;
        private static int s_DefaultSelectedRowStyle = 1;

        private readonly Dictionary<string, RowItem> m_Items = new Dictionary<string, RowItem>();
        private bool m_bIsEmpty;
        private bool m_bIsSelectable = true;
        private int m_NormalRowStyle = s_DefaultNormalRowStyle;
        private int m_SelectedRowStyle = s_DefaultSelectedRowStyle;

        /// <summary>
        /// Normal style index of rows created from now on, and of rows not loaded yet
        /// </summary>
        public static int DefaultNormalRowStyle
        {
            get { return s_DefaultNormalRowStyle; }
            set { s_DefaultNormalRowStyle = value; }
        }

        /// <summary>
        /// Selected style index of rows created from now on, and of rows not loaded yet
        /// </summary>
        public static int DefaultSelectedRowStyle
        {
            get { return s_DefaultSelectedRowStyle; }
            set { s_DefaultSelectedRowStyle = value; }
        }

        /// <summary>
        /// A placeholder whose items are gathered when the row is next needed
        /// </summary>
        public bool IsEmpty
        {
            get { return m_bIsEmpty; }
            set { m_bIsEmpty = value; }
        }

        public bool IsSelectable
        {
            get { return m_bIsSelectable; }
            set { m_bIsSelectable = value; }
        }

        public int NormalRowStyle
        {
            get { return m_NormalRowStyle; }
            set { m_NormalRowStyle = value; }
        }

        public int SelectedRowStyle
        {
            get { return m_SelectedRowStyle; }
            set { m_SelectedRowStyle = value; }
        }

        public Dictionary<string, RowItem> Items
        {
            get { return m_Items; }
        }
    }

    /// <summary>
    /// The rows a list has loaded. A row that leaves the collection no longer writes its items
    /// back, and clearing it also sets the list's row count to zero.
    /// </summary>
    public class Rows : Collection<Row>
    {
        private readonly TouchList m_Owner;

        public Rows(TouchList owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// Adds a placeholder row
        /// </summary>
        public void AddEmptyRow(Row row)
        {
            row.IsEmpty = true;
            Add(row);
        }

        protected override void ClearItems()
        {
            foreach (Row row in this)
                m_Owner.DisableEventHandlers(row);
            base.ClearItems();
            m_Owner.m_AllRowsCount = 0;
        }

        protected override void RemoveItem(int index)
        {
            m_Owner.DisableEventHandlers(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, Row item)
        {
            if (!object.ReferenceEquals(this[index], item))
                m_Owner.DisableEventHandlers(this[index]);
            base.SetItem(index, item);
        }
    }
}
