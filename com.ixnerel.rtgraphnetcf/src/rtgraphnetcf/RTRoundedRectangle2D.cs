/*
 * A chart object that stores a rectangle and a corner radius in chart coordinates and fills it as
 * a rounded rectangle. GetPath converts position, size and radius through ChartObjScale using the
 * object's position type. It then clamps the radius, normalises a negative height and builds the
 * outline from lines and arcs. Draw adds that outline to the shared ThePath, fills it with the
 * object's attributes and resets the path.
 */
namespace com.ixnerel.rtgraphnetcf
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using com.ixnerel.chart2dnetcf;

	public class RTRoundedRectangle2D : GraphObj
	{
		private Rectangle2D rect = new Rectangle2D();
		private double cornerRadius = 5;
		private void InitDefaults()
		{
			ChartObjType = 5360;
			ChartObjClipping = 1;
		}
		public override int ErrorCheck(int nerror)
		{
			// Only adds its own error when no earlier error has been reported. Both a missing
			// rectangle and a negative radius give code 2030.
			if(nerror == RTConstants.NOERROR)
			{
				if(rect == null)
					nerror = 2030;
				else if(cornerRadius < 0)
					nerror = 2030;
			}
			return base.ErrorCheck(nerror);
		}

		public void Copy(RTRoundedRectangle2D source)
		{
			if(source != null)
			{
				base.Copy(source);
				// Copies the coordinates into this object's own rectangle, so the two objects
				// never share one.
				if(this.rect != null)
					this.rect.Copy(source.rect);

				this.cornerRadius = source.cornerRadius;
			}
		}
		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <returns>a copy of the object</returns>
		public override object Clone()
		{
			// The constructor is given the current geometry and position type, and Copy then
			// brings over the remaining base state.
			RTRoundedRectangle2D t = new RTRoundedRectangle2D(GetChartObjScale(),
				rect.X, rect.Y, rect.Width, rect.Height, this.CornerRadius, GetPositionType());
			t.Copy(this);
			return t;
		}
		public RTRoundedRectangle2D()
		{
			InitDefaults();
		}
		public RTRoundedRectangle2D(PhysicalCoordinates transform,
			 double xx, double yy, double ww, double hh, double corner, int postype)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetRoundedRect(xx, yy, ww, hh, corner, postype);
		}
		public RTRoundedRectangle2D(PhysicalCoordinates transform, RTRoundedRectangle2D r, int postype)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetRoundedRect(r.X, r.Y, r.Width, r.Height, r.CornerRadius, postype);
		}
		public RTRoundedRectangle2D(PhysicalCoordinates transform, Rectangle2D r, double corner, int postype)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetRoundedRect(r.X, r.Y, r.Width, r.Height, corner, postype);
		}
		public RTRoundedRectangle2D(PhysicalCoordinates transform, RectangleF r, double corner, int postype)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetRoundedRect(r.X, r.Y, r.Width, r.Height, corner, postype);
		}
		public void SetRoundedRect(double xx, double yy, double ww, double hh, double corner, int postype)
		{
			this.rect.X = xx;
			this.rect.Y = yy;
			this.rect.Width = ww;
			this.rect.Height = hh;
			// Set through the property, so a negative corner becomes 0.
			this.CornerRadius = corner;
			SetPositionType(postype);
		}
		public GraphicsPath GetPath()
		{
			float x, y, width, height, radius, diameter;


			GraphicsPath path = new GraphicsPath();

			x = (float)rect.X;
			y = (float)rect.Y;
			width = (float)rect.Width;
			height = (float)rect.Height;

			Point2D pt = new Point2D(x, y);
			Dimension dim = new Dimension(width, height);
			Dimension dimrad = new Dimension(CornerRadius, CornerRadius);

			Point2D devpt = ChartObjScale.ConvertCoord(0, pt, GetPositionType());
			Dimension devdim = ChartObjScale.ConvertDimension(0, dim, GetPositionType());
			// Only the converted width of the radius square is used as the device radius.
			Dimension devrad = ChartObjScale.ConvertDimension(0, dimrad, GetPositionType());

			x = (float)devpt.X;
			y = (float)devpt.Y;
			width = (float)devdim.Width;
			height = (float)devdim.Height;
			radius = (float)devrad.Width;

			// Limits the radius to half the shorter side. For example, a 40 by 10 device rectangle
			// with radius 8 gets radius 5 and diameter 10.
			radius = Math.Min(radius, Math.Min(Math.Abs(width) / 2, Math.Abs(height) / 2));
			diameter = 2 * radius;

			// A negative height is flipped by moving y to the top edge, so the arcs below are laid
			// out with a positive height.
			if (height < 0)
			{
				y = y + height;
				height = -height;
			}

			// At one pixel or less, a plain rectangle is used instead of arcs.
			if (radius > 1)
			{
				// The path runs clockwise: the top edge, the top-right arc from 270 degrees, the
				// right edge, the bottom-right arc from 360, the bottom edge, the bottom-left arc
				// from 90, the left edge, and the top-left arc from 180.
				path.AddLine(x + radius, y, x + width - radius, y);
				path.AddArc(x + width - diameter, y, diameter, diameter, 270F, 90);
				path.AddLine(x + width, y + radius, x + width, y + height - radius);
				path.AddArc(x + width - diameter, y + height - diameter, diameter, diameter, 360F, 90);
				path.AddLine(x + width - radius, y + height, x + radius, y + height);
				path.AddArc(x, y + height - diameter, diameter, diameter, 90F, 90);
				path.AddLine(x, y + height - radius, x, y + radius);
				path.AddArc(x, y, diameter, diameter, 180F, 90F);
				path.CloseFigure();
			}
			else
			{
				path.AddRectangle(new RectangleF(x, y, width, height));
			}
			return path;
		}
		public double X
		{
			get { return rect.X; }
			set { rect.X = value; }
		}
		public double Y
		{
			get { return rect.Y; }
			set { rect.Y = value; }
		}
		public double Width
		{
			get { return rect.Width; }
			set { rect.Width = value; }
		}
		public double Height
		{
			get { return rect.Height; }
			set { rect.Height = value; }
		}
		public double CornerRadius
		{
			get { return cornerRadius; }
			// Negative values are clamped to 0.
			set { cornerRadius = Math.Max(0, value); }
		}
		public override bool CheckIntersection(Point2D testpoint,
			NearestPointData np)
		{
			return DefaultCheckIntersection(testpoint, np);
		}
		/// <summary>
		/// draws the rounded rectangle
		/// </summary>
		public override void Draw(Graphics g2)
		{

			if(ErrorCheck(RTConstants.NOERROR) != RTConstants.NOERROR)return;

			if(GetChartObjEnable() != RTConstants.ENABLE)return;

			PrePlot(g2);
			GraphicsPath path = GetPath();
			// The temporary path is appended to ThePath and then disposed, so only ThePath holds
			// the outline.
			ThePath.AddPath(path, false);
			path.Dispose();
			ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
			ChartObjScale.DrawFillPath(g2, ThePath);
			// Cleared after the fill so the next draw starts from an empty shared path.
			ThePath.Reset();
		}
	}
}
