/*
 * Handler signature for custom editor events, receiving the sender and CustomEditorEventArgs.
 */
using System;

namespace EvreRex.DataGrid
{
	public delegate void CustomEditorDelegate(Object sender, CustomEditorEventArgs e);
}
