namespace EvreRex.DataGrid
{
	/// <summary>
	/// A cell position with the left edge and width of its column and the top edge and height of
	/// its row.
	/// </summary>
	internal class CellCursor
	{
		private CellPosition position = new CellPosition();
		private int columnLeft;
		private int columnWidth;
		private int rowTop;
		private int rowHeight;
		internal CellPosition GetPosition()
		{
			return position;
		}
		internal void SetColumnLeft(int aLeft)
		{
			columnLeft = aLeft;
		}
		internal int GetColumnLeft()
		{
			return columnLeft;
		}
		internal void SetColumnWidth(int aWidth)
		{
			columnWidth = aWidth;
		}
		internal void SetRowTop(int aTop)
		{
			rowTop = aTop;
		}
		internal int GetRowTop()
		{
			return rowTop;
		}
		internal void SetRowHeight(int aHeight)
		{
			rowHeight = aHeight;
		}
	}

	/// <summary>
	/// Row and column index of a cell; -1 means none.
	/// </summary>
	internal class CellPosition
	{
		private int rowIndex = -1;
		private int columnIndex = -1;
		internal void SetRowIndex(int aRowIndex)
		{
			rowIndex = aRowIndex;
		}
		internal int GetRowIndex()
		{
			return rowIndex;
		}
		internal void SetColumnIndex(int aColumnIndex)
		{
			columnIndex = aColumnIndex;
		}
		internal int GetColumnIndex()
		{
			return columnIndex;
		}
	}
}
