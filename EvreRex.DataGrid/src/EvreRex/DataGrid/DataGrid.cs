using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvreRex.Common.Drawing;
using EvreRex.Common.TextRenderer;

namespace EvreRex.DataGrid
{
    /// <summary>
    /// A grid of typed cells under a header row. Each item of DataSource becomes a row, and each
    /// column of CurrentTableStyle reads the item's property named by its MappingName (NullText
    /// for null). A click selects a cell or its whole row, a click on a header sorts by that
    /// column, and scroll bars appear when the rows or columns exceed the view.
    /// </summary>
    public class DataGrid : Control
    {
        internal static Color DefaultGridLineColor = Color.Silver;

        private DataGridTableStyle mTableStyle;
        private IList mDataSource;
        private List<DataGridRow> mRows = new List<DataGridRow>();
        private DrawingHelper mDrawingHelper = new DrawingHelper();
        private PageManager mPageManager = new PageManager();
        private UIControlCells mCells;
        private HScrollBar mHScroll = new HScrollBar();
        private VScrollBar mVScroll = new VScrollBar();
        private ActionsOnCellClick mActionOnCellClick;
        private bool mPainting;

        public event RowClickedEventHandler RowClicked;
        public event ColumnHeaderClickedEventHandler ColumnHeaderClicked;
        public event DataGridCellEventHandler CurrentCellChanged;

        public DataGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            mCells = new UIControlCells(new RowStyleProvider(this), new GridCellSource(mRows), mDrawingHelper, this);
            mCells.Owner = this;
            mHScroll.Visible = false;
            mVScroll.Visible = false;
            mHScroll.ValueChanged += delegate { Invalidate(); };
            mVScroll.ValueChanged += delegate { Invalidate(); };
            Controls.Add(mHScroll);
            Controls.Add(mVScroll);
        }

        /// <summary>
        /// The columns and row styles the grid shows its rows with. Set up the columns before
        /// binding; setting the style binds the rows again.
        /// </summary>
        public DataGridTableStyle CurrentTableStyle
        {
            get
            {
                return mTableStyle;
            }
            set
            {
                if (mTableStyle != null)
                    mTableStyle.PropertyChanged -= new PropertyChangedEventHandler(OnTableStylePropertyChanged);
                mTableStyle = value;
                if (mTableStyle != null)
                    mTableStyle.PropertyChanged += new PropertyChangedEventHandler(OnTableStylePropertyChanged);
                Bind();
            }
        }

        /// <summary>
        /// The list whose items the grid shows as rows.
        /// </summary>
        public IList DataSource
        {
            get
            {
                return mDataSource;
            }
            set
            {
                mDataSource = value;
                Bind();
            }
        }

        /// <summary>
        /// Whether a click on a cell selects the cell or its whole row.
        /// </summary>
        public ActionsOnCellClick ActionOnCellClick
        {
            get { return mActionOnCellClick; }
            set { mActionOnCellClick = value; }
        }

        /// <summary>
        /// The cell area: its colours, selection look and per-cell colour hook.
        /// </summary>
        public UIControlCells Cells
        {
            get { return mCells; }
        }

        /// <summary>
        /// The rows in display order.
        /// </summary>
        public ReadOnlyCollection<DataGridRow> Rows
        {
            get { return mRows.AsReadOnly(); }
        }

        private int HeaderHeight
        {
            get { return Font.Height + 6; }
        }

        private Point ScrollOffset
        {
            get { return new Point(mHScroll.Value, mVScroll.Value); }
        }

        private void Bind()
        {
            foreach (DataGridRow row in mRows)
                row.Dispose();
            mRows.Clear();
            mCells.SetCurrentRow(-1);
            mCells.SetCurrentColumn(-1);
            if (mTableStyle != null && mDataSource != null)
            {
                GridColumnStylesCollection columns = mTableStyle.GridColumnStyles;
                PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(mDataSource);
                for (int c = 0; c < columns.Count; c++)
                    columns[c].SetPropertyDescriptor(properties.Find(columns[c].MappingName, true));
                for (int r = 0; r < mDataSource.Count; r++)
                {
                    DataGridRow row = new DataGridRow();
                    for (int c = 0; c < columns.Count; c++)
                        row.CellsInRow.Add(CreateCell(r, c, columns[c], mDataSource[r]));
                    mRows.Add(row);
                }
                SortRows();
            }
            LayoutGrid();
            Invalidate();
        }

