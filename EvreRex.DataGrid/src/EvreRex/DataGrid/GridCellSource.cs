using System.Collections.Generic;

namespace EvreRex.DataGrid
{
	/// <summary>
	/// The grid's rows in display order, as cells by row and column index.
	/// </summary>
	internal class GridCellSource : ICellSource
	{
		private List<DataGridRow> rows;
		internal GridCellSource(List<DataGridRow> aRows)
		{
			rows = aRows;
		}
		public int RowsCount()
		{
			return rows.Count;
		}
		/// <summary>
		/// Every row is visible while paging is off.
		/// </summary>
		public int VisibleRowsCount()
		{
			return rows.Count;
		}
		public int CellsInRowCount(int rowIndex)
		{
			return rows[rowIndex].CellsInRow.Count;
		}
		/// <summary>
		/// Null when either index is outside the rows or the row's cells.
		/// </summary>
		public DataGridCell CellInRow(int rowIndex, int cellIndex)
		{
			if (rowIndex < 0 || rowIndex >= rows.Count || cellIndex < 0 || cellIndex >= rows[rowIndex].CellsInRow.Count)
			{
				return null;
			}
			return rows[rowIndex].CellsInRow[cellIndex];
		}
	}
}
