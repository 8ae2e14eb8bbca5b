using System;
using EvreRex.Common.WinCE.Native;
using EvreRex.Common.WinCE.Tools;
using EvreRex.Common.WinCE;
using EvreRex;
using EvreRex.Common.Tools;

namespace EvreRex.Common.Environment
{
	/// <summary>
	/// Класс настроек закрашивания примитивов.
	/// </summary>
	public class WinCESettings
	{
		/// <summary>
		/// These are process-wide statics, so a change affects every control.
		/// </summary>
		internal static Boolean UseLegacyRendering = false;

		/// <summary>
		/// Включение/выключение применения GDI+ для закрашивания фигур
		/// </summary>
		public static Boolean DisableGdiPlus
		{
			get { return BackgroundPainter.DisableGdiPlus; }
			set { BackgroundPainter.DisableGdiPlus = value; }
		}

		/// <summary>
		/// Расширенный градиент
		/// </summary>
		public static Boolean UseManagedGradient = false;

		/// <summary>
		/// Использовать PNG библиотеку для загрузки изображений
		/// </summary>
		public static Boolean UsePngLibrary = false;

		public static Boolean CheckLEDInfo = true;
	}
}
