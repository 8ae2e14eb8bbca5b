/*
 * Supplies row data to the touch list: for each requested index it returns a RowItem whose Data is
 * the label at that position in Labels.
 */
using EvreRex.TouchList;

/// <summary>
/// 顯示項目類別。
/// </summary>
internal sealed class LabelItemSource : IGatheringItem
{
    internal string[] Labels;

    #region IGatheringItem 成員

    /// <summary>
    /// 收集項目方法。
    /// </summary>
    /// <param name="item">項目。</param>
    /// <param name="currItemIdx">目前項目索引。</param>
    /// <param name="style">項目風格。</param>
    /// <param name="isFocus">是否擁有焦點。</param>
    public void GatheringItem(out RowItem item, int currItemIdx, ItemStyle style, bool isFocus)
    {

        // Indexes at or past the end get a blank RowItem instead of throwing, so the list may ask
        // for more rows than there are labels.
        if (currItemIdx >= Labels.Length)
        {
            item = new RowItem();
            return;
        }

        RowItem rowItem = new RowItem();
        rowItem.Data = Labels[currItemIdx];
        item = rowItem;
    }

    #endregion
}
