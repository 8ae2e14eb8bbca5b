/*
 * Per-row style lookup, with back and fore colors passed in and returned through ref parameters.
 */
using EvreRex.DataGrid;
using System.Drawing;

internal interface IRowStyleProvider
{
	DataGridRowStyle GetRowStyle(int rowIndex);
	void GetRowColors(int rowIndex, ref Color backColor, ref Color foreColor);
}