        /// <summary>
        /// A cell of the column's type holding the item's value; a null value leaves the column's
        /// default (NullText for text).
        /// </summary>
        private static DataGridCell CreateCell(int row, int column, DataGridColumn style, object item)
        {
            PropertyDescriptor property = style.GetPropertyDescriptor();
            object value = property == null ? null : property.GetValue(item);
            if (value == DBNull.Value)
                value = null;
            DataGridCell cell;
            if (style is DataGridBoolColumn)
                cell = new DataGridBoolCell(row, column, ((DataGridBoolColumn)style).DefaultValue);
            else if (style is DataGridComboBoxColumn)
            {
                cell = new DataGridComboBoxCell(row, column, (DataGridComboBoxColumn)style);
                cell.SetValue(((DataGridComboBoxColumn)style).DefaultSelectedIndex);
            }
            else if (style is DataGridImageColumn)
                cell = new DataGridImageCell(row, column, ((DataGridImageColumn)style).GetDefaultValue());
            else
            {
                cell = new DataGridTextCell(row, column);
                if (value == null)
                    value = style.NullText;
            }
            if (value != null)
                cell.SetValue(value);
            return cell;
        }

        /// <summary>
        /// Orders the rows by the first column with a sort direction, keeping the current row.
        /// </summary>
        private void SortRows()
        {
            GridColumnStylesCollection columns = mTableStyle.GridColumnStyles;
            for (int c = 0; c < columns.Count; c++)
            {
                if (columns[c].SortDirection == ColumnSortDirection.None)
                    continue;
                int current = mCells.GetCurrentRow();
                DataGridRow currentRow = current >= 0 ? mRows[current] : null;
                int column = c;
                List<DataGridRow> sorted = columns[c].SortDirection == ColumnSortDirection.Ascending
                    ? mRows.OrderBy(row => row.CellsInRow[column].GetValue(), Comparer<object>.Default).ToList()
                    : mRows.OrderByDescending(row => row.CellsInRow[column].GetValue(), Comparer<object>.Default).ToList();
                mRows.Clear();
                mRows.AddRange(sorted);
                for (int r = 0; r < mRows.Count; r++)
                    foreach (DataGridCell cell in mRows[r].CellsInRow)
                        cell.RowNumber = r;
                mCells.SetCurrentRow(mRows.IndexOf(currentRow));
                Invalidate();
                return;
            }
        }

        /// <summary>
        /// Places the cell area below the header and shows a scroll bar on each axis whose rows or
        /// columns exceed it.
        /// </summary>
        private void LayoutGrid()
        {
            bool vertical = false, horizontal = false;
            Rectangle content = Rectangle.Empty;
            Size scroll = Size.Empty;
            // Each bar narrows the view and may call for the other; three passes settle both.
            for (int pass = 0; pass < 3; pass++)
            {
                content = new Rectangle(0, HeaderHeight,
                    ClientSize.Width - (vertical ? mVScroll.Width : 0),
                    ClientSize.Height - HeaderHeight - (horizontal ? mHScroll.Height : 0));
                mCells.ContentRectangle = content;
                scroll = mCells.GetScrollSize(content);
                vertical = scroll.Height > 0;
                horizontal = scroll.Width > 0;
            }
            SetScrollBar(mVScroll, vertical, scroll.Height, content.Height, new Rectangle(content.Right, content.Y, mVScroll.Width, content.Height));
            SetScrollBar(mHScroll, horizontal, scroll.Width, content.Width, new Rectangle(0, content.Bottom, content.Width, mHScroll.Height));
        }

        private static void SetScrollBar(ScrollBar bar, bool visible, int range, int page, Rectangle bounds)
        {
            page = Math.Max(1, page);
            bar.Value = visible ? Math.Min(bar.Value, range) : 0;
            bar.Maximum = range + page - 1;
            bar.LargeChange = page;
            bar.SmallChange = 20;
            bar.Bounds = bounds;
            bar.Visible = visible;
        }

        private void ScrollTo(Point offset)
        {
            mHScroll.Value = Math.Max(0, Math.Min(offset.X, mHScroll.Maximum - mHScroll.LargeChange + 1));
            mVScroll.Value = Math.Max(0, Math.Min(offset.Y, mVScroll.Maximum - mVScroll.LargeChange + 1));
        }

        /// <summary>
        /// Lays out and paints again after a paint pass that changed the layout.
        /// </summary>
        internal void ProcessLineBreak()
        {
            LayoutGrid();
            Invalidate();
        }

