// Stand-in for the charting base com.ixnerel.chart2dnetcf, which is not in this project: the time
// dataset and the scrollable table that views datasets over a ChartView, written from the calls
// com.ixnerel.rtgraphnetcf makes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace com.ixnerel.chart2dnetcf
{
    /// <summary>
    /// Time-stamped values, oldest first; times are DateTime ticks.
    /// </summary>
    public class TimeSimpleDataset
    {
        readonly List<double> times = new List<double>();
        readonly List<double> values = new List<double>();

        public int Count => times.Count;
        public double GetTime(int index) => times[index];
        public double GetValue(int index) => values[index];

        public void Add(double time, double value)
        {
            times.Add(time);
            values.Add(value);
        }

        public void RemoveFirst()
        {
            times.RemoveAt(0);
            values.RemoveAt(0);
        }
    }

    /// <summary>
    /// The numbers a DatasetViewer shows, as rows of equal length.
    /// </summary>
    public class DatasetTable
    {
        readonly List<List<double>> rows = new List<List<double>>();

        public DatasetTable(int numRows, int numColumns)
        {
            NumColumns = numColumns;
            for (int i = 0; i < numRows; i++)
                AddRow(new double[0]);
        }

        public int NumRows => rows.Count;
        public int NumColumns { get; private set; }
        public List<double> this[int row] => rows[row];

        public void AddColumn(double[] column)
        {
            for (int i = 0; i < rows.Count; i++)
                rows[i].Add(i < column.Length ? column[i] : 0);
            NumColumns++;
        }

        public void AddRow(double[] row)
        {
            List<double> r = new List<double>(row);
            while (r.Count < NumColumns)
                r.Add(0);
            rows.Add(r);
        }
    }

    /// <summary>
    /// A table of NumRows by NumCols cells over a ChartView, from StartRow and StartCol of
    /// DataArray. Orientation 0 keeps one sample per column, times in row 0; any other keeps one
    /// per row, times in column 0. Times show as clock times.
    /// </summary>
    public class DatasetViewer : UserControl
    {
        ChartView chartView;
        PhysicalCoordinates transform;
        Rectangle2D posRect;
        string numberFormat = "F2";

        public DatasetViewer()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            Controls.Add(HScrollBar1);
            Controls.Add(VScrollBar1);
            HScrollBar1.ValueChanged += (s, e) => { StartCol = HScrollBar1.Value; Invalidate(); };
            VScrollBar1.ValueChanged += (s, e) => { StartRow = VScrollBar1.Value; Invalidate(); };
        }

        public DatasetTable DataArray { get; private set; } = new DatasetTable(0, 0);
        public int DatasetOrient { get; private set; }
        public int NumRows { get; private set; }
        public int NumCols { get; private set; }
        public int StartRow { get; set; }
        public int StartCol { get; set; }
        public HScrollBar HScrollBar1 { get; } = new HScrollBar { Dock = DockStyle.Bottom, LargeChange = 1 };
        public VScrollBar VScrollBar1 { get; } = new VScrollBar { Dock = DockStyle.Right, LargeChange = 1 };

        public void InitDatasetViewer(ChartView chartvu, PhysicalCoordinates transform, Rectangle2D posrect, TimeSimpleDataset dataset,
            int rows, int cols, int start) => InitDatasetViewer(chartvu, transform, posrect, dataset, rows, cols, start, 0);

        /// <summary>
        /// Shows rows by cols cells at posrect over chartvu (in transform's physical units, or
        /// normalized when transform is null), starting at column (or row) start, and loads the
        /// dataset's samples.
        /// </summary>
        public void InitDatasetViewer(ChartView chartvu, PhysicalCoordinates transform, Rectangle2D posrect, TimeSimpleDataset dataset,
            int rows, int cols, int start, int orient)
        {
            chartView = chartvu;
            this.transform = transform;
            posRect = posrect;
            NumRows = rows;
            NumCols = cols;
            DatasetOrient = orient;
            DataArray = orient == 0 ? new DatasetTable(2, 0) : new DatasetTable(0, 2);
            for (int i = 0; i < dataset.Count; i++)
            {
                double[] sample = { dataset.GetTime(i), dataset.GetValue(i) };
                if (orient == 0)
                    DataArray.AddColumn(sample);
                else
                    DataArray.AddRow(sample);
            }
            if (orient == 0)
                StartCol = start;
            else
                StartRow = start;
            chartvu.Resize += (s, e) => PlaceInView();
            PlaceInView();
        }

        void PlaceInView()
        {
            Size size = chartView.ClientSize;
            Rectangle2D r = new Rectangle2D(posRect.X * size.Width, posRect.Y * size.Height, posRect.Width * size.Width, posRect.Height * size.Height);
            if (transform != null)
            {
                transform.graphArea = chartView.ClientRectangle;
                transform.ConvertRect(r, 0, posRect, 1);
            }
            Bounds = Rectangle.Round(r.ToRectangleF());
        }

        /// <summary>
        /// Numbers show with the given decimals; format code 0 (fixed point) is the one used.
        /// </summary>
        public void SetArrayFormat(int format, int decimals) => numberFormat = "F" + decimals;

        /// <summary>
        /// Makes room for one more dataset: a row (orientation 0) or a column, filled by its updates.
        /// </summary>
        public void AddDataset(TimeSimpleDataset dataset)
        {
            if (DatasetOrient == 0)
                DataArray.AddRow(new double[DataArray.NumColumns]);
            else
                DataArray.AddColumn(new double[DataArray.NumRows]);
        }

        /// <summary>
        /// The cells are not editable here, so there is no edit to close.
        /// </summary>
        public void CloseEdit(bool save)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float w = (ClientSize.Width - VScrollBar1.Width) / (float)NumCols;
            float h = (ClientSize.Height - HScrollBar1.Height) / (float)NumRows;
            StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            using (Brush brush = new SolidBrush(ForeColor))
                for (int r = 0; r < NumRows; r++)
                    for (int c = 0; c < NumCols; c++)
                    {
                        int row = StartRow + r, col = StartCol + c;
                        RectangleF cell = new RectangleF(c * w, r * h, w, h);
                        e.Graphics.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
                        if (row >= DataArray.NumRows || col >= DataArray.NumColumns)
                            continue;
                        double v = DataArray[row][col];
                        bool time = DatasetOrient == 0 ? row == 0 : col == 0;
                        e.Graphics.DrawString(time ? new DateTime((long)v).ToString("HH:mm:ss.f") : v.ToString(numberFormat), Font, brush, cell, centred);
                    }
        }
    }
}
