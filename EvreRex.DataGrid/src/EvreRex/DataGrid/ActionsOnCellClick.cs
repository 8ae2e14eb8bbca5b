/*
 * Two cell-click behaviours: select only the cell (0) or the whole row (1).
 */
namespace EvreRex.DataGrid
{
    public enum ActionsOnCellClick
    {
        SelectCell = 0,
        SelectWholeRow = 1
    }
}