        private void OnTableStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change made while painting (a cell widening its column) is handled after the pass.
            if (mPainting)
                mCells.SetNeedsLineBreak();
            else
            {
                LayoutGrid();
                Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutGrid();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            LayoutGrid();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Point offset = ScrollOffset;
            mPainting = true;
            try
            {
                mCells.PaintCells(e.Graphics, mPageManager, offset);
            }
            finally
            {
                mPainting = false;
            }
            PaintHeader(e.Graphics, offset.X);
        }

        /// <summary>
        /// Each column's HeaderText over its cells, with a triangle for its sort direction.
        /// </summary>
        private void PaintHeader(Graphics g, int offsetX)
        {
            Rectangle header = new Rectangle(0, 0, mCells.ContentRectangle.Width, HeaderHeight);
            using (SolidBrush back = new SolidBrush(SystemColors.Control))
                g.FillRectangle(back, header);
            if (mTableStyle == null)
                return;
            using (Pen pen = new Pen(mCells.GridLineColor))
            using (SolidBrush fore = new SolidBrush(ForeColor))
            {
                int x = -offsetX;
                for (int i = 0; i < mTableStyle.GridColumnStyles.Count; i++)
                {
                    DataGridColumn column = mTableStyle.GridColumnStyles[i];
                    Rectangle cell = new Rectangle(x + 2, 0, column.Width - 4, header.Height);
                    if (column.SortDirection != ColumnSortDirection.None)
                    {
                        cell.Width -= 10;
                        int d = column.SortDirection == ColumnSortDirection.Ascending ? 3 : -3;
                        int cx = cell.Right + 5, cy = header.Height / 2;
                        g.FillPolygon(fore, new Point[] { new Point(cx - 4, cy + d), new Point(cx + 4, cy + d), new Point(cx, cy - d) });
                    }
                    TextWrapper.DrawText(g, cell, column.HeaderText, Font, ForeColor, column.Alignment, TextWrappingModes.Truncate, column.Margins);
                    x += column.Width;
                    g.DrawLine(pen, x - 1, 0, x - 1, header.Bottom - 1);
                }
                g.DrawLine(pen, 0, header.Bottom - 1, header.Right, header.Bottom - 1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (mTableStyle == null)
                return;
            Point offset = ScrollOffset;
            if (e.Y < HeaderHeight)
            {
                int x = -offset.X;
                for (int i = 0; i < mTableStyle.GridColumnStyles.Count; i++)
                {
                    x += mTableStyle.GridColumnStyles[i].Width;
                    if (e.X < x)
                    {
                        ClickHeader(i);
                        return;
                    }
                }
                return;
            }
            Rectangle rect;
            DataGridCell cell = mCells.HitTestCell(e.X, e.Y, out rect, offset);
            if (cell == null)
                return;
            int row = cell.RowNumber;
            if (mTableStyle.GridColumnStyles[cell.ColumnNumber].SelectionEnabled)
            {
                int column = mActionOnCellClick == ActionsOnCellClick.SelectWholeRow ? -1 : cell.ColumnNumber;
                bool changed = mCells.GetCurrentRow() != row || mCells.GetCurrentColumn() != column;
                mCells.SetCurrentRow(row);
                mCells.SetCurrentColumn(column);
                ScrollTo(mCells.GetScrollOffsetForCurrent(offset));
                if (changed && CurrentCellChanged != null)
                    CurrentCellChanged(this, new DataGridCellEventArgs(cell));
            }
            if (RowClicked != null)
                RowClicked(this, new RowClickedEventArgs(row, mRows[row]));
        }

        /// <summary>
        /// Sorts by a column that allows it, ascending first and then flipping, and raises
        /// ColumnHeaderClicked.
        /// </summary>
        private void ClickHeader(int index)
        {
            DataGridColumn column = mTableStyle.GridColumnStyles[index];
            if (column.AllowSorting)
            {
                ColumnSortDirection direction = column.SortDirection == ColumnSortDirection.Ascending
                    ? ColumnSortDirection.Descending : ColumnSortDirection.Ascending;
                for (int i = 0; i < mTableStyle.GridColumnStyles.Count; i++)
                    mTableStyle.GridColumnStyles[i].SortDirection = ColumnSortDirection.None;
                column.SortDirection = direction;
                SortRows();
            }
            if (ColumnHeaderClicked != null)
                ColumnHeaderClicked(this, new ColumnHeaderClickedEventArgs(index, column));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (DataGridRow row in mRows)
                    row.Dispose();
                mRows.Clear();
                if (mTableStyle != null)
                    mTableStyle.PropertyChanged -= new PropertyChangedEventHandler(OnTableStylePropertyChanged);
                mDrawingHelper.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
