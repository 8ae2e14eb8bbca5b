/*
 * Host operations for layout code: scrolling to a row or column, setting the editor control,
 * refreshing, and reporting preferred size.
 */
using EvreRex.Common.TextRenderer;
using EvreRex.DataGrid;
using System.Drawing;

internal interface IDataGridLayoutHost
{
	void ScrollToRow(int row);
	void ScrollToColumn(int column);
	void SetEditorControl(DataGridEditorControl editor);
	void Refresh();
	SizeF GetPreferredSize();
}
