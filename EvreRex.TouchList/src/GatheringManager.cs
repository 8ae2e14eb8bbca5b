using EvreRex.Common;

namespace EvreRex.TouchList
{
    /// <summary>
    /// Supplies the items of a list whose data is not bound
    /// </summary>
    public interface IGatheringItem
    {
        /// <summary>
        /// Returns the item that style shows in row rowIndex; it must not be null.
        /// </summary>
        void GatheringItem(out RowItem item, int rowIndex, ItemStyle style, bool isSelectedRowStyle);
    }

    /// <summary>
    /// The item source of TouchListLite: each string is one row, shown as its Text1 by the labels'
    /// item source, with the image of the same index in the image list on the left. A null or "*"
    /// string gathers nothing; its row shows empty items.
    /// </summary>
    internal sealed class GatheringManager : IGatheringItem
    {
        internal PngImageList m_ImageList;
        private readonly LabelItemSource m_Labels = new LabelItemSource();

        public void SetGathererData(string[] items)
        {
            m_Labels.Labels = items;
        }

        public void GatheringItem(out RowItem item, int rowIndex, ItemStyle style, bool isSelectedRowStyle)
        {
            string[] items = m_Labels.Labels;
            item = new RowItem();
            if (rowIndex >= items.Length || items[rowIndex] == null || items[rowIndex] == "*")
                return;

            if (style.DisplayMember == "Text1")
            {
                m_Labels.GatheringItem(out item, rowIndex, style, isSelectedRowStyle);
            }
            else if (style.DisplayMember == "LeftTag" && m_ImageList != null && rowIndex < m_ImageList.Images.Count)
            {
                item.Data = rowIndex;
            }
        }
    }
}
