/*
 * Internal read-only view of the grid: row counts, cell counts per row, and cell lookup by row and
 * cell index.
 */
using EvreRex.DataGrid;

internal interface ICellSource
{
	int RowsCount();
	int VisibleRowsCount();
	int CellsInRowCount(int rowIndex);
	DataGridCell CellInRow(int rowIndex, int cellIndex);
}
