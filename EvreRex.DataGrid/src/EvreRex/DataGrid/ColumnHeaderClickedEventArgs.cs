using System;

namespace EvreRex.DataGrid
{
	/// <summary>
	/// The column whose header was clicked, after any sort the click made.
	/// </summary>
	public class ColumnHeaderClickedEventArgs : EventArgs
	{
		private int columnIndex;
		private DataGridColumn column;
		public ColumnHeaderClickedEventArgs(int aColumnIndex, DataGridColumn aColumn)
		{
			columnIndex = aColumnIndex;
			column = aColumn;
		}
		public int ColumnIndex
		{
			get
			{
				return columnIndex;
			}
		}
		public DataGridColumn Column
		{
			get
			{
				return column;
			}
		}
	}
}
