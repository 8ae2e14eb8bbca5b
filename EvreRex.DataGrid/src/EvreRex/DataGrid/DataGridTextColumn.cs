using System.ComponentModel;
using System.Drawing;
using EvreRex.Common.TextRenderer;

namespace EvreRex.DataGrid
{
	/// <summary>
	/// Column for text cells. Values are formatted with ValueStringFormat ("{0}" by default) and
	/// drawn in Font; a null Font leaves the choice to the cell.
	/// </summary>
	public class DataGridTextColumn : DataGridColumn, IWrappable
	{
		private Font font;
		private string valueStringFormat = "{0}";
		private TextWrappingModes wrapMode;
		public virtual Font Font
		{
			get
			{
				return font;
			}
			set
			{
				if (font != value)
				{
					font = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Font"));
				}
			}
		}
		public virtual string ValueStringFormat
		{
			get
			{
				return valueStringFormat;
			}
			set
			{
				if (valueStringFormat != value)
				{
					valueStringFormat = value;
					OnPropertyChanged(new PropertyChangedEventArgs("ValueStringFormat"));
				}
			}
		}
		public virtual TextWrappingModes WrapMode
		{
			get
			{
				return wrapMode;
			}
			set
			{
				if (wrapMode != value)
				{
					wrapMode = value;
					OnPropertyChanged(new PropertyChangedEventArgs("WrapMode"));
				}
			}
		}
	}
}
