namespace EvreRex.DataGrid
{
	/// <summary>
	/// The in-place editor that IDataGridLayoutHost places over the current cell.
	/// </summary>
	internal class DataGridEditorControl : System.Windows.Forms.Control
	{
	}
}
