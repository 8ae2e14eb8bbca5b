using System;

namespace EvreRex.DataGrid
{
	/// <summary>
	/// The row that was clicked and its position in the grid.
	/// </summary>
	public class RowClickedEventArgs : EventArgs
	{
		private int rowIndex;
		private DataGridRow row;
		public RowClickedEventArgs(int aRowIndex, DataGridRow aRow)
		{
			rowIndex = aRowIndex;
			row = aRow;
		}
		public int RowIndex
		{
			get
			{
				return rowIndex;
			}
		}
		public DataGridRow Row
		{
			get
			{
				return row;
			}
		}
	}
}
