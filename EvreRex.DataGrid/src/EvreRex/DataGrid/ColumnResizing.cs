/*
 * Two column width modes; Fixed has the implicit value zero, so it is the default.
 */
namespace EvreRex.DataGrid
{
	public enum ColumnResizing
	{
		Fixed,
		Automatic
	}
}
