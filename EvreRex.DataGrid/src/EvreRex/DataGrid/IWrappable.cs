/*
 * Contract for objects carrying a settable text wrapping mode and value format string.
 */
using System;
using EvreRex.Common.TextRenderer;
namespace EvreRex.DataGrid
{
	public interface IWrappable
	{
		TextWrappingModes WrapMode
		{
			get;
			set;
		}
		String ValueStringFormat
		{
			get;
			set;
		}
	}
}
