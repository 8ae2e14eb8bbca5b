/*
 * Handler signature for cell events, receiving the sender and DataGridCellEventArgs.
 */
using System;

namespace EvreRex.DataGrid
{
	public delegate void DataGridCellEventHandler(Object sender, DataGridCellEventArgs e);
}
