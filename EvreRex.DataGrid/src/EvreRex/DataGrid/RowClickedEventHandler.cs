/*
 * Handler signature for row clicks, receiving the sender and RowClickedEventArgs.
 */
using System;

namespace EvreRex.DataGrid
{
	public delegate void RowClickedEventHandler(Object sender, RowClickedEventArgs e);
}
