/*
 * Paints rounded rectangles onto a Graphics surface, either as a plain outline or as a
 * gradient-filled shape with a drawn border. The outline path joins four quarter-circle point
 * lists, one per corner, clockwise into one polygon and strokes it. The filled path paints a
 * gradient strip into a small bitmap, tiles it through a TextureBrush, fills a body polygon with
 * square notches at the rounded corners, then fills one quarter-disc wedge per notch. It then
 * draws the border as four straight edges plus one arc outline or arc band per rounded corner.
 * CornerFlags picks the rounded corners, and an unset corner gets a square vertex instead. The
 * filled path sizes every notch, wedge and edge end from one cornerSize, and its brush and bitmap
 * are shared by the body and corner fills and disposed at the end of that method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EvreRex.Common.Drawing;

internal static partial class RoundedBorderPainter
{
    /// <summary>
    /// Rounds all four corners and strokes the outline; the radius is used as given, with no
    /// clamping to the size of bounds.
    /// </summary>
    internal static void DrawRoundedBorder(Graphics graphics, Rectangle bounds, int radius, System.Drawing.Color color, float width)
    {
        CornerFlags corners = CornerFlags.TopLeft | CornerFlags.TopRight | CornerFlags.BottomLeft | CornerFlags.BottomRight;
        RoundedBorderPainter.DrawRoundedBorderWithCorners(graphics, bounds, radius, corners, color, width);
    }

    /// <summary>
    /// Collects the outline clockwise from the top-left. Each rounded corner contributes radius + 1
    /// arc points for a non-negative radius, and each square corner contributes one vertex, so
    /// DrawPolygon's closing segment joins the bottom-left back to the start. Each arc's origin is
    /// the top-left of a radius-by-radius square in its corner. For example, bounds (10, 10, 100,
    /// 40) with radius 8 puts the bottom-right arc's origin at (102, 42).
    /// </summary>
    internal static void DrawRoundedBorderWithCorners(Graphics graphics, Rectangle bounds, int radius, CornerFlags corners, System.Drawing.Color color, float width)
    {
        List<Point> points = new List<Point>();
        if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
        {
            List<Point> topLeft = RoundedBorderPainter.GetTopLeftArc(new Point(bounds.X, bounds.Y), radius);
            points.AddRange(topLeft);
        }
        else
        {
            points.Add(new Point(bounds.X, bounds.Y));
        }

        if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
        {
            // The top-right arc begins on the top edge, so the straight top edge is the segment
            // from the previous corner's last point to this arc's first point.
            List<Point> topRight = RoundedBorderPainter.GetTopRightArc(new Point(bounds.X + bounds.Width - radius, bounds.Y), radius);
            points.AddRange(topRight);
        }
        else
        {
            points.Add(new Point(bounds.X + bounds.Width, bounds.Y));
        }

        if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
        {
            List<Point> bottomRight = RoundedBorderPainter.GetBottomRightArc(new Point(bounds.X + bounds.Width - radius, bounds.Y + bounds.Height - radius), radius);
            points.AddRange(bottomRight);
        }
        else
        {
            points.Add(new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height));
        }

        if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
        {
            List<Point> bottomLeft = RoundedBorderPainter.GetBottomLeftArc(new Point(bounds.X, bounds.Y + bounds.Height - radius), radius);
            points.AddRange(bottomLeft);
        }
        else
        {
            points.Add(new Point(bounds.X, bounds.Y + bounds.Height));
        }

        Point[] polygon = points.ToArray();
        using (Pen pen = new Pen(color, width))
        {
            graphics.DrawPolygon(pen, polygon);
        }
    }

    /// <summary>
    /// Fills and borders a shape with all four corners rounded and the gradient running vertically.
    /// </summary>
    internal static void DrawInkRoundedBorder(Graphics graphics, Rectangle bounds, int radius, InkColor ink, System.Drawing.Color borderColor, float borderWidth)
    {
        CornerFlags corners = CornerFlags.TopLeft | CornerFlags.TopRight | CornerFlags.BottomLeft | CornerFlags.BottomRight;
        Gradients.GradientDirection direction = Gradients.GradientDirection.Vertical;
        RoundedBorderPainter.DrawTexturedRoundedBorder(graphics, bounds, radius, corners, ink, borderColor, borderWidth, direction);
    }

    /// <summary>
    /// Same as DrawInkRoundedBorder, except that the caller chooses the gradient direction.
    /// </summary>
    internal static void DrawInkRoundedBorderWithDirection(Graphics graphics, Rectangle bounds, int radius, InkColor ink, System.Drawing.Color borderColor, float borderWidth, Gradients.GradientDirection direction)
    {
        CornerFlags corners = CornerFlags.TopLeft | CornerFlags.TopRight | CornerFlags.BottomLeft | CornerFlags.BottomRight;
        RoundedBorderPainter.DrawTexturedRoundedBorder(graphics, bounds, radius, corners, ink, borderColor, borderWidth, direction);
    }

    /// <summary>
    /// Draws in a fixed order: the gradient body, then each corner wedge with its arc border, then
    /// the straight border edges, so the edges land on top of the fills. bounds is the outer box
    /// for the polygon, the corners and the border; only the texture geometry uses the inset
    /// fillBounds.
    /// </summary>
    internal static void DrawTexturedRoundedBorder(Graphics graphics, Rectangle bounds, int radius, CornerFlags corners, InkColor ink, System.Drawing.Color borderColor, float borderWidth, Gradients.GradientDirection direction)
    {
        Rectangle fillBounds = bounds;
        // For widths above one pixel the gradient area is inset by the truncated border width. For
        // example, width 3 on (0, 0, 50, 20) gives (3, 3, 44, 15), because the height loses one
        // pixel less than the width does.
        if (borderWidth > 1f)
        {
            fillBounds.X = fillBounds.X + (int)borderWidth;
            fillBounds.Y = fillBounds.Y + (int)borderWidth;
            fillBounds.Width = fillBounds.Width - (int)(2f * borderWidth);
            fillBounds.Height = fillBounds.Height - ((int)(2f * borderWidth) - 1);
        }

        // The texture is a one-pixel strip across the gradient: 1 x fillBounds.Height for Vertical
        // and fillBounds.Width x 1 for Horizontal. A direction that is neither gives a full-size
        // texture. Bitmap rejects a zero or negative size, so fillBounds must keep a positive
        // extent.
        int textureWidth = direction == Gradients.GradientDirection.Vertical ? 1 : fillBounds.Width;
        int textureHeight = direction == Gradients.GradientDirection.Horizontal ? 1 : fillBounds.Height;
        int diameter = 2 * radius;
        int cornerSize = radius;
        // The corner size is limited to half of the smaller side, so that opposite corners never
        // overlap. For example, radius 20 on a 100x30 box gives a corner size of 15.
        if (diameter > bounds.Height)
        {
            cornerSize = bounds.Height / 2;
        }

        if (diameter > bounds.Width)
        {
            cornerSize = Math.Min(cornerSize, bounds.Width / 2);
        }

        // textureGraphics draws into this bitmap. Both are disposed at the end of the method,
        // after the brush built from the bitmap.
        Bitmap texture = new Bitmap(textureWidth, textureHeight);
        Graphics textureGraphics = Graphics.FromImage(texture);
        bool skipFill = false;
        Gradients.GradientDirection tileDirection;
        // The fill helpers know only two layouts, so every direction other than Horizontal is
        // painted as a vertical strip.
        if (direction == Gradients.GradientDirection.Horizontal)
        {
            tileDirection = Gradients.GradientDirection.Horizontal;
        }
        else
        {
            tileDirection = Gradients.GradientDirection.Vertical;
        }

        // Chooses the gradient from which ink colours are set. If Color2 and Color3 are both set,
        // four colours are used; otherwise, if Color1 and Color4 are both set, two are used. In
        // any other case the body and the corner wedges stay unfilled, while the border is still
        // drawn.
        if (!System.Drawing.Color.Empty.Equals(ink.Color2) && !System.Drawing.Color.Empty.Equals(ink.Color3))
        {
            RoundedBorderPainter.FillFourColorGradient(textureGraphics, fillBounds, ink, tileDirection);
        }
        else if (!System.Drawing.Color.Empty.Equals(ink.Color1) && !System.Drawing.Color.Empty.Equals(ink.Color4))
        {
            RoundedBorderPainter.FillTwoColorGradient(textureGraphics, fillBounds, ink, tileDirection);
        }
        else
        {
            skipFill = true;
        }

        // TextureBrush tiles its image by default, anchored at the surface origin. The strip
        // therefore repeats along the flat axis and wraps every texture length along the gradient
        // axis. The fill helpers offset the gradient so that a tile starts at fillBounds' top or
        // left edge.
        TextureBrush brush = new TextureBrush(texture);
        List<Point> polygon = new List<Point>();
        // Point is a struct, so each Add stores a copy, and this one variable is reused for every
        // vertex here and in the border pass.
        Point point = default(Point);
        // Body polygon, clockwise. A rounded corner adds three vertices that cut a cornerSize
        // square notch out of the rectangle, and the corner fillers later cover that notch with a
        // quarter disc. A square corner adds the rectangle's own vertex. With cornerSize 15 at (0,
        // 0), the top-left notch is (0, 15), (15, 15), (15, 0).
        if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
        {
            point.X = bounds.X;
            point.Y = bounds.Y + cornerSize;
            polygon.Add(point);
            point.X = bounds.X + cornerSize;
            point.Y = bounds.Y + cornerSize;
            polygon.Add(point);
            point.X = bounds.X + cornerSize;
            point.Y = bounds.Y;
            polygon.Add(point);
        }
        else
        {
            polygon.Add(new Point(bounds.X, bounds.Y));
        }

        if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
        {
            point.X = bounds.X + bounds.Width - cornerSize;
            point.Y = bounds.Y;
            polygon.Add(point);
            point.X = bounds.X + bounds.Width - cornerSize;
            point.Y = bounds.Y + cornerSize;
            polygon.Add(point);
            point.X = bounds.X + bounds.Width;
            point.Y = bounds.Y + cornerSize;
            polygon.Add(point);
        }
        else
        {
            polygon.Add(new Point(bounds.X + bounds.Width, bounds.Y));
        }

        if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
        {
            point.X = bounds.X + bounds.Width;
            point.Y = bounds.Y + bounds.Height - cornerSize;
            polygon.Add(point);
            point.X = bounds.X + bounds.Width - cornerSize;
            point.Y = bounds.Y + bounds.Height - cornerSize;
            polygon.Add(point);
            point.X = bounds.X + bounds.Width - cornerSize;
            point.Y = bounds.Y + bounds.Height;
            polygon.Add(point);
        }
        else
        {
            polygon.Add(new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height));
        }

        if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
        {
            point.X = bounds.X + cornerSize;
            point.Y = bounds.Y + bounds.Height;
            polygon.Add(point);
            point.X = bounds.X + cornerSize;
            point.Y = bounds.Y + bounds.Height - cornerSize;
            polygon.Add(point);
            point.X = bounds.X;
            point.Y = bounds.Y + bounds.Height - cornerSize;
            polygon.Add(point);
        }
        else
        {
            polygon.Add(new Point(bounds.X, bounds.Y + bounds.Height));
        }

        Point[] polygonPoints = polygon.ToArray();
        if (!skipFill)
        {
            graphics.FillPolygon(brush, polygonPoints);
        }

        // Each corner filler gets the same cornerSize square that the body polygon left open. It
        // is called even when skipFill is set, because it also draws that corner's arc border.
        if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
        {
            RoundedBorderPainter.FillTopLeftCorner(graphics, new Rectangle(bounds.X, bounds.Y, cornerSize, cornerSize), brush, borderColor, borderWidth, skipFill);
        }

        if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
        {
            RoundedBorderPainter.FillTopRightCorner(graphics, new Rectangle(bounds.X + bounds.Width - cornerSize, bounds.Y, cornerSize, cornerSize), brush, borderColor, borderWidth, skipFill);
        }

        if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
        {
            RoundedBorderPainter.FillBottomRightCorner(graphics, new Rectangle(bounds.X + bounds.Width - cornerSize, bounds.Y + bounds.Height - cornerSize, cornerSize, cornerSize), brush, borderColor, borderWidth, skipFill);
        }

        if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
        {
            RoundedBorderPainter.FillBottomLeftCorner(graphics, new Rectangle(bounds.X, bounds.Y + bounds.Height - cornerSize, cornerSize, cornerSize), brush, borderColor, borderWidth, skipFill);
        }

        if (!System.Drawing.Color.Transparent.Equals(borderColor) && !System.Drawing.Color.Empty.Equals(borderColor))
        {
            // halfWidth offsets the stroke inward on the top and left edges, and innerOffset is
            // one pixel less for even widths, falling back to halfWidth when it would go negative.
            // Width 4 gives 2 and 1, width 3 gives 1 and 1, width 2 gives 1 and 0, and width 0
            // gives 0 and 0.
            int halfWidth = (int)(borderWidth / 2f);
            int innerOffset = borderWidth % 2f == 0f ? halfWidth - 1 : halfWidth;
            if (innerOffset < 0)
            {
                innerOffset = halfWidth;
            }

            using (Pen pen = new Pen(borderColor, borderWidth))
            {
                // The list is reused as pairs of endpoints, one pair per straight edge, in the
                // order top, right, bottom, left. Each corner block adds the end of one edge and
                // the start of the next. The top-left block is split into a start point here and
                // an end point last, so the list holds eight points for every flag combination.
                polygon.Clear();
                int i;
                Point start, end;
                if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
                {
                    point.X = bounds.X + cornerSize;
                    point.Y = bounds.Y + halfWidth;
                    polygon.Add(point);
                }
                else
                {
                    polygon.Add(new Point(bounds.X, bounds.Y + halfWidth));
                }

                // The top edge ends at the top-right notch, cornerSize from the right side, and
                // the right edge starts innerOffset inside the right side at the notch's lower
                // edge.
                if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
                {
                    point.X = bounds.X + bounds.Width - cornerSize;
                    point.Y = bounds.Y + halfWidth;
                    polygon.Add(point);
                    point.X = bounds.X + bounds.Width - innerOffset;
                    point.Y = bounds.Y + cornerSize;
                    polygon.Add(point);
                }
                else
                {
                    // For a square top-right corner, the top edge runs to halfWidth short of the
                    // right side, and the right edge starts in that same column, innerOffset below
                    // the top.
                    polygon.Add(new Point(bounds.X + bounds.Width - halfWidth, bounds.Y + halfWidth));
                    polygon.Add(new Point(bounds.X + bounds.Width - halfWidth, bounds.Y + innerOffset));
                }

                if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
                {
                    point.X = bounds.X + bounds.Width - innerOffset;
                    point.Y = bounds.Y + bounds.Height - cornerSize;
                    polygon.Add(point);
                    point.X = bounds.X + bounds.Width - cornerSize;
                    point.Y = bounds.Y + bounds.Height - innerOffset;
                    polygon.Add(point);
                }
                else
                {
                    // The right edge runs down to the bottom, the bottom edge starts at the right.
                    polygon.Add(new Point(bounds.X + bounds.Width - innerOffset, bounds.Y + bounds.Height));
                    polygon.Add(new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height - innerOffset));
                }

                if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
                {
                    point.X = bounds.X + cornerSize;
                    point.Y = bounds.Y + bounds.Height - innerOffset;
                    polygon.Add(point);
                    // The left edge's lower end sits two pixels below the top of the bottom-left
                    // notch, that is, cornerSize - 2 above the bottom.
                    point.X = bounds.X + halfWidth;
                    point.Y = bounds.Y + bounds.Height - cornerSize + 2;
                    polygon.Add(point);
                }
                else
                {
                    // The bottom edge runs to the left, the left edge starts at the bottom.
                    polygon.Add(new Point(bounds.X, bounds.Y + bounds.Height - innerOffset));
                    polygon.Add(new Point(bounds.X + halfWidth, bounds.Y + bounds.Height));
                }

                // The left edge ends at the top-left notch, or at the very top for a square
                // corner, which completes the fourth pair.
                if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
                {
                    point.X = bounds.X + halfWidth;
                    point.Y = bounds.Y + cornerSize;
                    polygon.Add(point);
                }
                else
                {
                    polygon.Add(new Point(bounds.X + halfWidth, bounds.Y));
                }

                // Points are drawn pair by pair, (0,1), (2,3), (4,5), (6,7), rather than as one
                // polyline, so the curves between the edges come only from the corner fillers.
                for (i = 0; i < polygon.Count / 2; i++)
                {
                    start = polygon[i * 2];
                    end = polygon[(i * 2) + 1];
                    graphics.DrawLine(pen, start.X, start.Y, end.X, end.Y);
                }
            }
        }

        // Releases the brush before the bitmap it was built from, and the bitmap's Graphics before
        // the bitmap.
        brush.Dispose();
        brush = null;
        textureGraphics.Dispose();
        texture.Dispose();
    }

    /// <summary>
    /// Paints the texture so that, once it is tiled from the surface origin, the gradient starts at
    /// the top (vertical) or left (horizontal) edge of bounds. It fills one gradient length ending
    /// at the wrap offset and a second one starting there. For example, vertical with Y 25 and
    /// Height 10 gives offset 5, so the fills cover rows -5..4 and 5..14, and surface row 25 maps
    /// to texture row 5, the first gradient row.
    /// </summary>
    private static void FillTwoColorGradient(Graphics graphics, Rectangle bounds, InkColor ink, Gradients.GradientDirection direction)
    {
        Rectangle area;
        if (direction == Gradients.GradientDirection.Vertical)
        {
            int offsetY = bounds.Y % bounds.Height;
            area = new Rectangle(0, -bounds.Height + offsetY, bounds.Width, bounds.Height);
        }
        else
        {
            int offsetX = bounds.X % bounds.Width;
            area = new Rectangle(-bounds.Width + offsetX, 0, bounds.Width, bounds.Height);
        }

        // The same Color1 and Color4 pair is painted twice, and only the area moves between the
        // calls.
        Gradients.Fill(graphics, area, ink.Color1, ink.Color4, direction);
        if (direction == Gradients.GradientDirection.Vertical)
        {
            area.Offset(0, bounds.Height);
        }
        else
        {
            area.Offset(bounds.Width, 0);
        }

        Gradients.Fill(graphics, area, ink.Color1, ink.Color4, direction);
    }

    /// <summary>
    /// Dispatches on the tile direction only; both helpers lay out the four colours the same way.
    /// </summary>
    private static void FillFourColorGradient(Graphics graphics, Rectangle bounds, InkColor ink, Gradients.GradientDirection direction)
    {
        if (direction == Gradients.GradientDirection.Vertical)
        {
            RoundedBorderPainter.FillFourColorVertical(graphics, bounds, ink, direction);
            return;
        }

        RoundedBorderPainter.FillFourColorHorizontal(graphics, bounds, ink, direction);
    }

    /// <summary>
    /// Splits the gradient length into a first half running Color1 to Color2 and a rest running
    /// Color3 to Color4. It paints that pair twice, as the two-colour fill does, so the texture is
    /// covered on both sides of the wrap offset. Width 11 gives halves of 5 and 6 columns, filled
    /// from -11 + offset in the order 5, 6, 5, 6.
    /// </summary>
    private static void FillFourColorHorizontal(Graphics graphics, Rectangle bounds, InkColor ink, Gradients.GradientDirection direction)
    {
        int offsetX = bounds.X % bounds.Width;
        int firstHalf = bounds.Width / 2;
        int secondHalf = bounds.Width - firstHalf;
        Rectangle area = new Rectangle(-bounds.Width + offsetX, 0, firstHalf, bounds.Height);
        Gradients.Fill(graphics, area, ink.Color1, ink.Color2, direction);
        area.Offset(firstHalf, 0);
        area.Width = secondHalf;
        Gradients.Fill(graphics, area, ink.Color3, ink.Color4, direction);
        area.Offset(secondHalf, 0);
        area.Width = firstHalf;
        Gradients.Fill(graphics, area, ink.Color1, ink.Color2, direction);
        area.Offset(firstHalf, 0);
        area.Width = secondHalf;
        Gradients.Fill(graphics, area, ink.Color3, ink.Color4, direction);
    }

    /// <summary>
    /// Vertical counterpart of the horizontal four-colour fill. It steps along Y with heights
    /// firstHalf and secondHalf from -Height + offset.
    /// </summary>
    private static void FillFourColorVertical(Graphics graphics, Rectangle bounds, InkColor ink, Gradients.GradientDirection direction)
    {
        int offsetY = bounds.Y % bounds.Height;
        int firstHalf = bounds.Height / 2;
        int secondHalf = bounds.Height - firstHalf;
        Rectangle area = new Rectangle(0, -bounds.Height + offsetY, bounds.Width, firstHalf);
        Gradients.Fill(graphics, area, ink.Color1, ink.Color2, direction);
        area.Offset(0, firstHalf);
        area.Height = secondHalf;
        Gradients.Fill(graphics, area, ink.Color3, ink.Color4, direction);
        area.Offset(0, secondHalf);
        area.Height = firstHalf;
        Gradients.Fill(graphics, area, ink.Color1, ink.Color2, direction);
        area.Offset(0, firstHalf);
        area.Height = secondHalf;
        Gradients.Fill(graphics, area, ink.Color3, ink.Color4, direction);
    }

    /// <summary>
    /// Returns radius + 1 points for x = 0..radius, each at height round(sqrt(r² - x²)). They run
    /// from the origin on the top edge down to (origin.X + radius, origin.Y + radius). Radius 3
    /// gives (0, 0), (1, 0), (2, 1), (3, 3) relative to the origin.
    /// </summary>
    private static List<Point> GetTopRightArc(Point origin, int radius)
    {
        List<Point> points = new List<Point>();
        Point point;
        point = default(Point);
        int x;
        for (x = 0; x <= radius; x++)
        {
            int height;

            height = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (x * x))), 0);
            point.X = x + origin.X;
            point.Y = (radius - height) + origin.Y;
            points.Add(point);
        }

        return points;
    }

    /// <summary>
    /// Measures the height from the right end of the square, so the arc runs from (origin.X,
    /// origin.Y + radius) up to (origin.X + radius, origin.Y). Radius 3 gives (0, 3), (1, 1), (2,
    /// 0), (3, 0) relative to the origin.
    /// </summary>
    private static List<Point> GetTopLeftArc(Point origin, int radius)
    {
        List<Point> points = new List<Point>();
        Point point;
        point = default(Point);
        {
            int height;
            int x = 0;
            while (x <= radius)
            {
                int distance = radius - x;
                height = (int)Math.Round(Math.Sqrt((double)(radius * radius) - (distance * distance)), 0);
                point.X = x + origin.X;
                point.Y = (radius - height) + origin.Y;
                points.Add(point);
                x = x + 1;
            }
        }

        return points;
    }

    /// <summary>
    /// Steps x down from radius, so the arc runs from the right side at the origin's row down to
    /// (origin.X, origin.Y + radius). Radius 3 gives (3, 0), (2, 2), (1, 3), (0, 3) relative to the
    /// origin.
    /// </summary>
    private static List<Point> GetBottomRightArc(Point origin, int radius)
    {
        List<Point> points = new List<Point>();
        Point point;
        point = default(Point);
        {
            int height;
            int x = radius;
            while (x >= 0)
            {
                height = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (x * x))), 0);
                point.X = x + origin.X;
                point.Y = height + origin.Y;
                points.Add(point);
                x = x + -1;
            }
        }

        return points;
    }

    /// <summary>
    /// Steps x down and measures from the right end, so the arc runs from (origin.X + radius,
    /// origin.Y + radius) up to the origin. Radius 3 gives (3, 3), (2, 3), (1, 2), (0, 0).
    /// </summary>
    private static List<Point> GetBottomLeftArc(Point origin, int radius)
    {
        List<Point> points = new List<Point>();
        Point point;
        point = default(Point);
        {
            int height;
            int x = radius;
            while (x >= 0)
            {
                int distance = radius - x;
                height = (int)Math.Round(Math.Sqrt((double)(radius * radius) - (distance * distance)), 0);
                point.X = x + origin.X;
                point.Y = height + origin.Y;
                points.Add(point);
                x = x + -1;
            }
        }

        return points;
    }

    /// <summary>
    /// Works in three steps. It fills a quarter-disc wedge with the shared texture brush, turns the
    /// wedge's arc into a thin outline, and, for widths above one pixel, replaces that outline with
    /// a filled band between the outer arc and an arc penWidth smaller. The radius is the smaller
    /// side of bounds, which is the cornerSize square when the caller is DrawTexturedRoundedBorder.
    /// </summary>
    private static void FillTopLeftCorner(Graphics graphics, Rectangle bounds, TextureBrush brush, System.Drawing.Color borderColor, float borderWidth, bool skipFill)
    {
        List<Point> points = new List<Point>();
        int radius;
        if (bounds.Height <= bounds.Width)
        {
            radius = bounds.Height;
        }
        else
        {
            radius = bounds.Width;
        }

        Point point;
        point = default(Point);
        int x;
        // The arc runs from (bounds.X, bounds.Y + radius) up to (bounds.X + radius, bounds.Y) and
        // is centred on the square's bottom-right corner. Appending that centre closes the wedge.
        // Radius 4 gives (0, 4), (1, 1), (2, 1), (3, 0), (4, 0) relative to bounds.
        for (x = -radius; x <= 0; x++)
        {
            int offset;

            point.X = bounds.X + x + radius;
            offset = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (x * x))));
            point.Y = bounds.Y + radius - offset;
            points.Add(point);
        }

        point.X = bounds.X + radius;
        point.Y = bounds.Y + radius;
        points.Add(point);
        Point[] polygon = points.ToArray();
        if (!skipFill)
        {
            graphics.FillPolygon(brush, polygon);
        }

        // For the thin outline, the centre is dropped and a point one pixel above the arc's start
        // is prepended, so the stroke begins at (bounds.X, bounds.Y + radius - 1).
        Point first = points[0];
        first.Y -= 1;
        points.Insert(0, first);
        points.RemoveAt(points.Count - 1);
        polygon = points.ToArray();
        if (!System.Drawing.Color.Transparent.Equals(borderColor))
        {
            if (borderWidth > 1f)
            {
                points.Clear();
                // Rounds the width to whole pixels. Math.Round rounds halves to even, so 2.5 gives
                // 2 and 3.5 gives 4.
                int penWidth = (int)Math.Round((double)borderWidth);
                int shift = 1;

                int outer;
                for (outer = -radius; outer <= 0; outer++)
                {
                    // The outer arc is the wedge arc moved one pixel left, running from (bounds.X
                    // - 1, bounds.Y + radius) to (bounds.X + radius - 1, bounds.Y).
                    point.X = bounds.X + outer + radius - shift;
                    var offset = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (outer * outer))));
                    point.Y = bounds.Y + radius - offset;
                    points.Add(point);
                }

                // These two vertices step one pixel right and then penWidth down from the outer
                // arc's end, reaching (bounds.X + radius, bounds.Y + penWidth).
                point.Offset(1, 0);
                points.Add(point);
                point.Offset(0, penWidth);
                points.Add(point);
                // The inner arc's radius is penWidth smaller and is clamped to zero, so a border
                // wider than the corner shrinks the inner arc to a single point. Radius 10 with
                // width 3 gives an inner radius of 7.
                radius = radius - penWidth;
                if (radius < 0)
                {
                    radius = 0;
                }

                int inner;
                // Walks the inner arc backwards, so the polygon closes toward the outer arc's
                // start along the bottom. For radius ≥ penWidth it runs from (bounds.X + radius -
                // 1, bounds.Y + penWidth) to (bounds.X + penWidth - 1, bounds.Y + radius). Here x
                // is reused to hold the inner arc's offset.
                for (inner = 0; inner >= -radius; inner--)
                {
                    point.X = bounds.X + penWidth + inner + radius - shift;
                    x = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (inner * inner))));
                    point.Y = bounds.Y + penWidth + radius - x;
                    points.Add(point);
                }

                polygon = points.ToArray();
                using (SolidBrush fill = new SolidBrush(borderColor))
                {
                    graphics.FillPolygon(fill, polygon);
                }
            }
            else
            {
                // At one pixel or less, the outline built above is stroked directly with a pen of
                // the given width.
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    graphics.DrawLines(pen, polygon);
                }
            }
        }
    }

    /// <summary>
    /// Same three steps as the top-left filler, mirrored. The wedge is centred on the square's
    /// bottom-left corner, and its arc runs from (bounds.X + radius, bounds.Y + radius) up to
    /// (bounds.X, bounds.Y).
    /// </summary>
    private static void FillTopRightCorner(Graphics graphics, Rectangle bounds, TextureBrush brush, System.Drawing.Color borderColor, float borderWidth, bool skipFill)
    {
        List<Point> points = new List<Point>();
        int radius;
        if (bounds.Height <= bounds.Width)
        {
            radius = bounds.Height;
        }
        else
        {
            radius = bounds.Width;
        }

        Point point;
        point = default(Point);
        int x;
        for (x = radius; x >= 0; x--)
        {
            int offset;

            point.X = bounds.X + x;
            offset = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (x * x))));
            point.Y = bounds.Y + radius - offset;
            points.Add(point);
        }

        point.X = bounds.X;
        point.Y = bounds.Y + radius;
        points.Add(point);
        Point[] polygon = points.ToArray();
        if (!skipFill)
        {
            graphics.FillPolygon(brush, polygon);
        }

        // The thin outline drops the centre and extends the arc's top end one pixel left, to
        // (bounds.X - 1, bounds.Y). This edits the array, not the points list.
        points.RemoveAt(points.Count - 1);
        polygon = points.ToArray();
        polygon[polygon.Length - 1].X -= 1;
        if (!System.Drawing.Color.Transparent.Equals(borderColor))
        {
            if (borderWidth > 1f)
            {
                points.Clear();
                int penWidth = (int)Math.Round((double)borderWidth);
                int shift = 1;

                int outer;
                // The outer arc is moved one pixel right, running from (bounds.X + radius + 1,
                // bounds.Y + radius) to (bounds.X + 1, bounds.Y).
                for (outer = radius; outer >= 0; outer--)
                {
                    point.X = bounds.X + outer + shift;
                    var offset = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (outer * outer))));
                    point.Y = bounds.Y + radius - offset;
                    points.Add(point);
                }

                // Steps one pixel left and then penWidth down, to (bounds.X, bounds.Y + penWidth),
                // before the inner arc.
                point.Offset(-1, 0);
                points.Add(point);
                point.Offset(0, penWidth);
                points.Add(point);
                radius = radius - penWidth;
                if (radius < 0)
                {
                    radius = 0;
                }

                int inner;
                // For radius ≥ penWidth, the inner arc runs from (bounds.X + 1, bounds.Y +
                // penWidth) out to (bounds.X + radius - penWidth + 1, bounds.Y + radius), and the
                // polygon closes back to the outer arc's start. x holds the offset.
                for (inner = 0; inner <= radius; inner++)
                {
                    point.X = bounds.X + inner + shift;
                    x = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (inner * inner))));
                    point.Y = bounds.Y + penWidth + radius - x;
                    points.Add(point);
                }

                polygon = points.ToArray();
                using (SolidBrush fill = new SolidBrush(borderColor))
                {
                    graphics.FillPolygon(fill, polygon);
                }
            }
            else
            {
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    graphics.DrawLines(pen, polygon);
                }
            }
        }
    }

    /// <summary>
    /// The wedge is centred on the square's top-left corner. Its arc runs from the right side at
    /// the top, (bounds.X + radius, bounds.Y), down to (bounds.X, bounds.Y + radius) on the bottom
    /// edge.
    /// </summary>
    private static void FillBottomRightCorner(Graphics graphics, Rectangle bounds, TextureBrush brush, System.Drawing.Color borderColor, float borderWidth, bool skipFill)
    {
        List<Point> points = new List<Point>();
        int radius;
        if (bounds.Height <= bounds.Width)
        {
            radius = bounds.Height;
        }
        else
        {
            radius = bounds.Width;
        }

        Point point;
        point = default(Point);
        int x;
        for (x = -radius; x <= 0; x++)
        {
            int offset;

            point.X = bounds.X - x;
            offset = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (x * x))));
            point.Y = bounds.Y + offset;
            points.Add(point);
        }

        point.X = bounds.X;
        point.Y = bounds.Y;
        points.Add(point);
        Point[] polygon = points.ToArray();
        if (!skipFill)
        {
            graphics.FillPolygon(brush, polygon);
        }

        // With the centre removed, the thin outline is the arc alone.
        points.RemoveAt(points.Count - 1);
        polygon = points.ToArray();
        if (!System.Drawing.Color.Transparent.Equals(borderColor))
        {
            if (borderWidth > 1f)
            {
                points.Clear();
                int penWidth = (int)Math.Round((double)borderWidth);
                // The band is shifted one pixel right and one pixel down. The outer arc runs from
                // (bounds.X + radius + 1, bounds.Y + 1) to (bounds.X + 1, bounds.Y + radius + 1).
                int shiftX = 1;
                int shiftY = 1;

                int outer;
                for (outer = -radius; outer <= 0; outer++)
                {
                    point.X = bounds.X - outer + shiftX;
                    var offset = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (outer * outer))));
                    point.Y = bounds.Y + offset + shiftY;
                    points.Add(point);
                }

                // Steps one pixel left and then penWidth up, to (bounds.X, bounds.Y + radius + 1 -
                // penWidth), next to the inner arc's first point.
                point.Offset(-1, 0);
                points.Add(point);
                point.Offset(0, -penWidth);
                points.Add(point);
                radius = radius - penWidth;
                if (radius < 0)
                {
                    radius = 0;
                }

                int inner;
                // For radius ≥ penWidth, the inner arc runs back from (bounds.X + 1, bounds.Y +
                // radius - penWidth + 1) up to (bounds.X + radius - penWidth + 1, bounds.Y + 1).
                for (inner = 0; inner >= -radius; inner--)
                {
                    point.X = bounds.X - inner + shiftX;
                    x = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (inner * inner))));
                    point.Y = bounds.Y + x + shiftY;
                    points.Add(point);
                }

                // Two closing vertices lift the end to bounds.Y and then move penWidth right,
                // reaching (bounds.X + radius + 1, bounds.Y), one pixel above the outer arc's
                // start.
                point.Offset(0, -1);
                points.Add(point);
                point.Offset(penWidth, 0);
                points.Add(point);
                polygon = points.ToArray();
                using (SolidBrush fill = new SolidBrush(borderColor))
                {
                    graphics.FillPolygon(fill, polygon);
                }
            }
            else
            {
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    graphics.DrawLines(pen, polygon);
                }
            }
        }
    }

    /// <summary>
    /// The wedge is centred on the square's top-right corner, (bounds.X + radius, bounds.Y). Its
    /// arc runs from (bounds.X, bounds.Y) down to (bounds.X + radius, bounds.Y + radius).
    /// </summary>
    private static void FillBottomLeftCorner(Graphics graphics, Rectangle bounds, TextureBrush brush, System.Drawing.Color borderColor, float borderWidth, bool skipFill)
    {
        List<Point> points = new List<Point>();
        int radius;
        if (bounds.Height <= bounds.Width)
        {
            radius = bounds.Height;
        }
        else
        {
            radius = bounds.Width;
        }

        Point point;
        point = default(Point);
        int x;
        for (x = -radius; x <= 0; x++)
        {
            int offset;

            point.X = bounds.X + x + radius;
            offset = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (x * x))));
            point.Y = bounds.Y + offset;
            points.Add(point);
        }

        point.X = bounds.X + radius;
        point.Y = bounds.Y;
        points.Add(point);
        Point[] polygon = points.ToArray();
        if (!skipFill)
        {
            graphics.FillPolygon(brush, polygon);
        }

        // As in the other corners, the thin outline is the arc with the centre removed.
        points.RemoveAt(points.Count - 1);
        polygon = points.ToArray();
        if (!System.Drawing.Color.Transparent.Equals(borderColor))
        {
            if (borderWidth > 1f)
            {
                points.Clear();
                int penWidth = (int)Math.Round((double)borderWidth);
                // The band is shifted one pixel left and one pixel down. The outer arc runs from
                // (bounds.X - 1, bounds.Y + 1) to (bounds.X + radius - 1, bounds.Y + radius + 1).
                int shiftX = 1;
                int shiftY = 1;

                int outer;
                for (outer = -radius; outer <= 0; outer++)
                {
                    point.X = bounds.X + outer + radius - shiftX;
                    var offset = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (outer * outer))));
                    point.Y = bounds.Y + offset + shiftY;
                    points.Add(point);
                }

                // Steps one pixel right and then penWidth up, to (bounds.X + radius, bounds.Y +
                // radius + 1 - penWidth).
                point.Offset(1, 0);
                points.Add(point);
                point.Offset(0, -penWidth);
                points.Add(point);
                radius = radius - penWidth;
                if (radius < 0)
                {
                    radius = 0;
                }

                int inner;
                for (inner = 0; inner >= -radius; inner--)
                {
                    // For radius ≥ penWidth, the inner arc runs back from (bounds.X + radius - 1,
                    // bounds.Y + radius - penWidth + 1) to (bounds.X + penWidth - 1, bounds.Y +
                    // 1). x holds the offset.
                    point.X = bounds.X + penWidth + inner + radius - shiftX;
                    x = (int)Math.Round(Math.Sqrt((double)((radius * radius) - (inner * inner))));
                    point.Y = bounds.Y + x + shiftY;
                    points.Add(point);
                }

                // Moves the inner arc's last vertex one pixel right in the list only, while point
                // keeps the unmoved value. The next two vertices are therefore (bounds.X +
                // penWidth - 1, bounds.Y) and (bounds.X - 1, bounds.Y), just above the outer arc's
                // start.
                points[points.Count - 1] = new Point(point.X + 1, point.Y);
                point.Offset(0, -1);
                points.Add(point);
                point.Offset(-penWidth, 0);
                points.Add(point);
                polygon = points.ToArray();
                using (SolidBrush fill = new SolidBrush(borderColor))
                {
                    graphics.FillPolygon(fill, polygon);
                }
            }
            else
            {
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    graphics.DrawLines(pen, polygon);
                }
            }
        }
    }
}
