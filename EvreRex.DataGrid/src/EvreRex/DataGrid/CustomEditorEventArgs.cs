using System;

namespace EvreRex.DataGrid
{
	/// <summary>
	/// Arguments of CustomEditorDelegate.
	/// </summary>
	public class CustomEditorEventArgs : EventArgs
	{
	}
}
