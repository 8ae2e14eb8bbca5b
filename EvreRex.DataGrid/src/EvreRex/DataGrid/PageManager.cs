namespace EvreRex.DataGrid
{
	/// <summary>
	/// Paging settings of a grid. With paging off, row indices are absolute.
	/// </summary>
	internal class PageManager
	{
		internal bool PagingEnabled;
		internal int CurrentPage;
		internal int NumberOfRowsPerPage;
	}
}
