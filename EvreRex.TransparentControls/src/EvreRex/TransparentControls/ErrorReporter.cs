using System;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Reports errors of the controls without throwing them, so a bad image name leaves the control
	/// working without that image.
	/// </summary>
	internal static class ErrorReporter
	{
		public static void Report(Exception error)
		{
			Console.Error.WriteLine("EvreRex.TransparentControls: " + error.Message);
		}
	}
}
