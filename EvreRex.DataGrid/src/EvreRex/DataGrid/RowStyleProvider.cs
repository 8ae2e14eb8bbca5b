using System.Drawing;

namespace EvreRex.DataGrid
{
	/// <summary>
	/// Gives each row of a grid its style from the current table style's row styles, taken in
	/// turn (two styles give alternating rows). Without row styles every row gets the default one.
	/// </summary>
	internal class RowStyleProvider : IRowStyleProvider
	{
		private static DataGridRowStyle defaultRowStyle = new DataGridRowStyle();
		private DataGrid grid;
		internal RowStyleProvider(DataGrid aGrid)
		{
			grid = aGrid;
		}
		/// <summary>
		/// Null for a negative index, a style for any other.
		/// </summary>
		public DataGridRowStyle GetRowStyle(int rowIndex)
		{
			if (rowIndex < 0)
			{
				return null;
			}
			DataGridTableStyle tableStyle = grid.CurrentTableStyle;
			if (tableStyle == null || tableStyle.GridRowStyles.Count == 0)
			{
				return defaultRowStyle;
			}
			return tableStyle.GridRowStyles[rowIndex % tableStyle.GridRowStyles.Count];
		}
		public void GetRowColors(int rowIndex, ref Color backColor, ref Color foreColor)
		{
			DataGridRowStyle rowStyle = GetRowStyle(rowIndex);
			if (rowStyle != null)
			{
				backColor = rowStyle.BackColor;
				foreColor = rowStyle.ForeColor;
			}
		}
	}
}
