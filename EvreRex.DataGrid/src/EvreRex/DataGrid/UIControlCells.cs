/*
 * Paints the body of a data grid: a background bitmap, grid lines, a highlighted current cell, row
 * or column, each cell's content, and a gray filler past the last column and row. PaintCells fills
 * the bitmap and copies it into ContentRectangle. DoDrawGridLines then sets a clip and draws the
 * lines, selection, cells and filler in a fixed order. The two line passes record the first
 * visible row and column in a CellCursor, and DrawCells starts from that position. The current row
 * and column, held in mCurrentRow and mCurrentCellColumn, drive the selection drawing, hit
 * testing, and the scroll offsets used to bring a cell into view.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using EvreRex.Common.Drawing;
using EvreRex.Common.Layout;
using EvreRex.Common.TextRenderer;

namespace EvreRex.DataGrid
{
    /// <summary>
    /// Cell layer of the grid, built on the base UIControl. Column widths come from the grid's
    /// current table style, row heights from the RowStyleProvider, and cell objects from the
    /// GridCellSource.
    /// </summary>
    public class UIControlCells : UIControl
    {
        /// <param name="aForeColor">Pass Color.Transparent in aForeColor or aBackColor whether you want to use a default value</param>
        /// <param name="aBackColor">Pass Color.Transparent in aForeColor or aBackColor whether you want to use a default value</param>
        public delegate void GatheringCellColorsHandler(DataGridCell aCell, bool bIsSelected, DataGridColumn aColumn, out Color aForeColor, out Color aBackColor);

        /// <summary>
        /// The default selection colours have Color1 equal to Color4 and Color2 and Color3 empty,
        /// so DrawSelectedRect fills the selection with one flat colour. SelectedBackgroundColors
        /// is set through its property setter, so the constructor already subscribes to the
        /// colours' PropertyChanged event and raises a change notification.
        /// </summary>
        internal UIControlCells(RowStyleProvider aRowStyleProvider, GridCellSource aCellSource, DrawingHelper aDrawingHelper, DataGrid aDataGrid)
            : base(aDrawingHelper)
        {
            mRowStyleProvider = aRowStyleProvider;
            mCellSource = aCellSource;
            base.BackgroundColors =
                new InkColor(Color.White, Color.Empty, Color.Empty, Color.White);
            // SetDefaultValues is called right after construction, with the same colours, so the
            // values in use match the recorded defaults from the start.
            BackgroundColors.SetDefaultValues(Color.White, Color.Empty, Color.Empty, Color.White);
            SelectedBackgroundColors =
                new InkColor(DefaultSelectionBackgroundColor, Color.Empty, Color.Empty, DefaultSelectionBackgroundColor);
            SelectedBackgroundColors.SetDefaultValues(DefaultSelectionBackgroundColor, Color.Empty, Color.Empty, DefaultSelectionBackgroundColor);
            mDataGrid = aDataGrid;
        }

        /// <summary>
        /// A plain delegate field rather than an event, so it holds a single handler or multicast
        /// chain. PaintCell calls it once per painted cell. Its colour parameters are out
        /// parameters, so the handler never sees the row colours, and the values it assigns replace
        /// them.
        /// </summary>
        public GatheringCellColorsHandler GatheringCellColors;

        /// <summary>
        /// Text colour for cells in the selection. PaintCell uses it for every selected cell, even
        /// when GatheringCellColors supplies a fore colour.
        /// </summary>
        public Color SelectedForeColor
        {
            get
            {
                return mSelectedForeColor;
            }
            set
            {
                if (mSelectedForeColor != value)
                {
                    mSelectedForeColor = value;
                    Invalidate(true);
                    OnPropertyChanged(new PropertyChangedEventArgs("SelectedForeColor"));
                }
            }
        }

        /// <summary>
        /// ShouldSerializeX and ResetX follow the designer convention from System.ComponentModel: a
        /// value is persisted only when it differs from the static default, and Reset restores that
        /// default.
        /// </summary>
        protected virtual bool ShouldSerializeSelectedForeColor()
        {
            return SelectedForeColor != DefaultSelectedForeColor;
        }

        protected virtual void ResetSelectedForeColor()
        {
            SelectedForeColor = DefaultSelectedForeColor;
        }

        /// <summary>
        /// Static defaults shared by all instances. The field initializers and the ShouldSerialize
        /// and Reset methods compare against them.
        /// </summary>
        private static Color DefaultForeColor = Color.FromArgb(39, 65, 62);
        private static Color DefaultGridLineColor = 
            DataGrid.DefaultGridLineColor;
        private static Color DefaultSelectionBorderColor = Color.Transparent;
        private static Color DefaultSelectedForeColor = Color.White;
        private static bool DefaultPreserveSelectionBorder = true;
        private static Color DefaultSelectionBackgroundColor = Color.FromArgb(141, 180, 227);

        private InkColor mSelectionBackgroundColors;
        private GridCellSource mCellSource;
        private RowStyleProvider mRowStyleProvider;
        private Color mForeColor = DefaultForeColor;

        private Color mGridLineColor = DefaultGridLineColor;
        private Color mSelectionBorderColor = DefaultSelectionBorderColor;
        private Color mSelectedForeColor = DefaultSelectedForeColor;
        private bool mPreserveSelectionBorder = DefaultPreserveSelectionBorder;
        /// <summary>
        /// -1 means no current row. Combined with mCurrentCellColumn, a row of -1 with a valid
        /// column selects that whole column, and a column of -1 with a valid row selects that whole
        /// row. Both at -1 means nothing is selected.
        /// </summary>
        private int mCurrentRow = -1;
        private int mCurrentCellColumn = -1;

        /// <summary>
        /// Setting a new InkColor moves the PropertyChanged subscription from the old object to the
        /// new one. Later edits to individual colours are then forwarded by
        /// mColors_PropertyChanged.
        /// </summary>
        public virtual InkColor SelectedBackgroundColors
        {
            get
            {
                return mSelectionBackgroundColors;
            }
            set
            {
                if (mSelectionBackgroundColors != value)
                {
                    if (mSelectionBackgroundColors != null)
                        mSelectionBackgroundColors.PropertyChanged -= new PropertyChangedEventHandler(mColors_PropertyChanged);

                    mSelectionBackgroundColors = value;

                    if (mSelectionBackgroundColors != null)
                        mSelectionBackgroundColors.PropertyChanged += new PropertyChangedEventHandler(mColors_PropertyChanged);

                    // ChangeRectangleBitmap runs before Invalidate, so the next paint sees the new
                    // selection colours.
                    ChangeRectangleBitmap();
                    Invalidate(true);
                    OnPropertyChanged(new PropertyChangedEventArgs("SelectedBackgroundColors"));
                }
            }
        }

        /// <summary>
        /// Changes the colours on the existing InkColor instead of replacing it. The subscription
        /// stays in place, and each edit is reported through mColors_PropertyChanged rather than by
        /// the property setter.
        /// </summary>
        protected virtual void ResetSelectedBackgroundColors()
        {
            SelectedBackgroundColors.Color1 = DefaultSelectionBackgroundColor;
            SelectedBackgroundColors.Color2 = Color.Empty;
            SelectedBackgroundColors.Color3 = Color.Empty;
            SelectedBackgroundColors.Color4 = DefaultSelectionBackgroundColor;
        }

        /// <summary>
        /// Decides the paint order in DoDrawGridLines. When true, the selection is filled before
        /// the grid lines, so the lines stay visible across it. When false, the selection is
        /// painted after the lines and covers them.
        /// </summary>
        public virtual bool PreserveSelectionBorder
        {
            get
            {
                return mPreserveSelectionBorder;
            }
            set
            {
                if (mPreserveSelectionBorder != value)
                {
                    mPreserveSelectionBorder = value;
                    ChangeRectangleBitmap();
                    Invalidate(true);
                    OnPropertyChanged(new PropertyChangedEventArgs("PreserveSelectionBorder"));
                }
            }
        }

        protected virtual bool ShouldSerializePreserveSelectionBorder()
        {
            return PreserveSelectionBorder != DefaultPreserveSelectionBorder;
        }

        protected virtual void ResetPreserveSelectionBorder()
        {
            PreserveSelectionBorder = DefaultPreserveSelectionBorder;
        }

        /// <summary>
        /// Colour of the outline drawn around the selection. Color.Transparent, the default, turns
        /// the outline off in DrawSelectedRect.
        /// </summary>
        public Color SelectedBorderColor
        {
            get
            {
                return mSelectionBorderColor;
            }
            set
            {
                if (mSelectionBorderColor != value)
                {
                    mSelectionBorderColor = value;
                    ChangeRectangleBitmap();
                    Invalidate(true);
                    OnPropertyChanged(new PropertyChangedEventArgs("SelectedBorderColor"));
                }
            }
        }

        protected virtual bool ShouldSerializeSelectedBorderColor()
        {
            return SelectedBorderColor != DefaultSelectionBorderColor;
        }

        protected virtual void ResetSelectedBorderColor()
        {
            SelectedBorderColor = DefaultSelectionBorderColor;
        }

        public Color GridLineColor
        {
            get
            {
                return mGridLineColor;
            }
            set
            {
                if (mGridLineColor != value)
                {
                    mGridLineColor = value;
                    Invalidate(true);
                    OnPropertyChanged(new PropertyChangedEventArgs("GridLineColor"));
                }
            }
        }

        protected virtual bool ShouldSerializeGridLineColor()
        {
            return GridLineColor != DefaultGridLineColor;
        }

        protected virtual void ResetGridLineColor()
        {
            GridLineColor = DefaultGridLineColor;
        }

        public virtual Color ForeColor
        {
            get
            {
                return mForeColor;
            }
            set
            {
                if (mForeColor != value)
                {
                    mForeColor = value;
                    Invalidate(true);
                    OnPropertyChanged(new PropertyChangedEventArgs("ForeColor"));
                }
            }
        }

        protected virtual bool ShouldSerializeForeColor()
        {
            return ForeColor != DefaultForeColor;
        }

        protected virtual void ResetForeColor()
        {
            ForeColor = DefaultForeColor;
        }


        /// <summary>
        /// Re-raises a change inside SelectedBackgroundColors under a dotted name. A change
        /// reported as "Color1" becomes "SelectedBackgroundColors.Color1".
        /// </summary>
        private void mColors_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("SelectedBackgroundColors" + "." + e.PropertyName));
        }

        #region Drawing part
        /// <summary>
        /// The base paint runs first. Nothing else is drawn when the content area has no width or
        /// height.
        /// </summary>
        internal override void PaintCells(
            Graphics g, PageManager aPageManager, Point offset)
        {
            base.PaintCells(g, aPageManager, offset);

            if (ContentRectangle.Width <= 0
                || ContentRectangle.Height <= 0)
                return;

            // The bitmap is created only once, sized from ContentRectangle at that moment. Later
            // paints reuse it and draw it into the current ContentRectangle from its full source
            // rectangle.
            if (mContentBitmap == null)
                mContentBitmap = new Bitmap(ContentRectangle.Width, ContentRectangle.Height);

            //// Content drawing
            Rectangle lRectBitmap =
                new Rectangle(0, 0, mContentBitmap.Width, mContentBitmap.Height);

            // The background is drawn into the bitmap through a separate Graphics object, which is
            // disposed in the finally block even if drawing throws.
            Graphics lTemp =
                Graphics.FromImage(mContentBitmap);
            try
            {
                DrawBackground(lTemp, lRectBitmap);
            }
            finally
            {
                if (lTemp != null)
                    lTemp.Dispose();
            }


            g.DrawImage(
                mContentBitmap,
                ContentRectangle,
                lRectBitmap,
                GraphicsUnit.Pixel);



            // Grid lines, selection and cell content are drawn directly onto g, on top of the
            // copied background.
            DoDrawGridLines(g, ContentRectangle, offset, aPageManager);

            if (NeedsLineBreak())
                mDataGrid.ProcessLineBreak();
        }

        /// <summary>
        /// Returns without drawing when there are no column styles or no row style provider.
        /// Otherwise the clip is narrowed to r and the order is: selection (when
        /// PreserveSelectionBorder is set), column lines, row lines, selection (otherwise), cells,
        /// then the filler past the last line. The caller's clip is restored at the end.
        /// </summary>
        private void DoDrawGridLines(Graphics g, Rectangle r, Point offset, PageManager aPageManager)
        {
            if (mDataGrid.CurrentTableStyle == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles.Count == 0)
                return;
            if (mRowStyleProvider == null)
                return;
            // The (-1, -1) shift places each grid line on the last pixel of its column or row. A
            // column starting at x with width w gets its line at x + w - 1.
            Point sizeForLastColumnAndLastRow = new Point(-1, -1);

            // Only X takes the scroll offset here. DrawRowLines rebuilds both coordinates itself,
            // with the vertical offset applied.
            Point ptCur = new Point(r.X - offset.X + sizeForLastColumnAndLastRow.X,
                                    r.Y + sizeForLastColumnAndLastRow.Y);

            // Эти переменные отвечают за определение позиции выделенной ячейки
            Point ptSelectedCellShift = new Point(-1, -1);
            // Row and column -1 mark "not found yet". The two line passes fill in the first column
            // and row that reach into r, along with their left edge, top edge and size. DrawCells
            // starts from this position.
            CellCursor l1stColumnAndRowOfSelectedCellToBeDrawn = new CellCursor();
            l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().SetRowIndex(-1);
            l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().SetColumnIndex(-1);

            Region oldRegion = g.Clip;
            Region lRegion = new Region(r);
            try
            {
                
                // The clip is intersected with the existing one, so nothing is drawn outside r or
                // outside the area the caller already allowed.
                lRegion.Intersect(oldRegion);
                g.Clip = lRegion;

                if (PreserveSelectionBorder)
                    DrawSelectedRect(g, r, offset);

                using (Pen lPen = new Pen(mGridLineColor))
                {
                    DrawColumnLines(g, lPen, r, ptCur, ref l1stColumnAndRowOfSelectedCellToBeDrawn, ref ptSelectedCellShift);
                    // ptSelectedCellShift now holds the pixel just past the last vertical and last
                    // horizontal line drawn. A coordinate is -1 when the columns or rows run past
                    // the edge of r. DrawRectColor uses these values.
                    DrawRowLines(g, lPen, r, ref l1stColumnAndRowOfSelectedCellToBeDrawn, ptCur, ref ptSelectedCellShift, sizeForLastColumnAndLastRow, offset);
                }

                if (!PreserveSelectionBorder)
                    DrawSelectedRect(g, r, offset);


                DrawCells(g, ref l1stColumnAndRowOfSelectedCellToBeDrawn, r, aPageManager);

                DrawRectColor(g, r, ptSelectedCellShift);



            }
            finally
            {
                if (lRegion != null)
                    lRegion.Dispose();
            }

            g.ResetClip();
            g.Clip = oldRegion;
        }
        //DrawingColumnLines
        private void DrawColumnLines(Graphics g, Pen pen, Rectangle r, Point ptCur, ref CellCursor l1stColumnAndRowOfSelectedCellToBeDrawn, ref Point ptSelectedCellShift)
        {
            // ptCur is a struct passed by value, so advancing it here does not move the caller's
            // copy. Example with r.X 0, offset.X 30, r.Width 60 and two columns of width 50:
            // ptCur.X starts at -31. After column 0 it is 19, so column 0 is recorded with left
            // edge -31, a line is drawn at 19, and the shift becomes 20. After column 1 it is 69,
            // which is past 60, so the shift becomes -1 and the loop stops.
            DataGridColumn lColumn;

            for (int i = 0; i < mDataGrid.CurrentTableStyle.GridColumnStyles.Count; i++)
            {
                lColumn = mDataGrid.CurrentTableStyle.GridColumnStyles[i];
                if (lColumn == null)
                    continue;
                ptCur.X += lColumn.Width;

                // Only lines inside the visible band are drawn. The first visible column records
                // its index, width and left edge, even when it spans the whole view. Once a line
                // passes the right edge, the loop stops.
                if (ptCur.X > r.X && l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().GetColumnIndex() == -1)
                {
                    l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().SetColumnIndex(i);
                    l1stColumnAndRowOfSelectedCellToBeDrawn.SetColumnWidth(lColumn.Width);
                    l1stColumnAndRowOfSelectedCellToBeDrawn.SetColumnLeft(ptCur.X - lColumn.Width);
                }
                if (ptCur.X > r.X && ptCur.X <= r.X + r.Width)
                {

                    g.DrawLine(pen, ptCur.X, ptCur.Y, ptCur.X, ptCur.Y + r.Height);

                    ptSelectedCellShift.X = ptCur.X + 1;
                }
                else if (ptCur.X > r.X + r.Width)
                {
                    ptSelectedCellShift.X = -1;

                    return;
                }
            }
        }
        //DrawingRowLines
        private void DrawRowLines(Graphics g, Pen pen, Rectangle r, ref CellCursor l1stColumnAndRowOfSelectedCellToBeDrawn, Point ptCur, ref Point ptSelectedCellShift, Point sizeForLastColumnAndLastRow, Point offset)
        {
            // Both coordinates are recomputed here. Rows start at the left edge of r minus one
            // pixel with no horizontal scroll, so each row line spans the visible width. The
            // vertical scroll offset is applied to Y.
            ptCur.X = r.X + sizeForLastColumnAndLastRow.X; 
            ptCur.Y = r.Y - offset.Y + sizeForLastColumnAndLastRow.Y;

            DataGridRowStyle lRow;
            // Row lines are counted from VisibleRowsCount, while DrawCells loops up to RowsCount.
            int rowCount = mCellSource.VisibleRowsCount();


            for (int i = 0; i < rowCount; i++)
            {
                lRow = mRowStyleProvider.GetRowStyle(i);
                if (lRow == null)
                    continue;
                ptCur.Y += lRow.Height;

                // Same rule as the column pass. The first row whose bottom line falls below r.Y is
                // recorded with its index, height and top edge. A line past the bottom of r sets
                // the shift to -1 and ends the loop, so no filler is drawn below.
                if (ptCur.Y > r.Y && l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().GetRowIndex() == -1)
                {
                    l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().SetRowIndex(i);
                    l1stColumnAndRowOfSelectedCellToBeDrawn.SetRowHeight(lRow.Height);
                    l1stColumnAndRowOfSelectedCellToBeDrawn.SetRowTop(ptCur.Y - lRow.Height);
                }
                if (ptCur.Y > r.Y && ptCur.Y <= r.Y + r.Height)
                {
                    g.DrawLine(pen, ptCur.X, ptCur.Y, ptCur.X + r.Width, ptCur.Y);

                    ptSelectedCellShift.Y = ptCur.Y + 1;

                }
                else if (ptCur.Y > r.Y + r.Height)
                {
                    ptSelectedCellShift.Y = -1;

                    return;
                }
            }
        }
        //CalculateRowIndexDependingOnPageSettings
        private int CalculateRowIndexDependingOnPageSettings(int index, PageManager aPageManager)
        {
            if (!aPageManager.PagingEnabled)
                return index;

            return aPageManager.CurrentPage * aPageManager.NumberOfRowsPerPage + index;
        }
        //DrawingCells
        private void DrawCells(Graphics g, ref CellCursor l1stColumnAndRowOfSelectedCellToBeDrawn, Rectangle r, PageManager aPageManager)
        {
            int rowCount = mCellSource.RowsCount();

            CalculateRowIndexDependingOnPageSettings(l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().GetRowIndex(), aPageManager);

            int rowIndex;
            DataGridRowStyle lRow;
            DataGridColumn lGridColumn;
            Point ptCur = new Point(
                l1stColumnAndRowOfSelectedCellToBeDrawn.GetColumnLeft(),
                l1stColumnAndRowOfSelectedCellToBeDrawn.GetRowTop());

            for (rowIndex = l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().GetRowIndex(); rowIndex < rowCount; rowIndex++)
            {
                lRow = mRowStyleProvider.GetRowStyle(rowIndex);
                if (lRow == null)
                    continue;

                Color lForeColor = Color.Transparent;
                Color lBackColor = Color.Transparent;
                // The row provider fills in the row's background and text colours. Transparent
                // values stay transparent, and PaintCell then falls back to its defaults.
                mRowStyleProvider.GetRowColors(rowIndex, ref lBackColor, ref lForeColor);

                for (int columnIndex = l1stColumnAndRowOfSelectedCellToBeDrawn.GetPosition().GetColumnIndex(); columnIndex < mDataGrid.CurrentTableStyle.GridColumnStyles.Count; columnIndex++)
                {
                    lGridColumn = mDataGrid.CurrentTableStyle.GridColumnStyles[columnIndex];
                    if (lGridColumn == null)
                        continue;
                    // Columns that are null or have no width are skipped without moving ptCur.X,
                    // so they take no space.
                    if (lGridColumn.Width <= 0)
                        continue;
                    
                    Rectangle lRectCell = new Rectangle(ptCur.X, ptCur.Y, lGridColumn.Width, lRow.Height);

                    // The cell rectangle is built before this check, but once the left edge has
                    // passed the right edge of r, no more cells in the row are painted.
                    if (ptCur.X > r.X + r.Width)
                        break;

                    // A cell is painted only if the source actually has that column in that row. A
                    // row with fewer cells than column styles leaves its extra columns unpainted,
                    // but ptCur.X still advances past them.
                    if (rowIndex >= 0 && columnIndex >= 0 && mCellSource != null && rowIndex < rowCount && columnIndex < mCellSource.CellsInRowCount(rowIndex))
                    {
                        DataGridCell lCell = mCellSource.CellInRow(rowIndex, columnIndex);
                        // A cell counts as selected when it is the current cell, when its column
                        // is current and the current row is -1 (whole column), or when its row is
                        // current and the current column is -1 (whole row).
                        bool isSelectedCell =
                            (mCurrentCellColumn == columnIndex && mCurrentRow == rowIndex)
                            || (mCurrentCellColumn == columnIndex && mCurrentRow == -1)
                            || (mCurrentCellColumn == -1 && mCurrentRow == rowIndex);

                        PaintCell(g, lRectCell, lCell, lGridColumn, lForeColor, lBackColor, isSelectedCell);
                    }
                                                             
                    // Draw columns' content                 
                    ptCur.X += lGridColumn.Width;
                }

                // The test uses the top edge of the row just painted. A row that starts inside r
                // is fully painted, and the clip cuts off whatever extends past the bottom.
                if (ptCur.Y > r.Y + r.Height)
                    break;
                ptCur.X = l1stColumnAndRowOfSelectedCellToBeDrawn.GetColumnLeft();
                ptCur.Y += lRow.Height;
            }
        }

        private Rectangle DeflateRectByMargins(Rectangle r, Margins indents)
        {
            r.X += indents.Left;
            r.Y += indents.Top;
            r.Inflate(-indents.Right, -indents.Bottom);

            return r;
        }

        /// <summary>
        /// The fill rectangle is moved right and down by one pixel and shrunk by one. This keeps it
        /// off the grid line on the previous column's and row's last pixel, and off the cell's own
        /// right and bottom lines.
        /// </summary>
        private void PaintCell(Graphics g, Rectangle aPaintRect, DataGridCell aCell, DataGridColumn aColumn, Color aForeColor, Color aBackColor, bool aIsSelected)
        {
            Region lOldRegion = g.Clip;
            Rectangle lPaintRect = aPaintRect;
            lPaintRect.Offset(1, 1);
            lPaintRect.Width -= 1;
            lPaintRect.Height -= 1;

            // When a handler is set, it overwrites both colours, including those that came from
            // the row provider.
            if (GatheringCellColors != null)
            {
                GatheringCellColors.Invoke(aCell,
                                           aIsSelected,
                                           aColumn,
                                           out aForeColor,
                                           out aBackColor);
            }
            
            using (Region lRegion = new Region(lPaintRect))
            {
                lRegion.Intersect(lOldRegion);
                g.Clip = lRegion;
                // The background is filled only when it is not transparent. For a selected cell it
                // is filled only if a handler supplied the colour; otherwise the selection fill
                // already drawn by DrawSelectedRect shows through.
                if (!Color.Transparent.Equals(aBackColor)
                    && (GatheringCellColors != null || !aIsSelected))
                    using (SolidBrush lBrush = new SolidBrush(aBackColor))
                    {
                        g.FillRectangle(lBrush, lPaintRect);
                    }

                // Text colour priority: SelectedForeColor for selected cells, then the
                // non-transparent colour from the handler or row, then the control's ForeColor.
                Color lForeColor = ForeColor;
                if (aIsSelected)
                    lForeColor = mSelectedForeColor;
                else if (!Color.Transparent.Equals(aForeColor))
                    lForeColor = aForeColor;

                // The cell receives the unshrunk rectangle, but its drawing is clipped to the
                // inner rectangle set just above.
                aCell.Draw(g, aPaintRect, lForeColor, aColumn);
            }
            // The clip is restored so the next cell and later steps are not limited to this cell's
            // area.
            g.ResetClip();
            g.Clip = lOldRegion;
        }
        //FormatValueString
        private static String FormatValueString(string aFormatString, object aValue)
        {
            // With a non-empty format string, String.Format is tried first. A FormatException,
            // raised when the pattern does not fit, is swallowed, and the value's plain ToString
            // result is returned instead.
            if (!String.Empty.Equals(aFormatString))
            {
                try
                {
                    return String.Format(aFormatString,
                                         aValue);
                }
                catch (FormatException)
                {
                }
            }
            return aValue.ToString();
        }
        //PaintCellText
        private void PaintCellText(Graphics g, DataGridColumn aColumn, DataGridCell aCell, Font aFont, Rectangle aPaintRect, Color aColor)
        {
            // The column is used through IWrappable for its wrap mode and format string, and the
            // cell through IFormattable to produce the text.
            TextWrappingModes lWrapMode = (aColumn as IWrappable).WrapMode;
            string aFormattedText = (aCell as IFormattable).ToString((aColumn as IWrappable).ValueStringFormat, null);

            // Truncate mode: if the whole text is too wide, prefixes are measured one character
            // longer at a time until prefix plus "..." reaches the width. The last character of
            // that prefix is then dropped and "..." appended. Example: if "Hello" plus "..." is
            // the first prefix to reach the width, the result is "Hell...". Since the full text
            // alone is already too wide, the loop always stops on or before the last character.
            if (lWrapMode == TextWrappingModes.Truncate)
            {
                SizeF lTextSize = g.MeasureString(aFormattedText,
                    aFont);
                if (lTextSize.Width > aPaintRect.Width)
                {
                    string lEllipsis =
                        "...";
                    SizeF lEllipsisSize = g.MeasureString(lEllipsis, aFont);
                    for (int i = 0; i < aFormattedText.Length; i++)
                    {
                        string lSubstring = aFormattedText.Substring(0, i + 1);
                        lTextSize = g.MeasureString(lSubstring, aFont);
                        if (lTextSize.Width + lEllipsisSize.Width >= aPaintRect.Width)
                        {
                            aFormattedText = lSubstring.Remove(i, 1);
                            aFormattedText += lEllipsis;

                            break;
                        }
                    }
                }
                DrawString(
                    g,
                    aPaintRect,
                    aFormattedText,
                    aFont,
                    aColor,
                    aColumn.Alignment);
            }
            else if (lWrapMode == TextWrappingModes.WordWrap)
            {
                // WordWrap mode draws the text through Graphics.DrawString with a rectangle, so
                // GDI+ does the wrapping. The rectangle loses one pixel on each side first.
                using (StringFormat lFormat =
                    CreateHorzAlignmentStringFormat(aColumn.Alignment))
                {

                    aPaintRect.Inflate(-1, 0);
                    // No alignment in rows and unequal sizes
                    if (lFormat.Alignment != StringAlignment.Near
                        && g.MeasureString(aFormattedText, aFont).Width >= aPaintRect.Width)
                    {
                        lFormat.Alignment = StringAlignment.Near;
                    }

                    using (SolidBrush lBrush = new SolidBrush(aColor))
                    {
                        g.DrawString(aFormattedText, aFont, lBrush, aPaintRect, lFormat);
                    }
                }
            }
            else
            {
                // Any other wrap mode goes through DrawString below, with the text moved one pixel
                // to the right.
                aPaintRect.X += 1;
                DrawString(
                    g,
                    aPaintRect,
                    aFormattedText,
                    aFont,
                    aColor,
                    aColumn.Alignment);
            }
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Fills the area past the last drawn lines with Gainsboro. ptCur is the shift from the
        /// line passes. With Y at 121 in an r spanning 0 to 200, the band from 121 down to 200 is
        /// filled across the full width. The right band works the same way from X. A -1 coordinate
        /// skips that band, because the grid reaches the edge there.
        /// </summary>
        private void DrawRectColor(Graphics g, Rectangle r, Point ptCur)
        {
            Color fillColor = Color.Gainsboro;
            if (ptCur.Y >= 0)
            {
                Rectangle rectColor =
                    new Rectangle(
                        r.X,
                        ptCur.Y,
                        r.Width,
                        r.Height + r.Y - ptCur.Y);

                using (SolidBrush br = new SolidBrush(fillColor))
                {
                    g.FillRectangle(br, rectColor);
                }
            }
            if (ptCur.X >= 0)
            {
                Rectangle rectColor =
                    new Rectangle(
                        ptCur.X,
                        r.Y,
                        r.Width + r.X - ptCur.X,
                        r.Height);

                using (SolidBrush br = new SolidBrush(fillColor))
                {
                    g.FillRectangle(br, rectColor);
                }
            }
        }

        //Drawing
        private void DrawSelectedRect(Graphics g, Rectangle r, Point offset)
        {
            if (mDataGrid.CurrentTableStyle == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles.Count == 0)
                return;
            // Index -1 is allowed because it stands for a whole row or a whole column. Anything
            // below -1 or at or past the count draws nothing.
            if (mCurrentCellColumn < -1
                || mCurrentCellColumn >= mDataGrid.CurrentTableStyle.GridColumnStyles.Count
                || mCurrentRow < -1
                || mCurrentRow >= mCellSource.RowsCount())
                return;

            Rectangle lSelectedRect = SelectedRect(offset);
            if (Rectangle.Empty.Equals(lSelectedRect))
                return;

            // When the selection starts above the view, its top is moved down to r.Y while its
            // bottom stays put. If the bottom is also above r.Y, nothing is drawn. Overhang on the
            // right and bottom is left to the clip.
            int lTop = r.Y;
            if (lSelectedRect.Y < lTop)
            {
                int lHeight = lSelectedRect.Y + lSelectedRect.Height - lTop;
                if (lHeight <= 0)
                    return;

                lSelectedRect.Y = lTop;
                lSelectedRect.Height = lHeight;
            }

            //Selected Area Coloring
            // A gradient is used when Color2 or Color3 is set, or when Color1 and Color4 differ.
            // Otherwise Color1 fills the area as a flat colour, which avoids the gradient helper.
            if (Color.Empty.Equals(mSelectionBackgroundColors.Color2))
            {
                if (!Color.Empty.Equals(mSelectionBackgroundColors.Color3)
                    || !mSelectionBackgroundColors.Color1.Equals(
                           mSelectionBackgroundColors.Color4))
                    DrawVariedGradientRoundedRect(g, lSelectedRect, mSelectionBackgroundColors);
                else
                    using (SolidBrush lBrush = new SolidBrush(mSelectionBackgroundColors.Color1))
                    {
                        g.FillRectangle(lBrush, lSelectedRect);
                    }
            }
            else
                DrawVariedGradientRoundedRect(g, lSelectedRect, mSelectionBackgroundColors);
          

            // Drawing a border
            if (Color.Transparent != mSelectionBorderColor)
            {
                // A one-pixel pen in Graphics.DrawRectangle covers Width + 1 by Height + 1 pixels,
                // so the size is reduced first to keep the outline inside the filled area.
                lSelectedRect.Width -= 1;
                lSelectedRect.Height -= 1;

                using (Pen lPen = new Pen(mSelectionBorderColor))
                {
                    g.DrawRectangle(lPen, lSelectedRect);
                }
            }
        }
       
        /// <summary>
        /// Uses the same flat-or-gradient rule as the selection fill, applied to BackgroundColors.
        /// PaintCells calls it on the bitmap, with r covering the whole bitmap.
        /// </summary>
        private void DrawBackground(Graphics g, Rectangle r)
        {
            if (Color.Empty.Equals(BackgroundColors.Color2))
            {
                if (!Color.Empty.Equals(BackgroundColors.Color3)
                    || !BackgroundColors.Color1.Equals(
                           BackgroundColors.Color4))
                    DrawVariedGradientRoundedRect(g, r, BackgroundColors);
                else
                    using (SolidBrush lBrush = new SolidBrush(BackgroundColors.Color1))
                    {
                        g.FillRectangle(lBrush, r);
                    }
            }
            else
                DrawVariedGradientRoundedRect(g, r, BackgroundColors);
        }
       
        /// <summary>
        /// Finds the cell under point (aX, aY) by accumulating column widths and row heights from
        /// the scrolled content origin. Example: ContentRectangle.X 10, offset.X 0, widths 40 and
        /// 60, aX 55. Column 0 ends at 50, which is not past 55, so x becomes 50. Column 1 ends at
        /// 110, so iColumn is 1 and the rectangle starts at 50 with width 59 after the one-pixel
        /// trim.
        /// </summary>
        internal DataGridCell HitTestCell(int aX, int aY, out Rectangle o_rectCell, Point offset)
        {

            o_rectCell = new Rectangle();
            if (mDataGrid.CurrentTableStyle == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles.Count == 0)
                return null;

            int x = ContentRectangle.X - offset.X;
            int y = ContentRectangle.Y - offset.Y;
            int iColumn = -1;
            int iRow = -1;
            DataGridColumn lColumn = null;
            int gridColumnStylesCount = mDataGrid.CurrentTableStyle.GridColumnStyles.Count;
            // If aX lies past the last column, iColumn stays -1. lColumn and x are then left at
            // the last column and its right edge, and the rectangle is built from them.
            for (int i = 0; i < gridColumnStylesCount; i++)
            {
                lColumn = mDataGrid.CurrentTableStyle.GridColumnStyles[i];
                if (x + lColumn.Width > aX)
                {
                    iColumn = i;

                    break;
                }
                x += lColumn.Width;
            }
            o_rectCell.X = x;
            o_rectCell.Width = lColumn.Width;
            int lRowsCount = mCellSource.RowsCount();
            DataGridRowStyle lRow = null;
            int lRowIndex = 0;
            // The do-while reads row style 0 before checking the row count, so it runs once even
            // when the source has no rows. If aY lies past the last row, iRow stays -1.
            do
            {
                lRow = mRowStyleProvider.GetRowStyle(lRowIndex);
                if (y + lRow.Height > aY)
                {
                    iRow = lRowIndex;
                    break;
                }
                y += lRow.Height;
                lRowIndex++;
            } while (lRowIndex < lRowsCount);
            o_rectCell.Y = y;
            o_rectCell.Height = lRow.Height;

            // The same one-pixel trim as SelectedRect keeps the returned rectangle off the right
            // and bottom grid lines.
            o_rectCell.Width -= 1;
            o_rectCell.Height -= 1;

            // The indices go to CellInRow as found, including -1 when the point is past the last
            // column or row.
            return mCellSource.CellInRow(iRow, iColumn);
        }

        /// <summary>
        /// Builds the on-screen rectangle for row iRow and column iCol after scrolling by offset. A
        /// column of -1 means the whole row across all columns. A row of -1 means the whole column
        /// down all rows. When both are -1, or the given position is out of range, it returns
        /// Rectangle.Empty.
        /// </summary>
        private Rectangle SelectedRect(int iRow, int iCol, Point offset)
        {
            if (mDataGrid.CurrentTableStyle == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles.Count == 0)
                return Rectangle.Empty;

            if (iCol < -1
                || iCol >= mDataGrid.CurrentTableStyle.GridColumnStyles.Count
                || iRow < -1
                || iRow >= mCellSource.RowsCount()
                || //Column and row are out of view
                    iCol == -1 && iRow == -1)
                return Rectangle.Empty;

            // Coordinates start at the content origin minus the scroll offset, the same origin
            // DoDrawGridLines uses, so the rectangle lines up with the drawn lines.
            int x = ContentRectangle.X - offset.X;
            int y = ContentRectangle.Y - offset.Y;
            int iWidth = 0, iHeight = 0;

            //Whole row: width of all columns
            if (iCol == -1
                && iRow >= 0)
            {
                iWidth = GetTotalColumnsWidth();
            }
            else
            {
                //Count the width
                DataGridColumn lColumn = null;
                //With borders
                for (int i = 0; i <= iCol; i++)
                {
                    lColumn = mDataGrid.CurrentTableStyle.GridColumnStyles[i];
                    if (i < iCol)
                        x += lColumn.Width;
                    else
                        iWidth = lColumn.Width;
                }
            }
            //Whole column: height of all rows
            if (iCol >= 0
                && iRow == -1)
            {
                iHeight = GetTotalRowsHeight();
            }
            else
            {
                //Count the height
                DataGridRowStyle lRow = null;
                for (int i = 0; i <= iRow; i++)
                {
                    lRow = mRowStyleProvider.GetRowStyle(i);
                    if (i < iRow)
                        y += lRow.Height;
                    else
                        iHeight = lRow.Height;
                }
            }

            // Trimming one pixel makes the rectangle cover x to x + width - 2. The grid line at x
            // + width - 1 is left visible.
            iWidth--;
            iHeight--;
            return new Rectangle(x, y, iWidth, iHeight);
        }

        /// <summary>
        /// Shortcut that uses the current row and column, including -1 for a whole row or whole
        /// column.
        /// </summary>
        private Rectangle SelectedRect(Point offset)
        {
            return SelectedRect(mCurrentRow, mCurrentCellColumn, offset);
        }
        //GetTotalColumnsWidth
        internal int GetTotalColumnsWidth()
        {
            if (mDataGrid.CurrentTableStyle == null
                || mDataGrid.CurrentTableStyle.GridColumnStyles == null)
                return 0;

            // Holds the summed column width. Null column styles add nothing.
            int lWidth = 0;
            int lGridColumnStylesCount =
                mDataGrid.CurrentTableStyle.GridColumnStyles.Count;
            for (int i = 0; i < lGridColumnStylesCount; i++)
            {
                if (mDataGrid.CurrentTableStyle.GridColumnStyles[i] == null)
                    continue;
                lWidth += mDataGrid.CurrentTableStyle.GridColumnStyles[i].Width;
            }
            return lWidth;
        }
        //GetTotalRowsHeight
        internal int GetTotalRowsHeight()
        {
            // Holds the summed row height across all rows.
            int lHeight = 0;
            DataGridRowStyle lRow = null;
            int lRowCount = mCellSource.RowsCount();
            for (int i = 0; i < lRowCount; i++)
            {
                lRow = mRowStyleProvider.GetRowStyle(i);
                lHeight += lRow.Height;
            }
            return lHeight;
        }

        /// <summary>
        /// Scroll extent on each axis: zero when the total content fits in ContentRectangle,
        /// otherwise the overflow beyond r plus a 20-pixel margin. Example: columns totalling 500
        /// with r.Width 300 give 500 - 300 + 20 = 220.
        /// </summary>
        internal Size GetScrollSize(Rectangle r)
        {
            Size scrollSize;
            scrollSize = new Size();
            int lColumnsWidth = GetTotalColumnsWidth();
            int lRowsHeight = GetTotalRowsHeight();
            int lSuperBonus = 20;
            if (ContentRectangle.Width < lColumnsWidth)
                scrollSize.Width = lColumnsWidth - r.Width + lSuperBonus;
            else
                scrollSize.Width = 0;
            if (ContentRectangle.Height < lRowsHeight)
                scrollSize.Height = lRowsHeight - r.Height + lSuperBonus;
            else
                scrollSize.Height = 0;

            return scrollSize;
        }

        /// <summary>
        /// Fills r through the drawing helper with roundness 0 (square corners), a transparent
        /// one-pixel border and a bottom-to-top gradient from the given InkColor. The smoothing
        /// mode is set just before, with HighQuality used only on Windows CE.
        /// </summary>
        private void DrawVariedGradientRoundedRect(Graphics g, Rectangle r, InkColor aSurface)
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                this.mDrawingHelper.SetSmoothingMode(SmoothingMode.Default);
            else
                this.mDrawingHelper.SetSmoothingMode(SmoothingMode.HighQuality);
            int aRoundness = 0;
            Color aBorderColor = Color.Transparent;
            float aBorderWidth = 1;

            this.mDrawingHelper.FillRoundedRect(g, r, aRoundness, aSurface, aBorderColor, aBorderWidth, GradientFillDirection.BottomToTop);
        }
        //void DrawString
        private void DrawString(Graphics g, Rectangle r, String text, Font f, Color c, Alignment aAlign)
        {
            // Does nothing for null or empty text or a rectangle with no width.
            if (text == null
                || text.Length == 0
                || r.Width <= 0)
                return;
            StringFormat format = CreateHorzAlignmentStringFormat(aAlign);
            
            //Wrapping the text
            SolidBrush brush = new SolidBrush(c);
            // TextWrapper.WrapText gets the font, the text, the available width and "\r\n" as a
            // separator, and returns the lines to draw.
            String[] lParts = TextWrapper.WrapText(g, f, text, r.Width, new String[] { "\r\n" });
            
            SizeF lSymbolSize = new SizeF(0, 0);
            float lHeight = 0;
            float lWidth = 0;
            // Every line is measured. The widest width and the tallest height are kept, and the
            // tallest height becomes the fixed step between lines.
            for (int i = 0; i < lParts.Length; i++)
            {
                lSymbolSize = g.MeasureString(lParts[i],
                    f);
                if (lWidth < lSymbolSize.Width)
                    lWidth = lSymbolSize.Width;
                if (lHeight < lSymbolSize.Height)
                    lHeight = lSymbolSize.Height;
            }
            SizeF lPartsSize = new SizeF(lWidth, lHeight * lParts.Length);


            //Set the line position
            Rectangle lStringRect =
                new Rectangle(
                    r.X,
                    r.Y,
                    r.Width,
                    (int)lHeight);

            // Vertical placement of the text block. Near keeps it at the top. Center uses half the
            // spare height: r.Height 40 and two lines of 14 give a block of 28, so the top moves
            // down by 6. Far places the block against the bottom.
            if (format.LineAlignment != StringAlignment.Near)
                if (format.LineAlignment == StringAlignment.Center)
                    lStringRect.Y = r.Y + (int)((r.Height - lPartsSize.Height) / 2);
                else
                    lStringRect.Y = r.Y + (int)(r.Height - lPartsSize.Height);

            lStringRect.Height = (int)lHeight;
            // Each line is drawn in its own rectangle one step tall, then the rectangle moves down
            // by that step.
            for (int i = 0; i < lParts.Length; i++)
            {
                g.DrawString(lParts[i], f, brush, lStringRect, format);

                lStringRect.Y += (int)lHeight;
            }

            if (brush != null)
            {
                brush.Dispose();
                brush = null;
            }
            if (format != null)
            {
                format.Dispose();
                format = null;
            }
        }

        /// <summary>
        /// Returns the scroll offset that brings the given row and column into view,
        /// starting from aOffset. Either index may be -1 to mean a whole column or a whole row. An
        /// axis that needs no change keeps its value from aOffset.
        /// </summary>
        internal Point GetScrollOffsetForCell(int iRow, int iCol, Point aOffset)
        {
            // rectSelected is measured under the current aOffset. When both indices are -1 it is
            // Rectangle.Empty, neither branch below runs, and aOffset is returned unchanged.
            Point pt = aOffset;

            Rectangle rectSelected = SelectedRect(iRow, iCol, aOffset);
            if (((iCol == -1 && iRow > -1) || (iCol > -1 && iRow > -1)))
            {
                // Vertical scrolling applies to a single cell or a whole row, which have a row
                // index. If the rectangle runs past the bottom, the offset
                // grows by the overshoot. For example, Bottom 250 against a content bottom of 200
                // adds 50. If it starts above the top, the offset shrinks by the gap instead.
                if (rectSelected.Bottom > ContentRectangle.Bottom)
                    pt.Offset(0, rectSelected.Bottom - ContentRectangle.Bottom);
                else if (rectSelected.Y < ContentRectangle.Y)
                    pt.Offset(0, -(ContentRectangle.Y - rectSelected.Y));
            }
            // Horizontal scrolling applies to a single cell or a whole column. Bottom/top and
            // right/left are checked with else-if, so a rectangle larger than the view is aligned
            // to its far edge only.
            if ((iCol > -1 && iRow == -1) || (iCol > -1 && iRow > -1))
            {
                if (rectSelected.Right > ContentRectangle.Right)
                    pt.Offset(rectSelected.Right - ContentRectangle.Right, 0);
                else if (rectSelected.X < ContentRectangle.X)
                    pt.Offset(-(ContentRectangle.X - rectSelected.X), 0);
            }
            return pt;
        }

        /// <summary>
        /// Same as GetScrollOffsetForCell, for the current row and column.
        /// </summary>
        internal Point GetScrollOffsetForCurrent(Point aOffset)
        {
            return GetScrollOffsetForCell(
                mCurrentRow, mCurrentCellColumn, aOffset);
        }

        #endregion
        /// <summary>
        /// Restores the flat white background from the constructor by editing the existing
        /// BackgroundColors instead of replacing it.
        /// </summary>
        protected override void ResetBackgroundColors()
        {
            BackgroundColors.Color1 = Color.White;
            BackgroundColors.Color2 = Color.Empty;
            BackgroundColors.Color3 = Color.Empty;
            BackgroundColors.Color4 = Color.White;
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        private DataGrid mDataGrid;
        internal int GetCurrentRow()
        {
            return mCurrentRow;
        }

        /// <summary>
        /// A change raises "CurrentRow" and calls ChangeRectangleBitmap and Invalidate, so the
        /// selection drawn by DrawSelectedRect and DrawCells follows the new row. Setting the same
        /// value does nothing. -1 means no current row, which together with a current column
        /// selects the whole column.
        /// </summary>
        internal void SetCurrentRow(int aCurrentRow)
        {
            if (mCurrentRow != aCurrentRow)
            {
                mCurrentRow = aCurrentRow;

                OnPropertyChanged(new PropertyChangedEventArgs("CurrentRow"));

                ChangeRectangleBitmap();
                Invalidate(true);
            }
        }

        internal int GetCurrentColumn()
        {
            return mCurrentCellColumn;
        }

        /// <summary>
        /// Works like SetCurrentRow, raising "CurrentCellColumn". -1 together with a current row
        /// selects the whole row.
        /// </summary>
        internal void SetCurrentColumn(int aCurrentCellColumn)
        {
            if (mCurrentCellColumn != aCurrentCellColumn)
            {
                mCurrentCellColumn = aCurrentCellColumn;

                OnPropertyChanged(new PropertyChangedEventArgs("CurrentCellColumn"));

                ChangeRectangleBitmap();
                Invalidate(true);
            }
        }
    }
}
