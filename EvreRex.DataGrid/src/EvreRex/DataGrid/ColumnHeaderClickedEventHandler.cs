/*
 * Handler signature for column-header clicks, receiving the sender and
 * ColumnHeaderClickedEventArgs.
 */
using System;

namespace EvreRex.DataGrid
{
	public delegate void ColumnHeaderClickedEventHandler(Object sender, ColumnHeaderClickedEventArgs e);
}
