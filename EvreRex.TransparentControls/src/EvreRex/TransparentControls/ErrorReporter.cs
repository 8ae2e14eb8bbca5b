using System;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Reports errors of the controls without throwing them, so a bad image name leaves the control
	/// working without that image. Each control calls it by its own name.
	/// </summary>
	internal static class ErrorReporter
	{
		public static void Report(Exception error)
		{
			Console.Error.WriteLine("EvreRex.TransparentControls: " + error.Message);
		}

		public static void ProcessError(Exception error)
		{
			Report(error);
		}

		public static void ThrowException(Exception error)
		{
			Report(error);
		}

		public static void ReportError(Exception error)
		{
			Report(error);
		}

		public static void ThrowArgumentException(Exception error)
		{
			Report(error);
		}

		public static void Handle(Exception error)
		{
			Report(error);
		}
	}
}
