namespace com.ixnerel.rtgraphnetcf
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using com.ixnerel.chart2dnetcf; 

	/// <summary>
	/// RTMultiValueAnnunciator displays multiple process variable values
	/// as a grid of annunciator cells, one cell for each process variable.
	/// </summary>
	public class RTMultiValueAnnunciator : RTMultiValueIndicator
	{
		int numberRows = 1;
		int numberColumns = 1;
		double cellRowMargin = 0.05;
		double cellColumnMargin = 0.05;
		ArrayList  annunCellList = new ArrayList(1);
		bool frame3DEnable = true;


		public override int ErrorCheck(int nerror)
		{
			return base.ErrorCheck(nerror);
		}



		private void InitDefaults()
		{
			ChartObjType = 5370;
			ChartObjClipping = 2;
		}

		public void Copy(RTMultiValueAnnunciator source)
		{
			if(source != null)
			{
				base.Copy(source);
				numberRows = source.numberRows;
				numberColumns = source.numberColumns;
				cellRowMargin= source.cellRowMargin;
				cellColumnMargin= source.cellColumnMargin;
				frame3DEnable = source.frame3DEnable;
				// The cells are rebuilt for the copied channels and grid.
				CreateMultiValueAnnunciator();
			}
		}

		public override Object Clone()
		{
			RTMultiValueAnnunciator newone = new RTMultiValueAnnunciator();
			newone.Copy(this);
			return newone;
		}

		/// <summary>
		/// Cell i is placed row by row: with 3 columns, i=4 is row 1, column 1. Row 0 sits at the
		/// top because y is measured up from 0 at the bottom.
		/// </summary>
		Rectangle2D CalcAnnunciatorRect(int i, double cellwidth, double cellheight)
		{
			double xpos=0.0, ypos=0.0;
			int tempnrow =0, tempncol=0;

			// Adjust cell x-axis margin, based on the number of columns.
			double rowmarg = cellColumnMargin/numberColumns;
			// Adjust cell y-axis margin, based on the number of rows.
			double colmarg = cellRowMargin/numberRows;
			// Calculate current row.
			tempnrow = i / numberColumns;
			// Calculate current column.
			tempncol = i % numberColumns;
			// Calculate the rectangle's position
			xpos = rowmarg+tempncol*(cellwidth+rowmarg);
			// Y is first measured downward from the top, then flipped below.
			ypos = colmarg+tempnrow*(cellheight+colmarg);
			// Calculate the y-position relative to the bottom (0.0) of the panel.
			ypos = 1.0-ypos-cellheight;
			// Return the rectangle.
			return new Rectangle2D(xpos,ypos,cellwidth,cellheight);
		}

		/// <summary>
		/// Takes its cell count from annunCellList as filled by CreateMultiValueAnnunciator. After
		/// a change to rows, columns or channels, call CreateMultiValueAnnunciator again, or
		/// indexing can run past the list.
		/// </summary>
		void DrawRTMultiValueAnnunciator(Graphics g2, GraphicsPath path)
		{
			int nchannel;
			nchannel = Math.Min(numChannels,(numberRows*numberColumns));
			// Adjust cell x-axis margin, based on the number of columns.
			double rowmarg = cellColumnMargin/numberColumns;
			// Adjust cell y-axis margin, based on the number of rows.
			double colmarg = cellRowMargin/numberRows;
			// Create a temporary rectangle.
			Rectangle2D templabelrect= new Rectangle2D(0.0,0.0, 1.0, 1.0);
			// Calculate each cells width.
			double cellwidth = (1.0-rowmarg)/numberColumns-rowmarg;
			// Calculate each cells height.
			double cellheight=(1.0-colmarg)/numberRows-colmarg;
			// Loop through each annunciator cell.
			for ( int k = 0; k < nchannel; ++k)
			{
				// calculate the rectangle for this indicator cell.
				templabelrect = CalcAnnunciatorRect(k,cellwidth, cellheight);
				RTAnnunciator tempui = (RTAnnunciator)annunCellList[k];
				tempui.AnnunciatorRect = templabelrect;
				// Each cell gets its own shallow copy of the panel meter list on every draw, so
				// changes to the parent list reach the cells at the next redraw.
				tempui.PanelMeterList = (ArrayList)this.PanelMeterList.Clone();
				tempui.Frame3DEnable = frame3DEnable;
				tempui.SetResizeMultiplier(ResizeMultiplier);
				// Draw the annunciator cell.
				tempui.Draw(g2);
			}
		}


		/// <summary>
		/// Rebuilds every cell from the current channels, attributes and grid size. Channels beyond
		/// rows*columns get no cell.
		/// </summary>
		public void CreateMultiValueAnnunciator()
		{
			RTProcessVar RTV = null;
			int nchannel;
			nchannel = Math.Min(numChannels,(numberRows*numberColumns));
			// Adjust cell x-axis margin, based on the number of columns.
			double rowmarg = cellColumnMargin/numberColumns;
			// Adjust cell y-axis margin, based on the number of rows.
			double colmarg = cellRowMargin/numberRows;
			// Calculate each cells width.
			double cellwidth = (1.0-rowmarg)/numberColumns-rowmarg;
			// Calculate each cells height.
			double cellheight=(1.0-colmarg)/numberRows-colmarg;
			RTAnnunciator tempUI;
			Rectangle2D templabelrect= new Rectangle2D(0.0,0.0,1.0, 1.0);
			annunCellList.Clear();
			// Loop through each indicator cell.
			for ( int k = 0; k < nchannel; ++k)
			{
				// Get the current process variable data.
				RTV = GetRTProcessVar(k);
				// Calculate the rectangle for this indicator cell.
				templabelrect = CalcAnnunciatorRect(k,cellwidth, cellheight);
				// Create a indicator cell.
				tempUI = new RTAnnunciator(ChartObjScale, RTV, templabelrect, GetSegmentAttributes(k));
				tempUI.PanelMeterList = (ArrayList)this.PanelMeterList.Clone();
				tempUI.Frame3DEnable = frame3DEnable;
				annunCellList.Add(tempUI);
			}
		}

		public override void Draw(Graphics g2)
		{
			if (GetChartObjEnable() != RTConstants.ENABLE)
				return;
			if(ErrorCheck(RTConstants.NOERROR)!=RTConstants.NOERROR)
				return;
			PrePlot(g2);
			DrawRTMultiValueAnnunciator(g2, ThePath);
		}

		public override bool CalcNearestPoint(Point2D testpoint, 
			int nmode, NearestPointData nearestpoint)
		{
			bool retval = false;
			if (CheckIntersection(testpoint, nearestpoint))
			{
				retval = true;
			}
			return retval;
		}

		public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
		{
			bool retval = false;
			int nchannel;
			nchannel = Math.Min(numChannels,(numberRows*numberColumns));
			// The first cell that hits wins, and its index is reported as NearestGroupIndex.
			for ( int k = 0; k < nchannel; ++k)
			{
				RTAnnunciator tempUI = (RTAnnunciator)annunCellList[k];
				retval =tempUI.CheckIntersection(testpoint,np);
				if (retval)
				{
					np.NearestGroupIndex =k;
					break;
				}
			}
			return retval;
		}

		/// <summary>
		/// Zero rows or columns makes the margin and size divisions, and the modulo in
		/// CalcAnnunciatorRect, invalid.
		/// </summary>
		public int NumberRows
		{
			get
			{
				return numberRows;
			}
			set
			{
				numberRows = value;
			}
		}
		public int NumberColumns
		{
			get
			{
				return numberColumns;
			}
			set
			{
				numberColumns = value;
			}
		}
		public double CellRowMargin
		{
			get
			{
				return cellRowMargin;
			}
			set
			{
				cellRowMargin = value;
			}
		}
		public double CellColumnMargin
		{
			get
			{
				return cellColumnMargin;
			}
			set
			{
				cellColumnMargin = value;
			}
		}
		public bool Frame3DEnable
		{
			get
			{
				return frame3DEnable;
			}
			set
			{
				frame3DEnable = value;
			}
		}
		public RTAnnunciator GetAnnunCell(int value)
		{
			RTAnnunciator retval = null;
			if ((value >= 0) && (value < annunCellList.Count))
			{				
				retval = (RTAnnunciator)annunCellList[value];
			}
			return retval;
		}

		public RTMultiValueAnnunciator() : base()
		{
			InitDefaults();
			// Builds the cells right away, and again in every constructor, so Draw and
			// CheckIntersection can index annunCellList.
			CreateMultiValueAnnunciator();
		}

		public RTMultiValueAnnunciator(PhysicalCoordinates transform)
		{
			InitDefaults();
			SetChartObjScale(transform);
			CreateMultiValueAnnunciator();
		}

		public RTMultiValueAnnunciator(PhysicalCoordinates transform,
			RTProcessVar []datasource,
			ChartAttribute attrib
			)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetRTDataSource(datasource);
			InitSegmentAttributes(attrib, numChannels);
			// Widens the grid one column at a time, keeping the single row, until every channel
			// has a cell. For example, 5 channels give a 1×5 grid.
			do
			{
				if (numberRows*numberColumns < numChannels)
				{
					numberColumns++;
				}
			}
			while(numberRows*numberColumns < numChannels);

			CreateMultiValueAnnunciator();
		}

		public RTMultiValueAnnunciator(PhysicalCoordinates transform,
			RTProcessVar [] datasource,
			ChartAttribute [] attribs
			)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetRTDataSource(datasource);
			InitSegmentAttributes(attribs, numChannels);
			do
			{
				if (numberRows*numberColumns < numChannels)
				{
					numberColumns++;
				}
			}
			while(numberRows*numberColumns < numChannels);
			CreateMultiValueAnnunciator();
		}

		public RTMultiValueAnnunciator(PhysicalCoordinates transform,
			RTProcessVar []datasource,
			int numcols, int numrows,
			ChartAttribute [] attribs
			)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetRTDataSource(datasource);
			InitSegmentAttributes(attribs, numChannels);
			// Uses the caller's grid as given. If it holds fewer cells than there are channels,
			// the extra channels are not shown.
			numberColumns = numcols;
			numberRows = numrows;
			CreateMultiValueAnnunciator();
		}
		public RTMultiValueAnnunciator(PhysicalCoordinates transform,
			RTMultiProcessVar datasource,
			int numcols, int numrows,
			ChartAttribute [] attribs
			)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetRTDataSource(datasource.GetProcessVarArray());
			InitSegmentAttributes(attribs, numChannels);
			numberColumns = numcols;
			numberRows = numrows;
			CreateMultiValueAnnunciator();
		}

	}
}
