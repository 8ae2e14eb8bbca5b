/*
 * Models the cells, columns, rows and styles of a grid that draws itself. Each cell keeps its raw
 * value in m_Value, and each derived cell checks and converts input in SetValue. A cell draws
 * itself from the bounds, colour and owning column it is given, reading that column's margins,
 * font, items or image list, and it can widen the column when AutoColumnWidth is on. Columns, row
 * styles and table styles raise PropertyChanged with property names taken from the string
 * resources, and a table style forwards changes from its two style collections. Rows hold ordered
 * cells, deep-copy them through CloneCell and dispose the disposable ones. Column widths and row
 * heights are stored unscaled and converted through the hardware scale factor on every read and
 * write.
 */
using System;
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Checkbox cell: m_Value holds a boxed bool, or null until a value is set. Draw needs the
	/// column it is given to be a DataGridBoolColumn, because that column's margins are read
	/// without a null check.
	/// </summary>
	public class DataGridBoolCell : DataGridCell
	{
		public DataGridBoolCell()
		{
		}
		public DataGridBoolCell(int aRowNumber, int aColumnNumber) : base(aRowNumber, aColumnNumber)
		{
		}
		/// <summary>
		/// Writes m_Value directly rather than through SetValue, since a bool argument never needs
		/// the parsing or checks that SetValue does.
		/// </summary>
		public DataGridBoolCell(int aRowNumber, int aColumnNumber, bool bValue) : this(aRowNumber, aColumnNumber)
		{
			m_Value = bValue;
		}
		private static string invalidValueMessage = StringResources.GetString(795938311);
		public bool Value
		{
			get
			{
				// A cell with no value set (the parameterless constructor leaves m_Value null) is
				// unchecked. CloneCell reads Value as well.
				return m_Value != null && (bool)m_Value;
			}
			set
			{
				SetValue(value);
			}
		}
		/// <summary>
		/// Accepts a bool, or a string that bool.Parse understands ("true" or "False" in any case,
		/// with surrounding whitespace allowed). Null or an unparsable string throws
		/// ArgumentException with the resource message. A value of any other type is ignored and
		/// leaves the stored value as it was.
		/// </summary>
		public override void SetValue(object oValue)
		{
			if (oValue == null)
			{
				throw new System.ArgumentException(invalidValueMessage);
			}
			if (oValue is string)
			{
				try
				{
					m_Value = bool.Parse((string)oValue);
				}
				catch (System.Exception)
				{
					throw new System.ArgumentException(invalidValueMessage);
				}
			}
			else
			{
				if (oValue is bool)
				{
					m_Value = (bool)oValue;
				}
			}
		}
		/// <summary>
		/// Copies the position and checked state into a new cell. Because it reads Value, an unset
		/// cell clones as an explicit false.
		/// </summary>
		internal override DataGridCell CloneCell()
		{
			DataGridBoolCell clone = new DataGridBoolCell();
			clone.ColumnNumber = ColumnNumber;
			clone.RowNumber = RowNumber;
			clone.Value = Value;
			return clone;
		}
		/// <summary>
		/// Draws a square centred in the cell area after the column margins are removed, with each
		/// side half that area's height, and fills a check mark inside it only when Value is true.
		/// Example: bounds of 100x20 at (0,0) with zero margins give boxSize 10 and a box at
		/// (45,5).
		/// </summary>
		protected internal override void Draw(System.Drawing.Graphics gr, System.Drawing.Rectangle aBounds, System.Drawing.Color aForeColor, DataGridColumn aDataGridColumn)
		{
			DataGridBoolColumn boolColumn = aDataGridColumn as DataGridBoolColumn;
			aBounds.X += boolColumn.Margins.Left;
			aBounds.Y += boolColumn.Margins.Top;
			aBounds.Width -= boolColumn.Margins.Left + boolColumn.Margins.Right;
			aBounds.Height -= boolColumn.Margins.Top + boolColumn.Margins.Bottom;
			int boxSize = aBounds.Height / 2;
			System.Drawing.Rectangle box;
			box = default(System.Drawing.Rectangle);
			box.X = aBounds.X + (aBounds.Width - boxSize) / 2;
			box.Y = aBounds.Y + (aBounds.Height - boxSize) / 2;
			box.Width = boxSize;
			box.Height = boxSize;
			// widthDiff is negative here, so subtracting it adds the shortfall to the column's
			// width. The Width setter converts that scaled width back to stored units.
			if (boolColumn.AutoColumnWidth)
			{
				int widthDiff = aBounds.Width - box.Width;
				if (widthDiff < 0)
				{
					aBounds.Inflate(-widthDiff, 0);
					aDataGridColumn.Width -= widthDiff;
				}
			}
			using (System.Drawing.Pen pen = new System.Drawing.Pen(aForeColor))
			{
				gr.DrawRectangle(pen, box);
			}
			if (!Value)
			{
				return;
			}
			{
				// The stroke is 3 pixels times the horizontal hardware scale, rounded. At a scale
				// of 2 it is 6.
				int checkThickness = (int)System.Math.Round(3f * EvreRex.Common.HardwareParameters.ScaleFactor.ScaleDimensions.Width);
				{
					int padding = 1;
					using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(aForeColor))
					{
						// The six points trace a thick V. Points 0 to 2 run along the upper edge
						// of the stroke (left end, bottom of the dip, right tip), and points 3 to
						// 5 come back along the same line moved down by checkThickness. Example
						// with boxSize 12 at (bx,by), thickness 3 and padding 1: (bx+2,by+6),
						// (bx+4,by+8), (bx+11,by+1), (bx+11,by+4), (bx+4,by+11), (bx+2,by+9).
						System.Drawing.Point[] checkMark = new System.Drawing.Point[6];
						checkMark[0] = new System.Drawing.Point(box.X + 2 * padding, box.Y + (int)System.Math.Round((boxSize - checkThickness) * 2f / 3f));
						// The first leg runs down at 45 degrees until the lower edge of the stroke
						// sits padding above the box bottom. The offset is the room left below
						// point 0 once the thickness is taken off.
						int offset = box.Height - checkThickness - padding - (checkMark[0].Y - box.Y);
						checkMark[1] = checkMark[0];
						checkMark[1].Offset(offset, offset);
						// The second leg rises at 45 degrees to padding inside the right edge, so
						// the same offset is applied right and up.
						offset = box.X + box.Width - padding - checkMark[1].X;
						checkMark[2] = checkMark[1];
						checkMark[2].Offset(offset, -offset);
						checkMark[3] = checkMark[2];
						checkMark[3].Offset(0, checkThickness);
						checkMark[4] = checkMark[1];
						checkMark[4].Offset(0, checkThickness);
						checkMark[5] = checkMark[0];
						checkMark[5].Offset(0, checkThickness);
						gr.FillPolygon(brush, checkMark);
					}
				}
			}
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Column for checkbox cells. Changing DefaultValue raises no PropertyChanged, unlike most
	/// DataGridColumn properties.
	/// </summary>
	public class DataGridBoolColumn : DataGridColumn
	{
		private static bool defaultDefaultValue;
		private bool defaultValue = defaultDefaultValue;
		public DataGridBoolColumn()
		{
		}
		static DataGridBoolColumn()
		{
		}
		public virtual bool DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				if (defaultValue != value)
				{
					defaultValue = value;
				}
			}
		}
		/// <summary>
		/// Each ShouldSerialize/Reset pair in these types follows the designer convention: the
		/// property is persisted only when it differs from its static default, and Reset puts that
		/// default back.
		/// </summary>
		protected virtual bool ShouldSerializeDefaultValue()
		{
			return !(DefaultValue == defaultDefaultValue);
		}
		protected virtual void ResetDefaultValue()
		{
			DefaultValue = defaultDefaultValue;
		}
		public override string ToString()
		{
			return StringResources.GetString(795935951);
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Base class for grid cells. The base SetValue stores any object unchecked, while derived
	/// cells override it to check and convert. Row and column numbers default to 0 here, but
	/// DataGridTextCell's parameterless constructor sets both to -1.
	/// </summary>
	public abstract class DataGridCell
	{
		private static int defaultColumnNumber;
		private static int defaultRowNumber;
		protected object m_Value;
		/// <summary>
		/// Receives the cell's area, the colour for lines and text, and the column that owns the
		/// cell. Implementations read their layout settings from that column and may widen it.
		/// </summary>
		protected internal abstract void Draw(System.Drawing.Graphics gr, System.Drawing.Rectangle aBounds, System.Drawing.Color aForeColor, DataGridColumn aDataGridColumn);
		/// <summary>
		/// Returns an independent copy. DataGridRow.Clone builds its copy from these.
		/// </summary>
		internal abstract DataGridCell CloneCell();
		private int columnNumber = defaultColumnNumber;
		private int rowNumber = defaultRowNumber;
		public DataGridCell()
		{
		}
		public DataGridCell(int aRowNumber, int aColumnNumber)
		{
			rowNumber = aRowNumber;
			columnNumber = aColumnNumber;
		}
		static DataGridCell()
		{
		}
		/// <summary>
		/// The row and column setters only store the value and raise no change notification.
		/// </summary>
		public virtual int RowNumber
		{
			get
			{
				return rowNumber;
			}
			set
			{
				if (rowNumber != value)
				{
					rowNumber = value;
				}
			}
		}
		protected virtual bool ShouldSerializeRowNumber()
		{
			return !(RowNumber == defaultRowNumber);
		}
		protected virtual void ResetRowNumber()
		{
			RowNumber = defaultRowNumber;
		}
		public virtual int ColumnNumber
		{
			get
			{
				return columnNumber;
			}
			set
			{
				if (columnNumber != value)
				{
					columnNumber = value;
				}
			}
		}
		protected virtual bool ShouldSerializeColumnNumber()
		{
			return !(ColumnNumber == defaultColumnNumber);
		}
		protected virtual void ResetColumnNumber()
		{
			ColumnNumber = defaultColumnNumber;
		}
		/// <summary>
		/// Builds the text from three resource strings placed around the row and column numbers.
		/// </summary>
		public override string ToString()
		{
			string[] parts = new string[5];
			parts[0] = StringResources.GetString(795936518);
			parts[1] = rowNumber.ToString();
			parts[2] = StringResources.GetString(795936551);
			parts[3] = columnNumber.ToString();
			parts[4] = StringResources.GetString(795936591);
			return string.Concat(parts);
		}
		public virtual object GetValue()
		{
			return m_Value;
		}
		public virtual void SetValue(object oValue)
		{
			m_Value = oValue;
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Event data naming the cell that changed. The reference is passed on exactly as given.
	/// </summary>
	public class DataGridCellEventArgs : System.EventArgs
	{
		private DataGridCell changedCell;
		public DataGridCellEventArgs(DataGridCell anChangedCell)
		{
			changedCell = anChangedCell;
		}
		public DataGridCell ChangedCell
		{
			get
			{
				return changedCell;
			}
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Settings shared by every grid column. Most setters compare with the current value and raise
	/// PropertyChanged only on a real change, with the name read from the string resources. The
	/// AllowSorting setter raises nothing. Changes inside the Margins object are forwarded as this
	/// column's own events.
	/// </summary>
	public abstract class DataGridColumn : System.ComponentModel.INotifyPropertyChanged, System.IDisposable
	{
		private EvreRex.Common.Layout.Margins margins;
		private bool disposed;
		private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
		private string headerText = defaultHeaderText;
		private string mappingName = defaultMappingName;
		private string nullText = defaultNullText;
		private System.ComponentModel.PropertyDescriptor propertyDescriptor = defaultPropertyDescriptor;
		private int width = defaultWidth;
		private EvreRex.Common.Layout.Alignment alignment = defaultAlignment;
		private bool selectionEnabled = defaultSelectionEnabled;
		private ColumnSortDirection sortDirection = defaultSortDirection;
		private bool autoColumnWidth = defaultAutoColumnWidth;
		private bool allowSorting = defaultAllowSorting;
		public DataGridColumn()
		{
			// A new Margins object built from the static default, so the column subscribes to its
			// own object and not to the shared defaultMargins instance.
			Margins = new EvreRex.Common.Layout.Margins(defaultMargins);
			disposed = false;
		}
		/// <summary>
		/// These statics come after the instance fields in the source, but static initializers run
		/// before any instance is built, so the instance field initializers above already see these
		/// values.
		/// </summary>
		private static string defaultHeaderText = string.Empty;
		private static string defaultMappingName = string.Empty;
		private static string defaultNullText = string.Empty;
		private static bool defaultAutoColumnWidth = false;
		private static System.ComponentModel.PropertyDescriptor defaultPropertyDescriptor = null;
		private static int defaultWidth = 50;
		private static EvreRex.Common.Layout.Alignment defaultAlignment = default(EvreRex.Common.Layout.Alignment);
		private static bool defaultSelectionEnabled = true;
		private static ColumnSortDirection defaultSortDirection = ColumnSortDirection.None;
		private static bool defaultAllowSorting = true;
		private static EvreRex.Common.Layout.Margins defaultMargins = new EvreRex.Common.Layout.Margins(0, 0, 0, 0);
		public virtual string HeaderText
		{
			get
			{
				return headerText;
			}
			set
			{
				if (headerText != value)
				{
					headerText = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935783)));
				}
			}
		}
		protected virtual bool ShouldSerializeHeaderText()
		{
			return HeaderText != defaultHeaderText;
		}
		protected virtual void ResetHeaderText()
		{
			HeaderText = defaultHeaderText;
		}
		public virtual string MappingName
		{
			get
			{
				return mappingName;
			}
			set
			{
				if (mappingName != value)
				{
					mappingName = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935828)));
				}
			}
		}
		protected virtual bool ShouldSerializeMappingName()
		{
			return MappingName != defaultMappingName;
		}
		protected virtual void ResetMappingName()
		{
			MappingName = defaultMappingName;
		}
		public virtual bool AutoColumnWidth
		{
			get
			{
				return autoColumnWidth;
			}
			set
			{
				if (autoColumnWidth != value)
				{
					autoColumnWidth = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935810)));
				}
			}
		}
		protected virtual bool ShouldSerializeAutoColumnWidth()
		{
			return !(AutoColumnWidth == defaultAutoColumnWidth);
		}
		protected virtual void ResetAutoColumnWidth()
		{
			AutoColumnWidth = defaultAutoColumnWidth;
		}
		public virtual string NullText
		{
			get
			{
				return nullText;
			}
			set
			{
				if (nullText != value)
				{
					nullText = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935852)));
				}
			}
		}
		protected virtual bool ShouldSerializeNullText()
		{
			return NullText != defaultNullText;
		}
		protected virtual void ResetNullText()
		{
			NullText = defaultNullText;
		}
		/// <summary>
		/// Internal access only. Changing the descriptor raises PropertyChanged like the public
		/// properties do.
		/// </summary>
		internal virtual System.ComponentModel.PropertyDescriptor GetPropertyDescriptor()
		{
			return propertyDescriptor;
		}
		internal virtual void SetPropertyDescriptor(System.ComponentModel.PropertyDescriptor descriptor)
		{
			if (propertyDescriptor != descriptor)
			{
				propertyDescriptor = descriptor;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935903)));
			}
		}
		protected virtual bool ShouldSerializePropertyDescriptor()
		{
			return !(GetPropertyDescriptor() == defaultPropertyDescriptor);
		}
		protected virtual void ResetPropertyDescriptor()
		{
			SetPropertyDescriptor(defaultPropertyDescriptor);
		}
		/// <summary>
		/// Stored in unscaled units. The getter multiplies by the horizontal hardware scale and
		/// rounds, and the setter divides and truncates. Example at scale 1.5: setting 76 stores 50
		/// (76/1.5 = 50.67), and reading it gives 75, so a written value may not read back the
		/// same.
		/// </summary>
		public virtual int Width
		{
			get
			{
				return (int)System.Math.Round(width * EvreRex.Common.HardwareParameters.ScaleFactor.ScaleDimensions.Width);
			}
			set
			{
				// No event fires when the new value truncates to the width already stored.
				value = (int)(value / EvreRex.Common.HardwareParameters.ScaleFactor.ScaleDimensions.Width);
				if (width != value)
				{
					width = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935876)));
				}
			}
		}
		/// <summary>
		/// Compares the scaled value read through Width with the default of 50, so the result
		/// depends on the current scale factor.
		/// </summary>
		protected virtual bool ShouldSerializeWidth()
		{
			return !(Width == defaultWidth);
		}
		protected virtual void ResetWidth()
		{
			Width = defaultWidth;
		}
		public virtual EvreRex.Common.Layout.Alignment Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				if (alignment != value)
				{
					alignment = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795936018)));
				}
			}
		}
		protected virtual bool ShouldSerializeAlignment()
		{
			return !(Alignment == defaultAlignment);
		}
		protected virtual void ResetAlignment()
		{
			Alignment = defaultAlignment;
		}
		public virtual bool SelectionEnabled
		{
			get
			{
				return selectionEnabled;
			}
			set
			{
				if (selectionEnabled != value)
				{
					selectionEnabled = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935928)));
				}
			}
		}
		protected virtual bool ShouldSerializeSelectionEnabled()
		{
			return !(SelectionEnabled == defaultSelectionEnabled);
		}
		protected virtual void ResetSelectionEnabled()
		{
			SelectionEnabled = defaultSelectionEnabled;
		}
		/// <summary>
		/// Both accessors first set the static Margins.ScaleFactor, which every Margins instance
		/// shares, to the current hardware scale. The setter moves the change subscription from the
		/// old object to the new one, so only the current margins raise events through this column.
		/// Null is accepted and leaves nothing subscribed.
		/// </summary>
		public virtual EvreRex.Common.Layout.Margins Margins
		{
			get
			{
				EvreRex.Common.Layout.Margins.ScaleFactor = EvreRex.Common.HardwareParameters.ScaleFactor.ScaleDimensions;
				return margins;
			}
			set
			{
				EvreRex.Common.Layout.Margins.ScaleFactor = EvreRex.Common.HardwareParameters.ScaleFactor.ScaleDimensions;
				if (margins != value)
				{
					if (margins != null)
					{
						margins.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnMarginsPropertyChanged);
					}
					margins = value;
					if (value != null)
					{
						margins.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnMarginsPropertyChanged);
					}
				}
			}
		}
		/// <summary>
		/// Passes the Margins event args on unchanged, so listeners see the margin's property name
		/// with the column as sender.
		/// </summary>
		private void OnMarginsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			OnPropertyChanged(e);
		}
		protected virtual bool ShouldSerializeMargins()
		{
			// Reads the field directly, so it throws if Margins has been set to null.
			return !margins.Equals(defaultMargins);
		}
		protected virtual void ResetMargins()
		{
			Margins = new EvreRex.Common.Layout.Margins(defaultMargins);
		}
		public virtual bool AllowSorting
		{
			get
			{
				return allowSorting;
			}
			set
			{
				if (allowSorting != value)
				{
					allowSorting = value;
				}
			}
		}
		protected virtual bool ShouldSerializeAllowSorting()
		{
			return !(AllowSorting == defaultAllowSorting);
		}
		protected virtual void ResetAllowSorting()
		{
			AllowSorting = defaultAllowSorting;
		}
		public virtual ColumnSortDirection SortDirection
		{
			get
			{
				return sortDirection;
			}
			set
			{
				if (sortDirection != value)
				{
					sortDirection = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935907)));
				}
			}
		}
		protected virtual bool ShouldSerializeSortDirection()
		{
			return !(SortDirection == defaultSortDirection);
		}
		protected virtual void ResetSortDirection()
		{
			SortDirection = defaultSortDirection;
		}
		/// <summary>
		/// Synchronized add and remove lock on the instance while the handler list changes.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				propertyChanged += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				propertyChanged -= value;
			}
		}
		protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (propertyChanged != null)
			{
				propertyChanged.Invoke(this, e);
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Only sets the disposed flag. Nothing else is released, whether it is called from Dispose
		/// or from the finalizer.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if (!disposed)
			{
				disposed = true;
			}
		}
		~DataGridColumn()
		{
			Dispose(false);
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Cell whose m_Value is an int index into a combo column's Items. It derives from the text
	/// cell to reuse its drawing and font handling. The column given at construction serves
	/// SelectedText and cloning, while Draw uses the column it is passed.
	/// </summary>
	public class DataGridComboBoxCell : DataGridTextCell
	{
		private DataGridComboBoxColumn comboBoxColumn;
		private string selectedText = string.Empty;
		public DataGridComboBoxCell(DataGridComboBoxColumn aComboBoxColumn)
		{
			comboBoxColumn = aComboBoxColumn;
		}
		public DataGridComboBoxCell(int nRowIndex, int nColumnIndex, DataGridComboBoxColumn aComboBoxColumn) : base(nRowIndex, nColumnIndex)
		{
			comboBoxColumn = aComboBoxColumn;
		}
		private static string invalidValueMessage = StringResources.GetString(795938778);
		public virtual int SelectedIndex
		{
			get
			{
				// A cell with no value set has no selection.
				return m_Value == null ? -1 : (int)m_Value;
			}
			set
			{
				SetValue(value);
			}
		}
		/// <summary>
		/// Same rules as the other cells, but with int.Parse under the current culture. A
		/// non-numeric or out-of-range string, or null, throws ArgumentException. Types other than
		/// int are ignored.
		/// </summary>
		public override void SetValue(object oValue)
		{
			if (oValue == null)
			{
				throw new System.ArgumentException(invalidValueMessage);
			}
			if (oValue is string)
			{
				try
				{
					m_Value = int.Parse((string)oValue);
				}
				catch (System.Exception)
				{
					throw new System.ArgumentException(invalidValueMessage);
				}
			}
			else
			{
				if (oValue is int)
				{
					m_Value = (int)oValue;
				}
			}
		}
		/// <summary>
		/// Looks the text up again on every read and caches it in selectedText, which CloneCell
		/// copies.
		/// </summary>
		public virtual string SelectedText
		{
			get
			{
				selectedText = GetSelectedText(comboBoxColumn);
				return selectedText;
			}
		}
		/// <summary>
		/// Drops the column reference. The base text cell's finalizer then runs its own
		/// Dispose(false).
		/// </summary>
		~DataGridComboBoxCell()
		{
			comboBoxColumn = null;
		}
		/// <summary>
		/// The clone shares the same column but gets its own copy of the font, so disposing one
		/// cell's font leaves the other's intact.
		/// </summary>
		internal override DataGridCell CloneCell()
		{
			DataGridComboBoxCell clone = new DataGridComboBoxCell(RowNumber, ColumnNumber, comboBoxColumn);
			clone.SelectedIndex = SelectedIndex;
			clone.selectedText = selectedText;
			if (Font != null)
			{
				clone.Font = (System.Drawing.Font)Font.Clone();
			}
			return clone;
		}
		/// <summary>
		/// Returns an empty string rather than throwing when there is no column, no item array or
		/// an index out of range. Example: Items {"a","b"} with index 2 gives "".
		/// </summary>
		internal string GetSelectedText(DataGridComboBoxColumn column)
		{
			if (column == null || column.Items == null || SelectedIndex < 0 || SelectedIndex >= column.Items.Length)
			{
				return string.Empty;
			}
			return column.Items[SelectedIndex];
		}
		/// <summary>
		/// Swaps the item text into m_Value so the inherited text drawing formats the string
		/// instead of the index, then puts the index back. A column that is not a combo column
		/// draws nothing.
		/// </summary>
		protected internal override void Draw(System.Drawing.Graphics gr, System.Drawing.Rectangle aBounds, System.Drawing.Color aForeColor, DataGridColumn aDataGridColumn)
		{
			DataGridComboBoxColumn column = aDataGridColumn as DataGridComboBoxColumn;
			if (column != null)
			{
				object value = m_Value;
				m_Value = GetSelectedText(column);
				base.Draw(gr, aBounds, aForeColor, aDataGridColumn);
				m_Value = value;
			}
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Column that holds the item strings for combo cells and a default index of -1 (none). Neither
	/// setter raises PropertyChanged. Items keeps the array reference it is given, so later edits
	/// to that array show in every cell that reads it.
	/// </summary>
	public class DataGridComboBoxColumn : DataGridTextColumn
	{
		private int defaultSelectedIndex = defaultDefaultSelectedIndex;
		private string[] items = defaultItems;
		public DataGridComboBoxColumn()
		{
		}
		private static int defaultDefaultSelectedIndex = -1;
		private static string[] defaultItems = null;
		public virtual int DefaultSelectedIndex
		{
			get
			{
				return defaultSelectedIndex;
			}
			set
			{
				if (defaultSelectedIndex != value)
				{
					defaultSelectedIndex = value;
				}
			}
		}
		protected virtual bool ShouldSerializeDefaultSelectedIndex()
		{
			return !(DefaultSelectedIndex == defaultDefaultSelectedIndex);
		}
		protected virtual void ResetDefaultSelectedIndex()
		{
			DefaultSelectedIndex = defaultDefaultSelectedIndex;
		}
		public virtual string[] Items
		{
			get
			{
				return items;
			}
			set
			{
				if (items != value)
				{
					items = value;
				}
			}
		}
		/// <summary>
		/// Compares with null by reference, so any assigned array, even an empty one, counts as
		/// non-default.
		/// </summary>
		protected virtual bool ShouldSerializeItems()
		{
			return !(Items == defaultItems);
		}
		protected virtual void ResetItems()
		{
			Items = defaultItems;
		}
		public override string ToString()
		{
			return StringResources.GetString(795938719);
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Cell whose m_Value is an int index into the column's PngImageList. Value has no setter, so
	/// callers use SetValue or SetImageIndex, which follow the same rules as the combo cell's
	/// SetValue.
	/// </summary>
	public class DataGridImageCell : DataGridCell
	{
		public DataGridImageCell()
		{
		}
		public DataGridImageCell(int aRowNumber, int aColumnNumber) : base(aRowNumber, aColumnNumber)
		{
		}
		public DataGridImageCell(int aRowNumber, int aColumnNumber, int nValue) : this(aRowNumber, aColumnNumber)
		{
			m_Value = nValue;
		}
		private static string invalidValueMessage = StringResources.GetString(795938403);
		public int Value
		{
			get
			{
				// A cell with no value set shows no image, like the column default of -1.
				return m_Value == null ? -1 : (int)m_Value;
			}
		}
		internal void SetImageIndex(int imageIndex)
		{
			SetValue(imageIndex);
		}
		public override void SetValue(object oValue)
		{
			if (oValue == null)
			{
				throw new System.ArgumentException(invalidValueMessage);
			}
			if (oValue is string)
			{
				try
				{
					m_Value = int.Parse((string)oValue);
				}
				catch (System.Exception)
				{
					throw new System.ArgumentException(invalidValueMessage);
				}
			}
			else
			{
				if (oValue is int)
				{
					m_Value = (int)oValue;
				}
			}
		}
		/// <summary>
		/// Goes through SetImageIndex, so an unset cell clones as an explicit -1.
		/// </summary>
		internal override DataGridCell CloneCell()
		{
			DataGridImageCell clone = new DataGridImageCell();
			clone.ColumnNumber = ColumnNumber;
			clone.RowNumber = RowNumber;
			clone.SetImageIndex(Value);
			return clone;
		}
		/// <summary>
		/// Draws only when the index is non-negative, the column is a DataGridImageColumn with an
		/// image list, and the index lies inside that list; otherwise the cell stays blank. The
		/// image keeps its own size and is centred in the area left after the margins, so a larger
		/// image reaches past that area. Example: an inner width of 40 and an image width of 48
		/// give x = left - 4, and with AutoColumnWidth on the column grows by 8.
		/// </summary>
		protected internal override void Draw(System.Drawing.Graphics gr, System.Drawing.Rectangle aBounds, System.Drawing.Color aForeColor, DataGridColumn aDataGridColumn)
		{
			DataGridImageColumn imageColumn = aDataGridColumn as DataGridImageColumn;
			int imageIndex = Value;
			if (imageIndex >= 0 && imageColumn != null && imageColumn.PngImageList != null && imageIndex < imageColumn.PngImageList.Images.Count)
			{
				EvreRex.Common.PngImage image = imageColumn.PngImageList.Images[imageIndex];
				aBounds.X += aDataGridColumn.Margins.Left;
				aBounds.Y += aDataGridColumn.Margins.Top;
				aBounds.Width -= aDataGridColumn.Margins.Left + aDataGridColumn.Margins.Right;
				aBounds.Height -= aDataGridColumn.Margins.Top + aDataGridColumn.Margins.Bottom;
				int x = aBounds.X + (aBounds.Width - image.Size.Width) / 2;
				int y = aBounds.Y + (aBounds.Height - image.Size.Height) / 2;
				System.Drawing.Rectangle imageBounds = new System.Drawing.Rectangle(x, y, image.Size.Width, image.Size.Height);
				if (aDataGridColumn.AutoColumnWidth)
				{
					int widthDiff = aBounds.Width - imageBounds.Width;
					if (widthDiff < 0)
					{
						aBounds.Inflate(-widthDiff, 0);
						aDataGridColumn.Width -= widthDiff;
					}
				}
				image.Draw(gr, imageBounds);
			}
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Holds the image list for image cells and a default index of -1, which is reached only
	/// through the internal GetDefaultValue and SetDefaultValue. Neither setting raises
	/// PropertyChanged.
	/// </summary>
	public class DataGridImageColumn : DataGridColumn
	{
		private int defaultValue = defaultDefaultValue;
		private EvreRex.Common.PngImageList pngImageList = defaultPngImageList;
		public DataGridImageColumn()
		{
		}
		private static int defaultDefaultValue = -1;
		private static EvreRex.Common.PngImageList defaultPngImageList = null;
		internal virtual int GetDefaultValue()
		{
			return defaultValue;
		}
		internal virtual void SetDefaultValue(int value)
		{
			if (defaultValue != value)
			{
				defaultValue = value;
			}
		}
		protected virtual bool ShouldSerializeDefaultValue()
		{
			return !(GetDefaultValue() == defaultDefaultValue);
		}
		protected virtual void ResetDefaultValue()
		{
			SetDefaultValue(defaultDefaultValue);
		}
		public virtual EvreRex.Common.PngImageList PngImageList
		{
			get
			{
				return pngImageList;
			}
			set
			{
				if (pngImageList != value)
				{
					pngImageList = value;
				}
			}
		}
		protected virtual bool ShouldSerializePngImageList()
		{
			return !(PngImageList == null);
		}
		/// <summary>
		/// Empties and disposes the current list before dropping it, so reset only a column whose
		/// list no other column is still using.
		/// </summary>
		protected virtual void ResetPngImageList()
		{
			if (PngImageList != null)
			{
				PngImageList.Images.Clear();
				PngImageList.Dispose();
				PngImageList = null;
			}
		}
		public override string ToString()
		{
			return StringResources.GetString(795935161);
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Cells of one grid row, in order, kept in the public CellsInRow list. The row disposes cells
	/// that implement IDisposable when it is cleared or disposed.
	/// </summary>
	public class DataGridRow : IDisposable
	{
		private bool disposed;
		public System.Collections.Generic.List<DataGridCell> CellsInRow = new System.Collections.Generic.List<DataGridCell>();
		public DataGridRow()
		{
		}
		/// <summary>
		/// Disposes each disposable cell (text and combo cells) before emptying the list. Bool and
		/// image cells are only removed.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < CellsInRow.Count; i++)
			{
				DataGridCell cell = CellsInRow[i];
				if (cell is System.IDisposable)
				{
					(cell as System.IDisposable).Dispose();
				}
			}
			CellsInRow.Clear();
		}
		/// <summary>
		/// Deep copy: each cell copies itself through CloneCell, which keeps the order and the row
		/// and column numbers.
		/// </summary>
		internal DataGridRow Clone()
		{
			DataGridRow clone = new DataGridRow();
			for (int i = 0; i < CellsInRow.Count; i++)
			{
				clone.CellsInRow.Add(CellsInRow[i].CloneCell());
			}
			return clone;
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Clears the cells and sets CellsInRow to null, so Clear or Clone on a disposed row
		/// throws. The finalizer path leaves the cells to their own finalizers.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if (!disposed)
			{
				if (bDisposing && CellsInRow != null)
				{
					Clear();
					CellsInRow = null;
				}
				disposed = true;
			}
		}
		~DataGridRow()
		{
			Dispose(false);
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Height and colours for rows, with change notification. Height is stored unscaled like column
	/// width but converted through the vertical scale, and its getter truncates instead of
	/// rounding. Example at scale 1.5: the default 20 reads as 30, and setting 31 stores 20 and
	/// reads back as 30.
	/// </summary>
	public class DataGridRowStyle : System.ComponentModel.INotifyPropertyChanged
	{
		private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
		private int height = defaultHeight;
		private System.Drawing.Color backColor = defaultBackColor;
		private System.Drawing.Color foreColor = defaultForeColor;
		public DataGridRowStyle()
		{
		}
		private static int defaultHeight = 20;
		private static System.Drawing.Color defaultBackColor = System.Drawing.Color.Transparent;
		private static System.Drawing.Color defaultForeColor = System.Drawing.Color.Transparent;
		public virtual int Height
		{
			get
			{
				return (int)(height * EvreRex.Common.HardwareParameters.ScaleFactor.ScaleDimensions.Height);
			}
			set
			{
				value = (int)(value / EvreRex.Common.HardwareParameters.ScaleFactor.ScaleDimensions.Height);
				if (height != value)
				{
					height = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795936002)));
				}
			}
		}
		protected virtual bool ShouldSerializeHeight()
		{
			return !(Height == defaultHeight);
		}
		protected virtual void ResetHeight()
		{
			Height = defaultHeight;
		}
		public virtual System.Drawing.Color BackColor
		{
			get
			{
				return backColor;
			}
			set
			{
				if (backColor != value)
				{
					backColor = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795938785)));
				}
			}
		}
		protected virtual bool ShouldSerializeBackColor()
		{
			return BackColor != defaultBackColor;
		}
		protected virtual void ResetBackColor()
		{
			BackColor = defaultBackColor;
		}
		public System.Drawing.Color ForeColor
		{
			get
			{
				return foreColor;
			}
			set
			{
				if (foreColor != value)
				{
					foreColor = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795936735)));
				}
			}
		}
		protected virtual bool ShouldSerializeForeColor()
		{
			return ForeColor != defaultForeColor;
		}
		protected virtual void ResetForeColor()
		{
			ForeColor = defaultForeColor;
		}
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				propertyChanged += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				propertyChanged -= value;
			}
		}
		protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (propertyChanged != null)
			{
				propertyChanged.Invoke(this, e);
			}
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Groups a column style collection and a row style collection under a mapping name. A change
	/// inside either collection surfaces as this object's PropertyChanged, with the inner property
	/// name prefixed by a resource string that tells the two collections apart.
	/// </summary>
	public class DataGridTableStyle : System.ComponentModel.INotifyPropertyChanged, System.IDisposable
	{
		private GridColumnStylesCollection columnStyles;
		private GridRowStylesCollection rowStyles;
		private bool disposed;
		private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
		private string mappingName = defaultMappingName;
		public DataGridTableStyle()
		{
			columnStyles = new GridColumnStylesCollection();
			columnStyles.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnColumnStylesPropertyChanged);
			rowStyles = new GridRowStylesCollection();
			rowStyles.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnRowStylesPropertyChanged);
		}
		private static string defaultMappingName = string.Empty;
		/// <summary>
		/// Empties both collections but keeps them and their subscriptions, unlike Dispose.
		/// </summary>
		public virtual void Clear()
		{
			columnStyles.Clear();
			rowStyles.Clear();
		}
		public virtual GridColumnStylesCollection GridColumnStyles
		{
			get
			{
				return columnStyles;
			}
		}
		public virtual GridRowStylesCollection GridRowStyles
		{
			get
			{
				return rowStyles;
			}
		}
		public virtual string MappingName
		{
			get
			{
				return mappingName;
			}
			set
			{
				if (mappingName != value)
				{
					mappingName = value;
					OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795935828)));
				}
			}
		}
		protected virtual bool ShouldSerializeMappingName()
		{
			return MappingName != defaultMappingName;
		}
		protected virtual void ResetMappingName()
		{
			MappingName = defaultMappingName;
		}
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				propertyChanged += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				propertyChanged -= value;
			}
		}
		protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (propertyChanged != null)
			{
				propertyChanged.Invoke(this, e);
			}
		}
		private void OnColumnStylesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795938697) + e.PropertyName));
		}
		private void OnRowStylesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(StringResources.GetString(795938737) + e.PropertyName));
		}
		/// <summary>
		/// Clears both collections, unsubscribes from them and sets them to null, and also disposes
		/// the column collection. After this, GridColumnStyles and GridRowStyles return null.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if (!disposed)
			{
				if (bDisposing)
				{
					columnStyles.Clear();
					columnStyles.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnColumnStylesPropertyChanged);
					columnStyles.Dispose();
					columnStyles = null;
					rowStyles.Clear();
					rowStyles.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnRowStylesPropertyChanged);
					rowStyles = null;
				}
				disposed = true;
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		~DataGridTableStyle()
		{
			Dispose(false);
		}
	}
}
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Text cell that formats m_Value with the column's ValueStringFormat and draws it through
	/// TextWrapper. It owns an optional per-cell Font, which is disposed on replacement or on
	/// disposal when the static DisposeFont flag is set.
	/// </summary>
	public class DataGridTextCell : DataGridCell, IDisposable, IFormattable
	{
		/// <summary>
		/// Never assigned, so the fallback font uses FontStyle.Regular, the enum's zero value.
		/// </summary>
		private System.Drawing.FontStyle defaultFontStyle;
		private System.Drawing.Font font;
		private bool disposed;
		private string defaultFontName = StringResources.GetString(795936580);
		private float defaultFontSize = 8f;
		public DataGridTextCell()
		{
			// A text cell made without a position gets -1 for both numbers, not the 0 of the base
			// constructor.
			RowNumber = ColumnNumber = -1;
		}
		public DataGridTextCell(int nRowIndex, int nColumnIndex)
		{
			RowNumber = nRowIndex;
			ColumnNumber = nColumnIndex;
		}
		/// <summary>
		/// Static, so one switch covers every text and combo cell in the process. While it is true,
		/// a Font handed to a cell must not be used anywhere else, because the cell will dispose
		/// it.
		/// </summary>
		private static bool disposeFont = true;
		public static bool DisposeFont
		{
			get
			{
				return disposeFont;
			}
			set
			{
				if (disposeFont != value)
				{
					disposeFont = value;
				}
			}
		}
		public System.Drawing.Font Font
		{
			get
			{
				return font;
			}
			set
			{
				// Reference comparison: assigning the same Font object again neither disposes nor
				// replaces it.
				if (font != value)
				{
					if (font != null && disposeFont)
					{
						font.Dispose();
					}
					font = value;
				}
			}
		}
		/// <summary>
		/// Font precedence is the cell's font, then the column's Font, then a temporary default
		/// font made here and disposed at the end. The column must be a DataGridTextColumn, because
		/// ValueStringFormat, and sometimes Font, are read through the cast.
		/// </summary>
		protected internal override void Draw(System.Drawing.Graphics gr, System.Drawing.Rectangle aBounds, System.Drawing.Color aForeColor, DataGridColumn aDataGridColumn)
		{
			EvreRex.Common.TextRenderer.TextWrappingModes wrapMode;
			System.Drawing.Font drawFont = Font == null ? (aDataGridColumn as DataGridTextColumn).Font : Font;
			bool ownsFont = false;
			if (drawFont == null)
			{
				ownsFont = true;
				drawFont = new System.Drawing.Font(defaultFontName, defaultFontSize, defaultFontStyle);
			}
			string text = ToString((aDataGridColumn as DataGridTextColumn).ValueStringFormat, null);
			// Shrinks the area by one pixel on each side: 100x20 at (0,0) becomes 98x18 at (1,1).
			aBounds.Inflate(-1, -1);
			System.Drawing.SizeF textSize = gr.MeasureString(text, drawFont);
			// Compares the rounded measured text width with the shrunken area and grows the column
			// by any shortfall. aBounds is not widened, so this call still draws within the old
			// width.
			if (aDataGridColumn.AutoColumnWidth)
			{
				int widthDiff = aBounds.Width - (int)System.Math.Round(textSize.Width);
				if (widthDiff < 0)
				{
					aDataGridColumn.Width -= widthDiff;
				}
			}
			// A column that does not implement IWrappable gets the wrapping enum's zero value.
			if (aDataGridColumn is IWrappable)
			{
				wrapMode = (aDataGridColumn as IWrappable).WrapMode;
			}
			else
			{
				wrapMode = default(EvreRex.Common.TextRenderer.TextWrappingModes);
			}
			EvreRex.Common.TextRenderer.TextWrapper.DrawText(gr, aBounds, text, drawFont, aForeColor, aDataGridColumn.Alignment, wrapMode, aDataGridColumn.Margins);
			if (ownsFont)
			{
				drawFont.Dispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		/// <summary>
		/// When DisposeFont is false the font is not disposed, and is left to whatever else holds
		/// it.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if (!disposed)
			{
				if (bDisposing && font != null && disposeFont)
				{
					font.Dispose();
					font = null;
				}
				disposed = true;
			}
		}
		~DataGridTextCell()
		{
			Dispose(false);
		}
		/// <summary>
		/// Formats the value as argument {0} of a composite format string, and a null provider
		/// means the current culture. Example: the format "{0,5}" with the value 42 gives "   42".
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			object[] args = new object[1];
			args[0] = m_Value;
			return string.Format(formatProvider, format, args);
		}
		/// <summary>
		/// Needs a value: with m_Value null this throws.
		/// </summary>
		public override string ToString()
		{
			return m_Value.ToString();
		}
		/// <summary>
		/// The clone shares the same value reference, but the font is cloned so each cell disposes
		/// only its own.
		/// </summary>
		internal override DataGridCell CloneCell()
		{
			DataGridTextCell clone = new DataGridTextCell(RowNumber, ColumnNumber);
			clone.m_Value = m_Value;
			if (Font != null)
			{
				clone.Font = (System.Drawing.Font)Font.Clone();
			}
			return clone;
		}
	}
}
