using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
	/// <summary>
	/// Draws a simple filled shape: a rectangle, a rounded rectangle or an ellipse.
	/// </summary>
	public  class RTGenShape : GraphObj
	{
		private Rectangle2D shapeRect = new Rectangle2D(0.0, 0.0, 1.0, 1.0);
		private double cornerRadius = 1.0;
		/// <summary>
		/// Shape codes: 1 is a rectangle, 2 a rounded rectangle, 3 an ellipse; any other value is
		/// drawn as a rectangle.
		/// </summary>
		private int genShape = GS_RECT;
		private const int GS_ELLIPSE = 3;
		private const int GS_RECT = 1;
		private const int GS_ROUNDRECT = 2;

		/// <summary>
		/// Defaults to squaring the ellipse by shrinking its width to its height.
		/// </summary>
		private int aspectRatioCorrection = 2;

		/// <summary>
		/// Performs error checking on all of the RTGenShape properties. This function
		/// is also called internally in all the RTGenShape chart functions.
		/// </summary>
		public override int ErrorCheck(int nerror)
		{
			return base.ErrorCheck(nerror);
		}
		/// <summary>
		/// Copies the properties of the source object to this object.
		/// </summary>
		public void Copy(RTGenShape source)
		{
			if (source != null)
			{
				base.Copy(source);

				// Copies into this object's rectangle, so the two shapes keep separate rectangle
				// instances.
				if (shapeRect != null)
					shapeRect.Copy(source.shapeRect);

				cornerRadius = source.cornerRadius;
				genShape = source.genShape;
				aspectRatioCorrection = source.aspectRatioCorrection;
			}
		}

		private void InitDefaults()
		{
			ChartObjType = 5420;
		}
		/// <summary>
		/// Definition of virtual Clone function to return a new copy of a RTGenShape object.
		/// </summary>
		public override object Clone()
		{
			// Builds the copy from the current geometry, then Copy carries over the attributes and
			// the aspect correction.
			RTGenShape newobj = new RTGenShape(GetChartObjScale(),
				shapeRect.X, shapeRect.Y, shapeRect.Width, shapeRect.Height, CornerRadius, GenShape, GetPositionType());
			newobj.Copy(this);

			return newobj;

		}

		public void SetRoundedRect(double xx, double yy, double ww, double hh, double corner, int postype)
		{
			shapeRect.X = xx;
			shapeRect.Y = yy;
			shapeRect.Width = ww;
			shapeRect.Height = hh;
			CornerRadius = corner;
			genShape = GS_ROUNDRECT;
			SetPositionType(postype);
		}

		/// <summary>
		/// Constructor to create a RTGenShape.
		/// </summary>
		public RTGenShape()
		{
			InitDefaults();
		}
		public void SetShape(double xx, double yy, double ww, double hh, double corner, int shape, int postype)
		{
			shapeRect.X = xx;
			shapeRect.Y = yy;
			shapeRect.Width = ww;
			shapeRect.Height = hh;
			CornerRadius = corner;
			genShape = shape;
			SetPositionType(postype);
		}

		/// <summary>
		/// An alternate constructor to create a RTGenShape.
		/// </summary>
		public RTGenShape(PhysicalCoordinates transform,
			double xx, double yy,
			double ww, double hh,
			double corner, int shape, int postype)
		{
		   InitDefaults();
		   SetChartObjScale(transform);
		   SetShape(xx, yy, ww, hh, corner, shape, postype);
		   
		}

		/// <summary>
		/// An alternate constructor to create a RTGenShape.
		/// </summary>
		public RTGenShape(PhysicalCoordinates transform, Rectangle2D rect, double corner, int shape, int postype)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetShape(rect.X, rect.Y, rect.Width, rect.Height, corner, shape, postype);
		} 
		private GraphicsPath GetEllipsePath()
		{
			float xx, yy, ww, hh;

			GraphicsPath path = new GraphicsPath();
			xx = (float)this.shapeRect.X;
			yy = (float)this.shapeRect.Y;
			ww = (float)this.shapeRect.Width;
			hh = (float)this.shapeRect.Height;
			Point2D upperleft = new Point2D(xx, yy);
			Dimension size = new Dimension(ww, hh);
			Point2D ul_tf = ChartObjScale.ConvertCoord(0, upperleft, GetPositionType());
			Dimension size_tf = ChartObjScale.ConvertDimension(0, size, GetPositionType());
			xx = (float)ul_tf.X;
			yy = (float)ul_tf.Y;
			ww = (float)size_tf.Width;
			hh = (float)size_tf.Height;
		  
			// A negative converted height, which can come from a device y axis that points down,
			// or width, from a reversed x scale, is turned positive on the same rectangle.
			if (hh < 0)
			{
				yy += hh;
				hh = -hh;
			}
			if (ww < 0)
			{
				xx += ww;
				ww = -ww;
			}

			// Mode 1 sets the height to the width and recenters vertically. For a 40 by 60 box,
			// the height becomes 40 and y moves down by 10.
			if (aspectRatioCorrection == 1)
			{
				float newh;
				newh = (hh - ww);
				hh = ww;
				yy += ((0.5f) * newh);
			}
			else if (aspectRatioCorrection == 2)
			{
				float neww;
				neww = (ww - hh);
				ww = hh; 
				xx += ((0.5f) * neww);
			}
			path.AddEllipse(new System.Drawing.RectangleF(xx, yy, ww, hh));
			return path;
		}

	
		private GraphicsPath GetRectPath()
		{
			float xx, yy, ww, hh;

			GraphicsPath path = new GraphicsPath();
			xx = (float)this.shapeRect.X;
			yy = (float)this.shapeRect.Y;
			ww = (float)this.shapeRect.Width;
			hh = (float)this.shapeRect.Height;
			Point2D upperleft = new Point2D(xx, yy);
			Dimension size = new Dimension(ww, hh);
			Point2D ul_tf = ChartObjScale.ConvertCoord(0, upperleft, GetPositionType());
			Dimension size_tf = ChartObjScale.ConvertDimension(0, size, GetPositionType());
			xx = (float)ul_tf.X;
			yy = (float)ul_tf.Y;
			ww = (float)size_tf.Width;
			hh = (float)size_tf.Height;

			if (hh < 0)
			{
				yy += hh;
				hh = -hh;
			}
			if (ww < 0)
			{
				xx += ww;
				ww = -ww;
			}

			path.AddRectangle(new System.Drawing.RectangleF(xx, yy, ww, hh));
			return path;
		}

		private GraphicsPath GetRoundedRectPath()
		{
			float xx, yy, ww, hh, arcRadius, arcDiameter;

			GraphicsPath path = new GraphicsPath();
			xx = (float)this.shapeRect.X;
			yy = (float)this.shapeRect.Y;
			ww = (float)this.shapeRect.Width;
			hh = (float)this.shapeRect.Height;
			Point2D upperleft = new Point2D(xx, yy);
			Dimension size = new Dimension(ww, hh);
			Dimension cornrad = new Dimension(CornerRadius, CornerRadius);
			Point2D ul_tf = ChartObjScale.ConvertCoord(0, upperleft, GetPositionType());
			Dimension size_tf = ChartObjScale.ConvertDimension(0, size, GetPositionType());
			Dimension corn_tf = ChartObjScale.ConvertDimension(0, cornrad, GetPositionType());
			xx = (float)ul_tf.X;
			yy = (float)ul_tf.Y;
			ww = (float)size_tf.Width;
			hh = (float)size_tf.Height;
			arcRadius = (float)corn_tf.Width;
			// Caps the corner radius at half of the smaller side so the opposite arcs cannot
			// overlap. For a 30 by 10 box with a radius of 8, the radius becomes 5.
			arcRadius = System.Math.Min(arcRadius, System.Math.Min((System.Math.Abs(ww) / 2.0f), (System.Math.Abs(hh) / 2.0f)));
			arcDiameter = 2.0f * arcRadius;

			if (hh < 0)
			{
				yy += hh;
				hh = -hh;
			}

			if (ww < 0)
			{
				xx += ww;
				ww = -ww;
			}

			// Corners of one device unit or less are drawn as a plain rectangle, since an arc that
			// small would not be visible.
			if (arcRadius > 1.0f)
			{
				path.AddLine(xx + arcRadius, yy, xx + ww - arcRadius, yy);
				// The corners are traced clockwise: top-right from 270 degrees, then bottom-right,
				// bottom-left and top-left, each sweeping 90 degrees.
				path.AddArc(xx + ww - arcDiameter, yy, arcDiameter, arcDiameter, 270.0f, 90.0f);
				path.AddLine(xx + ww, yy + arcRadius, xx + ww, yy + hh - arcRadius);
				path.AddArc(xx + ww - arcDiameter, yy + hh - arcDiameter, arcDiameter, arcDiameter, 360.0f, 90.0f);
				path.AddLine(xx + ww - arcRadius, yy + hh, xx + arcRadius, yy + hh);
				path.AddArc(xx, yy + hh - arcDiameter, arcDiameter, arcDiameter, 90.0f, 90.0f);
				path.AddLine(xx, yy + hh - arcRadius, xx, yy + arcRadius);
				path.AddArc(xx, yy, arcDiameter, arcDiameter, 180.0f, 90.0f);
				path.CloseFigure();

			}
			else
			{
				path.AddRectangle(new System.Drawing.RectangleF(xx, yy, ww, hh));
			}
			return path;
		}

		/// <summary>
		/// The function generates a graphics path of the shape.
		/// </summary>
		public GraphicsPath GetPath()
		{
			int type = genShape;
			GraphicsPath path = null;

			// A rounded rectangle with a near-zero corner radius is drawn as a plain rectangle.
			if (type == GS_ROUNDRECT)
				if (CornerRadius <= .001)
					type = GS_RECT;
			switch(type)
			{
				default:
				case GS_RECT:
					path = GetRectPath();
					break;
				case GS_ROUNDRECT:
					path = GetRoundedRectPath();
					break;
				case GS_ELLIPSE:
					path = GetEllipsePath();
					break;
				
			}
			return path;
		}

		/// <summary>
		/// Determines whether or not the testpoint is over the RTGenShape object.
		/// The function will return TRUE if the testpoint is indeed over
		/// the RTGenShape and else FALSE.
		/// </summary>
		/// <param name="testpoint">
		/// A point2D that represents a position in the current
		/// co-ordinate system.
		/// </param>
		/// <param name="np">
		/// NearestPointData
		/// </param>
		/// <returns>
		/// Returns true if the testpoint is within this shapes region, else
		/// returns false.
		/// </returns>
		public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
		{
			return DefaultCheckIntersection(testpoint, np);
		}

		/// <summary>
		/// Draws the RTGenShape.
		/// </summary>
		public override void Draw(Graphics g2)
		{
			// perform error checking; if there is an error, draw nothing
			if (ErrorCheck(RTConstants.NOERROR) != RTConstants.NOERROR)
				return;
			if (GetChartObjEnable() != RTConstants.ENABLE)
				return;
			PrePlot(g2);   // Make any initializations


			GraphicsPath path = GetPath();

			// The shape is added to the shared path, which is cleared again after the fill so the
			// next draw starts empty.
			ThePath.AddPath(path, false);
			path.Dispose();
			ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
			if (GetChartObjEnable() == RTConstants.ENABLE)
			{
				ChartObjScale.DrawFillPath(g2,ThePath);
			}
			ThePath.Reset();
		}

		#region properties
		public Rectangle2D ShapeRect
		{
			get
			{
				return shapeRect;
			}
			set
			{
				shapeRect = value;
			}
		}
		public double X
		{
			get
			{
				return shapeRect.X;
			}
			set
			{
				shapeRect.X = value;
			}
		}
		public double Y
		{
			get
			{
				return shapeRect.Y;
			}
			set
			{
				shapeRect.Y = value;
			}
		}
		public double Width
		{
			get
			{
				return shapeRect.Width;
			}
			set
			{
				shapeRect.Width = value;
			}
		}
		public double Height
		{
			get
			{
				return shapeRect.Height;
			}
			set
			{
				shapeRect.Height = value;
			}
		}

		public double CornerRadius
		{
			get
			{
				return cornerRadius;
			}
			set
			{
				// Negative radii are stored as zero.
				cornerRadius = Math.Max(0.0, value);
			}
		}

		public int GenShape
		{
			get
			{
				return genShape;
			}
			set
			{
				genShape = value;
			}
		}


		/// <summary>
		/// Correct the shape of an ellipse due to an unequal X/Y scale in the
		/// coordinate frame. The frame will appear stretched if the X/Y scales are not equal.
		/// If the value is 1, the height will be resized to match the width
		/// to make it appear more square. If the value is 2 (default), the width will be resized
		/// to match the height to make it appear more square.
		/// </summary>
		public int AspectRatioCorrection
		{
			get
			{
				return aspectRatioCorrection;
			}
			set
			{
				aspectRatioCorrection = value;
			}
		}
		#endregion
	}
}
