/*
 * Shows one or more RTProcessVar streams as a table overlaid on a ChartView, and keeps that table
 * current as values arrive. Each constructor or Init method binds the viewer to the first process
 * var's dataset and subscribes to that process var's update event. AddProcessVar registers more
 * process vars and subscribes to them too. Each update from the first registered process var
 * appends a new time entry. Updates from the later ones fill their value into that newest entry,
 * so the first one's update for a time step must arrive before the others. RTProcessVarUpdateArgs
 * carries the process var, its dataset, the timestamp and the value to the handler.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
	/// <summary>
	/// Allows a user to view the contents of a RTDataset.  The "View"
	/// is overlaid on the chart.
	/// </summary>
    public class RTProcessVarViewer : DatasetViewer
    {
#region RTProcessVarViewer Construction Code

        /// <summary>
        /// Holds the most recently registered process var, because AddProcessVar overwrites it.
        /// </summary>
        internal RTProcessVar sourceProcessVar = null;
        internal bool autoUpdateData = true;
        internal bool autoRedrawTable = true;
        internal bool displayMostRecentData = true;
        /// <summary>
        /// The position of a process var in this list selects its table slot. Index 0 supplies
        /// timestamps and creates new entries, and index k writes its values to row or column k+1.
        /// </summary>
        internal ArrayList processVarList = new ArrayList();

        public RTProcessVarViewer()
            : base()
        {
        }

        /// <summary>
        /// Every constructor follows the same order: record the process var, set its update flags,
        /// bind the viewer to its dataset, then subscribe to its updates.
        /// </summary>
        public RTProcessVarViewer(ChartView chartvu, PhysicalCoordinates transform, Rectangle2D posrect,
            RTProcessVar pv, int rows, int cols, int start)
        {
            sourceProcessVar = pv;
            processVarList.Add(pv);
            pv.DatasetEnableUpdate = true;
            pv.AutoTruncateDataset = true;
            InitDatasetViewer(chartvu, transform, posrect, pv.ProcessVarDataset,
                rows, cols, start);
            SetArrayFormat(0, 5);
            // From here on, each update raised by pv runs RTProcessVarUpdateEventProc on this
            // viewer.
            pv.RTProcessVarUpdateEventHandler +=
                new RTProcessVarUpdateDelegate(RTProcessVarUpdateEventProc);
            // The constructors place the viewer in the chart's control collection themselves, so
            // it is overlaid on the chart.
            chartvu.Controls.Add(this);
        }

        public RTProcessVarViewer(ChartView chartvu, Rectangle2D posrect,
            RTProcessVar pv, int rows, int cols, int start)
        {
            sourceProcessVar = pv;
            processVarList.Add(pv);
            pv.DatasetEnableUpdate = true;
            pv.AutoTruncateDataset = true;
            InitDatasetViewer(chartvu, null, posrect, pv.ProcessVarDataset,
                rows, cols, start);
            SetArrayFormat(0, 5);
            pv.RTProcessVarUpdateEventHandler +=
                new RTProcessVarUpdateDelegate(RTProcessVarUpdateEventProc);
            chartvu.Controls.Add(this);
        }

        /// <summary>
        /// The orient value is passed to InitDatasetViewer. The update handler reads it back as
        /// DatasetOrient, where 0 means time runs along the columns and anything else means time
        /// runs down the rows.
        /// </summary>
        public RTProcessVarViewer(ChartView chartvu, Rectangle2D posrect,
            RTProcessVar pv, int rows, int cols, int start, int orient)
        {
            sourceProcessVar = pv;
            processVarList.Add(pv);
            pv.DatasetEnableUpdate = true;
            pv.AutoTruncateDataset = true;
            InitDatasetViewer(chartvu, null, posrect, pv.ProcessVarDataset,
                rows, cols, start, orient);
            SetArrayFormat(0, 5);
            pv.RTProcessVarUpdateEventHandler +=
                new RTProcessVarUpdateDelegate(RTProcessVarUpdateEventProc);
            chartvu.Controls.Add(this);
        }
        public RTProcessVarViewer(ChartView chartvu, PhysicalCoordinates transform, Rectangle2D posrect,
            RTProcessVar pv, int rows, int cols, int start, int orient)
        {
            sourceProcessVar = pv;
            processVarList.Add(pv);
            pv.DatasetEnableUpdate = true;
            pv.AutoTruncateDataset = true;
            InitDatasetViewer(chartvu, transform, posrect, pv.ProcessVarDataset,
                rows, cols, start, orient);
            SetArrayFormat(0, 5);
            pv.RTProcessVarUpdateEventHandler +=
                new RTProcessVarUpdateDelegate(RTProcessVarUpdateEventProc);
            chartvu.Controls.Add(this);
        }
        /// <summary>
        /// This does the same setup as the matching constructor but does not add the viewer to
        /// chartvu.Controls, so the caller must add it.
        /// </summary>
        public void InitRTProcessVarViewer(ChartView chartvu, PhysicalCoordinates transform, Rectangle2D posrect,
            RTProcessVar pv, int rows, int cols, int start)
        {
            sourceProcessVar = pv;
            processVarList.Add(pv);
            pv.DatasetEnableUpdate = true;
            pv.AutoTruncateDataset = true;
            InitDatasetViewer(chartvu, transform, posrect, pv.ProcessVarDataset,
                rows, cols, start);
            SetArrayFormat(0, 5);
            pv.RTProcessVarUpdateEventHandler +=
                new RTProcessVarUpdateDelegate(RTProcessVarUpdateEventProc);
        }

        public void InitRTProcessVarViewer(ChartView chartvu, PhysicalCoordinates transform, Rectangle2D posrect,
            RTProcessVar pv, int rows, int cols, int start, int orient)
        {
            sourceProcessVar = pv;
            processVarList.Add(pv);
            pv.DatasetEnableUpdate = true;
            pv.AutoTruncateDataset = true;
            InitDatasetViewer(chartvu, transform, posrect, pv.ProcessVarDataset,
                rows, cols, start, orient);
            SetArrayFormat(0, 5);
            pv.RTProcessVarUpdateEventHandler +=
                new RTProcessVarUpdateDelegate(RTProcessVarUpdateEventProc);
        }

        /// <summary>
        /// The dataset is added to the viewer before the process var joins processVarList, so list
        /// index k still lines up with data slot k+1.
        /// </summary>
        public void AddProcessVar(RTProcessVar pv)
        {
            sourceProcessVar = pv;
            pv.DatasetEnableUpdate = true;
            pv.AutoTruncateDataset = true;
            AddDataset(pv.ProcessVarDataset);
            processVarList.Add(pv);
            pv.RTProcessVarUpdateEventHandler +=
                new RTProcessVarUpdateDelegate(RTProcessVarUpdateEventProc);
        }

        /// <summary>
        /// Writes the pushed value into DataArray at the slot chosen by the sender's position in
        /// processVarList, then optionally scrolls to the newest data and repaints.
        /// </summary>
        private void RTProcessVarUpdateEventProc(Object sender,
            RTProcessVarUpdateArgs e)
        {
            RTProcessVar pv = e.ProcessVar;
            double timestamp = e.TimeStamp;

            double currentvalue = e.CurrentValue;
            // Closes any open cell edit before the underlying array changes.
            CloseEdit(true);
            if (DatasetOrient == 0)
            {
                // Only the first two entries are set here; the remaining rows stay 0 until the
                // other process vars' updates fill them.
                double[] atemp = new double[DataArray.NumRows];
                // When autoUpdateData is false, the event is dropped completely: nothing is
                // stored, scrolled or redrawn.
                if (autoUpdateData)
                {
                    int i = processVarList.IndexOf(pv);
                    if (i == 0)
                    {
                        atemp[0] = timestamp;
                        atemp[1] = currentvalue;
                        DataArray.AddColumn(atemp);
                    }
                    else
                    {
                        // Row 0 holds timestamps and row 1 holds the first process var, so for
                        // example list index 2 maps to row 3.
                        i = i + 1;
                        // This targets the column just appended by the first process var, so at
                        // least one column must already exist.
                        int j = DataArray.NumColumns - 1;
                        DataArray[i][j] = currentvalue;
                    }
                    if (displayMostRecentData)
                    {
                        // For example, with 120 columns and 10 visible, StartCol becomes 110. With
                        // fewer columns than are visible, it clamps to 0.
                        StartCol = Math.Max(0, ((DataArray.NumColumns) - NumCols));
                        // The maximum is raised first because a ScrollBar rejects a Value above
                        // its Maximum with an ArgumentOutOfRangeException.
                        if (HScrollBar1.Maximum < StartCol)
                        {
                            HScrollBar1.Maximum = StartCol;
                        }
                        HScrollBar1.Value = StartCol;
                    }
                    if (autoRedrawTable)
                    {
                        Invalidate();
                    }
                }
                return;
            }
            else
            {
                // This is the row-oriented layout: each time step is a row, column 0 holds the
                // timestamp, and column k+1 holds process var k.
                double[] atemp = new double[DataArray.NumColumns];
                if (autoUpdateData)
                {
                    int i = processVarList.IndexOf(pv);
                    if (i == 0)
                    {
                        atemp[0] = timestamp;
                        atemp[1] = currentvalue;
                        DataArray.AddRow(atemp);
                    }
                    else
                    {
                        i = i + 1;
                        int j = DataArray.NumRows - 1;
                        // Indexing here is [row][column], the transpose of the column-oriented
                        // case above.
                        DataArray[j][i] = currentvalue;
                    }
                    if (displayMostRecentData)
                    {
                        // This uses the same clamping as StartCol, applied to rows and the
                        // vertical scroll bar.
                        StartRow = Math.Max(0, ((DataArray.NumRows) - NumRows));
                        if (VScrollBar1.Maximum < StartRow)
                        {
                            VScrollBar1.Maximum = StartRow;
                        }
                        VScrollBar1.Value = StartRow;
                    }
                    if (autoRedrawTable)
                    {
                        Invalidate();
                    }
                }
            }
        }

        #endregion

        public bool AutoUpdateData
        {
            get
            {
                return autoUpdateData;
            }
            set
            {
                autoUpdateData = value;
            }
        }

        /// <summary>
        /// When this is false, data is still stored but the control is not invalidated, so the
        /// display lags until something else repaints it.
        /// </summary>
        public bool AutoRedrawTable
        {
            get
            {
                return autoRedrawTable;
            }
            set
            {
                autoRedrawTable = value;
            }
        }

        /// <summary>
        /// When this is false, the scroll position is left where the user put it, even as new data
        /// arrives.
        /// </summary>
        public bool DisplayMostRecentData
        {
            get
            {
                return displayMostRecentData;
            }
            set
            {
                displayMostRecentData = value;
            }
        }



    }

    /// <summary>
    /// Carries one update from a process var to its subscribers: the source, its dataset, the
    /// timestamp and the current value.
    /// </summary>
    public class RTProcessVarUpdateArgs : EventArgs
    {
        internal RTProcessVar processVar = null;
        internal TimeSimpleDataset processVarDataset = null;
        internal double timeStamp = 0.0;
        internal double currentValue = 0.0;

        private void InitDefaults()
        {
        }


        /// <summary>
        /// This checks only when asked with NOERROR. It returns 2020 if either the dataset or the
        /// process var reference is missing, and 0 otherwise.
        /// </summary>
        public int ErrorCheck(int nerror)
        {
            int nerr = 0;
            if (nerror == RTConstants.NOERROR)
            {
                if (processVarDataset == null)
                {
                    nerr = 2020;
                }
                else if (processVar == null)
                {
                    nerr = 2020;
                }
            }
            return nerr;
        }


        /// <summary>
        /// The process var and dataset fields are copied as references, so both argument objects
        /// then point to the same underlying objects.
        /// </summary>
        public void Copy(RTProcessVarUpdateArgs source)
        {
            if (source != null)
            {
                processVar = source.processVar;
                processVarDataset = source.processVarDataset;
                timeStamp = source.timeStamp;
                currentValue = source.currentValue;
            }
        }

        public RTProcessVarUpdateArgs()
        {
        }

        public RTProcessVarUpdateArgs(RTProcessVar pv, TimeSimpleDataset currentdataset,
            double timestamp, double currentvalue)
        {
            processVarDataset = currentdataset;
            processVar = pv;
            timeStamp = timestamp;
            currentValue = currentvalue;
        }


        public RTProcessVar ProcessVar
        {
            get
            {
                return processVar;
            }
            set
            {
                processVar = value;
            }
        }
        public TimeSimpleDataset ProcessVarDataset
        {
            get
            {
                return processVarDataset;
            }
            set
            {
                processVarDataset = value;
            }
        }
        public double TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
            }
        }
        public double CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
            }
        }

    }
}
