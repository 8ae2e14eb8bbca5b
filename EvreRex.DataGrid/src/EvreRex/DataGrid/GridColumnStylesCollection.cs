using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EvreRex.DataGrid
{
	/// <summary>
	/// The columns of a table style, in display order. Adding or removing a column, or a change to
	/// one of them, is raised as PropertyChanged.
	/// </summary>
	public class GridColumnStylesCollection : INotifyPropertyChanged, IDisposable
	{
		private List<DataGridColumn> columns = new List<DataGridColumn>();
		public event PropertyChangedEventHandler PropertyChanged;
		public int Count
		{
			get
			{
				return columns.Count;
			}
		}
		public DataGridColumn this[int index]
		{
			get
			{
				return columns[index];
			}
		}
		public int Add(DataGridColumn column)
		{
			columns.Add(column);
			column.PropertyChanged += OnColumnPropertyChanged;
			OnColumnPropertyChanged(this, new PropertyChangedEventArgs("Count"));
			return columns.Count - 1;
		}
		public void Clear()
		{
			foreach (DataGridColumn column in columns)
			{
				column.PropertyChanged -= OnColumnPropertyChanged;
			}
			columns.Clear();
			OnColumnPropertyChanged(this, new PropertyChangedEventArgs("Count"));
		}
		/// <summary>
		/// Disposes the columns still held and empties the collection.
		/// </summary>
		public void Dispose()
		{
			foreach (DataGridColumn column in columns.ToArray())
			{
				column.Dispose();
			}
			Clear();
		}
		private void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(sender, e);
			}
		}
	}
}
