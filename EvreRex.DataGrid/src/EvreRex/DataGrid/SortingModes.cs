/*
 * Sorting options: none (zero, the default), by one column, or by several columns.
 */
namespace EvreRex.DataGrid
{
    public enum SortingModes
    {
        None = 0,
        ByOneColumn = 1,
        ByMultipleColumns = 2
    }
}
