/*
 * Sort directions; None is -1, so an unassigned default(ColumnSortDirection) means Ascending, not
 * None.
 */
namespace EvreRex.DataGrid
{
    public enum ColumnSortDirection
    {
        None = -1,
        Ascending = 0,
        Descending = 1
    }
}
