using System.Collections.Generic;
using System.ComponentModel;

namespace EvreRex.DataGrid
{
	/// <summary>
	/// The row styles of a table style; row i of the grid takes style i modulo Count. Adding a
	/// style, or a change to one, is raised as PropertyChanged.
	/// </summary>
	public class GridRowStylesCollection : INotifyPropertyChanged
	{
		private List<DataGridRowStyle> rowStyles = new List<DataGridRowStyle>();
		public event PropertyChangedEventHandler PropertyChanged;
		public int Count
		{
			get
			{
				return rowStyles.Count;
			}
		}
		public DataGridRowStyle this[int index]
		{
			get
			{
				return rowStyles[index];
			}
		}
		public int Add(DataGridRowStyle rowStyle)
		{
			rowStyles.Add(rowStyle);
			rowStyle.PropertyChanged += OnRowStylePropertyChanged;
			OnRowStylePropertyChanged(this, new PropertyChangedEventArgs("Count"));
			return rowStyles.Count - 1;
		}
		public void Clear()
		{
			foreach (DataGridRowStyle rowStyle in rowStyles)
			{
				rowStyle.PropertyChanged -= OnRowStylePropertyChanged;
			}
			rowStyles.Clear();
			OnRowStylePropertyChanged(this, new PropertyChangedEventArgs("Count"));
		}
		private void OnRowStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(sender, e);
			}
		}
	}
}
