/*
 * Draws rounded rectangles and round shapes with GDI+, either as outlines or filled with
 * gradients. Each fill paints a gradient strip one pixel thick into a bitmap, shifted to match the
 * target's position, and wraps it in a TextureBrush that tiles it across the shape. Outlines are
 * point polygons built from integer arc tables listed clockwise from the top-left corner.
 * CornerFlags picks which corners are rounded, and an unrounded corner adds its sharp corner point
 * instead. FillRoundedGradientCore works differently: it fills a polygon with square notches at
 * the rounded corners, fills each notch with a separate quarter circle, then strokes the straight
 * edges. InkColor chooses the fill: Color2 and Color3 both set give a four-color split, otherwise
 * Color1 and Color4 give a two-color gradient, otherwise nothing is filled.
 */
#region Using statements

using System;
using System.Drawing;
using System.Collections.Generic;
using EvreRex.TextViewer;
using EvreRex.Common.Drawing;

#endregion

internal static partial class RoundedShapes
{
  // Draws a rectangle with all four corners rounded
  internal static void DrawRoundedBorder(Graphics graphics, Rectangle bounds,
    int radius, Color color, float width)
  {
    // With every flag set, this call matches DrawRoundedBorderCorners with all corners rounded.
    CornerFlags corners = CornerFlags.TopLeft | CornerFlags.TopRight |
      CornerFlags.BottomLeft | CornerFlags.BottomRight;

    DrawRoundedBorderCorners(graphics, bounds, radius, corners, color, width);
  }

  // Draws a rectangle with rounded corners
  internal static void DrawRoundedBorderCorners(Graphics graphics,
    Rectangle bounds, int radius, CornerFlags corners, Color color,
    float width)
  {
    // Put corners in list
    List<Point> points = new List<Point>();

    // Checks which corners are to be rounded
    if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
    {
      // Each arc adds radius + 1 points. This one runs from (X, Y + radius) up to (X + radius, Y),
      // and the following arcs continue clockwise, so the list forms one outline.
      List<Point> topLeft = GetTopLeftArc(new Point(bounds.X, bounds.Y), radius);
      points.AddRange(topLeft);
    }
    else
    {
      points.Add(new Point(bounds.X, bounds.Y));
    }
    if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
    {
      // The origin is the top-left of the corner's radius-by-radius box, so this arc runs from (X
      // + Width - radius, Y) down to (X + Width, Y + radius).
      List<Point> topRight = GetTopRightArc(
        new Point(bounds.X + bounds.Width - radius, bounds.Y), radius);
      points.AddRange(topRight);
    }
    else
    {
      points.Add(new Point(bounds.X + bounds.Width, bounds.Y));
    }
    if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
    {
      // Runs from (X + Width, Y + Height - radius) to (X + Width - radius, Y + Height), moving
      // from the right edge to the bottom edge.
      List<Point> bottomRight = GetBottomRightArc(
        new Point(bounds.X + bounds.Width - radius,
          bounds.Y + bounds.Height - radius), radius);
      points.AddRange(bottomRight);
    }
    else
    {
      points.Add(new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height));
    }
    if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
    {
      // Runs from (X + radius, Y + Height) to (X, Y + Height - radius). DrawPolygon then closes
      // the shape back to the first top-left point.
      List<Point> bottomLeft = GetBottomLeftArc(
        new Point(bounds.X, bounds.Y + bounds.Height - radius), radius);
      points.AddRange(bottomLeft);
    }
    else
    {
      points.Add(new Point(bounds.X, bounds.Y + bounds.Height));
    }
    Point[] polygon = points.ToArray();

    using (Pen pen = new Pen(color, width))
    {
      // The edges sit on bounds exactly as given, so the right and bottom sides are stroked at X +
      // Width and Y + Height.
      graphics.DrawPolygon(pen, polygon);
    }
  }

  // Draws a rounded rectangle with a top to bottom gradient
  internal static void FillRoundedGradient(Graphics graphics, Rectangle bounds,
    int radius, InkColor colors, Color borderColor, float borderWidth)
  {
    CornerFlags corners = CornerFlags.TopLeft | CornerFlags.TopRight |
      CornerFlags.BottomLeft | CornerFlags.BottomRight;
    // Gives the same result as FillRoundedGradientDirected with TopToBottom.
    GradientFillDirection direction = GradientFillDirection.TopToBottom;

    FillRoundedGradientCore(graphics, bounds, radius, corners, colors,
      borderColor, borderWidth, direction);
  }

  // Draws a rounded rectangle with a gradient in the given direction
  internal static void FillRoundedGradientDirected(Graphics graphics,
    Rectangle bounds, int radius, InkColor colors, Color borderColor,
    float borderWidth, GradientFillDirection direction)
  {
    CornerFlags corners = CornerFlags.TopLeft | CornerFlags.TopRight |
      CornerFlags.BottomLeft | CornerFlags.BottomRight;

    FillRoundedGradientCore(graphics, bounds, radius, corners, colors,
      borderColor, borderWidth, direction);
  }

  // Draws a rounded rectange filled with a gradient brush
  internal static void FillRoundedGradientCore(Graphics graphics,
    Rectangle bounds, int radius, CornerFlags corners, InkColor colors,
    Color borderColor, float borderWidth, GradientFillDirection direction)
  {
    // Create drawing surface
    Rectangle area = new Rectangle();

    // Insets the area by half the pen width. With borderWidth 3 the area starts 1 pixel in and is
    // 1 + 2 = 3 pixels narrower and shorter, so a 3-pixel pen centred on the area edges stays
    // inside bounds.
    area.X = bounds.X + (int)Math.Floor(borderWidth / 2);
    area.Y = bounds.Y + (int)Math.Floor(borderWidth / 2);
    area.Width = bounds.Width -
      ((int)Math.Floor(borderWidth / 2) + (int)Math.Ceiling(borderWidth / 2));
    area.Height = bounds.Height -
      ((int)Math.Floor(borderWidth / 2) + (int)Math.Ceiling(borderWidth / 2));

    // Create texture rectangle
    int textureWidth = (direction == GradientFillDirection.LeftToRight) ?
      area.Width : 1;
    // The texture is a one-pixel strip along the gradient axis. LeftToRight gives area.Width by 1,
    // and any other direction gives 1 by area.Height; the brush repeats the strip along the other
    // axis.
    int textureHeight = (direction == GradientFillDirection.LeftToRight) ?
      1 : area.Height;

    // Clamp the corner radius so two corners fit across the area. The width check tests the size
    // left by the height check, so the smaller side decides the result.
    int diameter = 2 * radius;
    // Example: radius 10 on a 30 by 12 area gives 20 > 12, so cornerSize becomes 6, and 12 <= 30
    // keeps it. On a 12 by 30 area the height check keeps 10, then 20 > 12 cuts it to 6.
    int cornerSize = radius;

    if (diameter > area.Height)
    {
      cornerSize = area.Height / 2;
    }
    if (2 * cornerSize > area.Width)
    {
      cornerSize = area.Width / 2;
    }

    // Draw texture
    Bitmap texture = new Bitmap(textureWidth, textureHeight);
    // The gradient is painted into this bitmap, not into the target; both stay alive until the
    // brush is no longer needed at the end.
    Graphics textureGraphics = Graphics.FromImage(texture);
    Boolean noFill = false;

    GradientPainter.GradientOrientation orientation =
      (direction == GradientFillDirection.LeftToRight) ?
      GradientPainter.GradientOrientation.Horizontal :
      GradientPainter.GradientOrientation.Vertical;

    // Having both middle colors set picks the four-color split even if Color1 or Color4 is empty.
    // With neither pair set, noFill skips every FillPolygon below, but the arcs and the outline
    // are still stroked.
    if (!colors.Color2.Equals(Color.Empty) && !colors.Color3.Equals(Color.Empty))
    {
      // area supplies only the phase and size of the gradient inside the texture; the texture
      // itself is painted from (0, 0).
      FillFourColorGradient(textureGraphics, area, colors, orientation);
    }
    else if (!colors.Color1.Equals(Color.Empty) &&
      !colors.Color4.Equals(Color.Empty))
    {
      FillTwoColorGradient(textureGraphics, area, colors, orientation);
    }
    else
    {
      noFill = true;
    }

    // Create brush
    TextureBrush brush = new TextureBrush(texture);
    // Put corners in list
    List<Point> points = new List<Point>();
    // Point is a struct, so each Add stores a copy and the same variable can be reused for the
    // next vertex.
    Point point = new Point();

    // A rounded corner adds three points that cut a cornerSize square notch out of the polygon,
    // here (X, Y + c), (X + c, Y + c), (X + c, Y). The corner calls below fill that square with a
    // quarter circle centred on the notch's inner point.
    if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
    {
      point.X = area.X;
      point.Y = area.Y + cornerSize;
      points.Add(point);
      point.X = area.X + cornerSize;
      point.Y = area.Y + cornerSize;
      points.Add(point);
      point.X = area.X + cornerSize;
      point.Y = area.Y;
      points.Add(point);
    }
    else
    {
      points.Add(new Point(area.X, area.Y));
    }
    // The top-right notch has its inner point at (X + Width - c, Y + c) and is walked clockwise
    // like the others.
    if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
    {
      point.X = area.X + area.Width - cornerSize;
      point.Y = area.Y;
      points.Add(point);
      point.X = area.X + area.Width - cornerSize;
      point.Y = area.Y + cornerSize;
      points.Add(point);
      point.X = area.X + area.Width;
      point.Y = area.Y + cornerSize;
      points.Add(point);
    }
    else
    {
      points.Add(new Point(area.X + area.Width, area.Y));
    }
    if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
    {
      point.X = area.X + area.Width;
      point.Y = area.Y + area.Height - cornerSize;
      points.Add(point);
      point.X = area.X + area.Width - cornerSize;
      point.Y = area.Y + area.Height - cornerSize;
      points.Add(point);
      point.X = area.X + area.Width - cornerSize;
      point.Y = area.Y + area.Height;
      points.Add(point);
    }
    else
    {
      points.Add(new Point(area.X + area.Width, area.Y + area.Height));
    }
    if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
    {
      point.X = area.X + cornerSize;
      point.Y = area.Y + area.Height;
      points.Add(point);
      point.X = area.X + cornerSize;
      point.Y = area.Y + area.Height - cornerSize;
      points.Add(point);
      point.X = area.X;
      point.Y = area.Y + area.Height - cornerSize;
      points.Add(point);
    }
    else
    {
      points.Add(new Point(area.X, area.Y + area.Height));
    }

    // Draw rounded rectangle
    Point[] polygon = points.ToArray();

    // The polygon alone is a cross shape when corners are rounded; the quarter-circle fills below
    // complete it.
    if (!noFill)
    {
      graphics.FillPolygon(brush, polygon);
    }

    // With cornerSize 0 the notches collapse onto the rectangle corners, so no quarter circles are
    // drawn.
    if (cornerSize > 0)
    {
      // Draw rounded corners
      if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
      {
        FillTopLeftCorner(graphics, new Rectangle(area.X, area.Y, cornerSize,
          cornerSize), brush, borderColor, borderWidth, noFill);
      }
      if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
      {
        // The x position shifts by ((int)borderWidth % 2) - 1. Widths 1 or 3 leave it at X + Width
        // - c, while widths 0 or 2 move it one pixel left. The bottom-right corner uses the same
        // shift.
        FillTopRightCorner(graphics, new Rectangle(area.X + area.Width -
          cornerSize + ((int)borderWidth % 2) - 1, area.Y, cornerSize,
          cornerSize), brush, borderColor, borderWidth, noFill);
      }
      if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
      {
        FillBottomRightCorner(graphics, new Rectangle(area.X + area.Width -
          cornerSize + ((int)borderWidth % 2) - 1,
          area.Y + area.Height - cornerSize, cornerSize, cornerSize),
          brush, borderColor, borderWidth, noFill);
      }
      if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
      {
        FillBottomLeftCorner(graphics, new Rectangle(area.X,
          area.Y + area.Height - cornerSize, cornerSize, cornerSize),
          brush, borderColor, borderWidth, noFill);
      }
    }

    // The corner methods above already stroked their arcs under their own check, which does not
    // test for Empty; this outline also needs a non-Empty color and a positive width.
    if (!Color.Transparent.Equals(borderColor) &&
      !borderColor.Equals(Color.Empty) && borderWidth > 0)
    {
      // Draw border outline
      using (Pen pen = new Pen(borderColor, borderWidth))
      {
        // Reuses the list for line endpoints. The top-left corner adds one point at the start and
        // one at the end, and every other corner adds two, so there are always eight points,
        // forming four separate edge segments.
        points.Clear();
        if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
        {
          point.X = area.X + cornerSize;
          point.Y = area.Y;
          points.Add(point);
        }
        else
        {
          // An unrounded corner pushes the edge past the corner by half the pen width; with
          // borderWidth 3 the top edge starts at X - 1.
          points.Add(new Point((int)(area.X - Math.Floor(borderWidth / 2)),
            area.Y));
        }
        if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
        {
          point.X = area.X + area.Width - cornerSize;
          point.Y = area.Y;
          points.Add(point);
          point.X = area.X + area.Width;
          point.Y = area.Y + cornerSize;
          points.Add(point);
        }
        else
        {
          // The first point ends the top edge at the corner; the second starts the right edge
          // floor(borderWidth / 2) above the top.
          points.Add(new Point(area.X + area.Width, area.Y));
          points.Add(new Point(area.X + area.Width,
            (int)(area.Y - Math.Floor(borderWidth / 2))));
        }
        if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
        {
          point.X = area.X + area.Width;
          point.Y = area.Y + area.Height - cornerSize;
          points.Add(point);
          point.X = area.X + area.Width - cornerSize;
          point.Y = area.Y + area.Height;
          points.Add(point);
        }
        else
        {
          points.Add(new Point(area.X + area.Width, area.Y + area.Height));
          // The bottom edge is drawn right to left and starts ceil(borderWidth / 2) past the
          // corner only for widths above 2; with 2 or less it starts at the corner.
          points.Add(new Point(area.X + area.Width + ((borderWidth > 2) ?
            (int)(Math.Ceiling(borderWidth / 2)) : 0), area.Y + area.Height));
        }
        if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
        {
          point.X = area.X + cornerSize;
          point.Y = area.Y + area.Height;
          points.Add(point);
          point.X = area.X;
          point.Y = area.Y + area.Height - cornerSize;
          points.Add(point);
        }
        else
        {
          // Ends the bottom edge (int)(borderWidth / 2) left of the corner. The next point starts
          // the left edge, which runs up to (X, Y) or (X, Y + c).
          points.Add(new Point(area.X - (int)(borderWidth / 2),
            area.Y + area.Height));
          points.Add(new Point(area.X, area.Y + area.Height));
        }
        if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
        {
          point.X = area.X;
          point.Y = area.Y + cornerSize;
          points.Add(point);
        }
        else
        {
          points.Add(new Point(area.X, area.Y));
        }
        // Each pair is drawn as a separate line rather than a polyline, so no line joins one
        // edge's end to the next edge's start; rounded corners get their curves from the corner
        // methods.
        for (int index = 0; index < points.Count / 2; index++)
        {
          Point start = points[index * 2];
          Point end = points[index * 2 + 1];

          graphics.DrawLine(pen, start.X, start.Y, end.X, end.Y);
        }
      }
    }
    // The brush and its texture hold GDI+ objects and are released explicitly once all drawing is
    // done.
    brush.Dispose();
    brush = null;
    textureGraphics.Dispose();
    texture.Dispose();
  }

  // Draws a rounded rectangle filled with a gradient brush in the given
  // orientation
  internal static void FillRoundedGradientTiled(Graphics graphics,
    Rectangle bounds, int radius, CornerFlags corners, InkColor colors,
    Color borderColor, float borderWidth,
    GradientPainter.GradientOrientation orientation)
  {
    // Create texture rectangle
    int textureWidth =
      (orientation == GradientPainter.GradientOrientation.Vertical) ?
      1 : bounds.Width;
    // Unlike FillRoundedGradientCore, the texture and polygon here use bounds with no inset, and
    // the orientation is taken directly rather than mapped from a GradientFillDirection.
    int textureHeight =
      (orientation == GradientPainter.GradientOrientation.Horizontal) ?
      1 : bounds.Height;

    // Draw texture
    Bitmap texture = new Bitmap(textureWidth, textureHeight);
    Graphics textureGraphics = Graphics.FromImage(texture);
    Boolean noFill = false;

    if (!colors.Color2.Equals(Color.Empty) && !colors.Color3.Equals(Color.Empty))
    {
      FillFourColorGradient(textureGraphics, bounds, colors, orientation);
    }
    else if (!colors.Color1.Equals(Color.Empty) &&
      !colors.Color4.Equals(Color.Empty))
    {
      FillTwoColorGradient(textureGraphics, bounds, colors, orientation);
    }
    else
    {
      noFill = true;
    }

    // Create brush
    TextureBrush brush = new TextureBrush(texture);
    // Put corners in list
    List<Point> points = new List<Point>();

    // Builds the same clockwise arc outline as DrawRoundedBorderCorners, and the same point array
    // is both filled and stroked.
    if ((corners & CornerFlags.TopLeft) == CornerFlags.TopLeft)
    {
      List<Point> topLeft = GetTopLeftArc(new Point(bounds.X, bounds.Y), radius);
      points.AddRange(topLeft);
    }
    else
    {
      points.Add(new Point(bounds.X, bounds.Y));
    }
    if ((corners & CornerFlags.TopRight) == CornerFlags.TopRight)
    {
      List<Point> topRight = GetTopRightArc(
        new Point(bounds.X + bounds.Width - radius, bounds.Y), radius);
      points.AddRange(topRight);
    }
    else
    {
      points.Add(new Point(bounds.X + bounds.Width, bounds.Y));
    }
    if ((corners & CornerFlags.BottomRight) == CornerFlags.BottomRight)
    {
      List<Point> bottomRight = GetBottomRightArc(
        new Point(bounds.X + bounds.Width - radius,
          bounds.Y + bounds.Height - radius), radius);
      points.AddRange(bottomRight);
    }
    else
    {
      points.Add(new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height));
    }
    if ((corners & CornerFlags.BottomLeft) == CornerFlags.BottomLeft)
    {
      List<Point> bottomLeft = GetBottomLeftArc(
        new Point(bounds.X, bounds.Y + bounds.Height - radius), radius);
      points.AddRange(bottomLeft);
    }
    else
    {
      points.Add(new Point(bounds.X, bounds.Y + bounds.Height));
    }

    // Draw rounded rectangle
    Point[] polygon = points.ToArray();

    if (!noFill)
    {
      graphics.FillPolygon(brush, polygon);
    }

    // Draw border
    if (!Color.Transparent.Equals(borderColor))
    {
      // The border is drawn for any color other than Transparent, including Empty, at whatever
      // width is given.
      using (Pen pen = new Pen(borderColor, borderWidth))
      {
        graphics.DrawPolygon(pen, polygon);
      }
    }

    brush.Dispose();
    brush = null;
    textureGraphics.Dispose();
    texture.Dispose();
  }

  private static void FillTwoColorGradient(Graphics graphics, Rectangle bounds,
    InkColor colors, GradientPainter.GradientOrientation orientation)
  {
    Rectangle tile = new Rectangle();

    if (orientation == GradientPainter.GradientOrientation.Vertical)
    {
      // The TextureBrush tiles from the world origin, so the gradient must start at row bounds.Y %
      // Height of the strip. Example: Y 25 and height 10 give offset 5, so tiles are painted at
      // rows -5 and 5, and row 5 is where device row 25 lands in the repeat.
      Int32 offset = bounds.Y % bounds.Height;

      tile = new Rectangle(0, -bounds.Height + offset, bounds.Width,
        bounds.Height);
    }
    else
    {
      // Horizontal case: the same phase shift along X, using bounds.Width.
      Int32 offset = bounds.X % bounds.Width;

      tile = new Rectangle(-bounds.Width + offset, 0, bounds.Width,
        bounds.Height);
    }

    // Painting the gradient twice, one height or width apart, covers the strip from offset - size
    // to offset + size, so the part before offset is filled with the end of the previous repeat.
    GradientPainter.Fill(graphics, tile, colors.Color1, colors.Color4, orientation);

    if (orientation == GradientPainter.GradientOrientation.Vertical)
    {
      tile.Offset(0, bounds.Height);
    }
    else
    {
      tile.Offset(bounds.Width, 0);
    }

    GradientPainter.Fill(graphics, tile, colors.Color1, colors.Color4, orientation);
  }

  private static void FillFourColorGradient(Graphics graphics, Rectangle bounds,
    InkColor colors, GradientPainter.GradientOrientation orientation)
  {
    // Only Vertical takes the vertical path; any other orientation is split along X.
    if (orientation == GradientPainter.GradientOrientation.Vertical)
    {
      FillFourColorVertical(graphics, bounds, colors, orientation);
    }
    else
    {
      FillFourColorHorizontal(graphics, bounds, colors, orientation);
    }
  }

  private static void FillFourColorHorizontal(Graphics graphics,
    Rectangle bounds, InkColor colors,
    GradientPainter.GradientOrientation orientation)
  {
    // Splits the width in two: Color1 to Color2 over the first half and Color3 to Color4 over the
    // second. Width 11 gives halves of 5 and 6. The pair is painted twice, starting at -Width +
    // offset, for the same wrap as the two-color case.
    Int32 offset = bounds.X % bounds.Width;
    Int32 firstHalf = bounds.Width / 2;
    Int32 secondHalf = bounds.Width - firstHalf;
    Rectangle band = new Rectangle(-bounds.Width + offset, 0, firstHalf,
      bounds.Height);

    GradientPainter.Fill(graphics, band, colors.Color1, colors.Color2, orientation);

    // Offsetting by the previous band's width before resizing makes the bands meet without gaps or
    // overlap.
    band.Offset(firstHalf, 0);
    band.Width = secondHalf;

    GradientPainter.Fill(graphics, band, colors.Color3, colors.Color4, orientation);

    band.Offset(secondHalf, 0);
    band.Width = firstHalf;

    GradientPainter.Fill(graphics, band, colors.Color1, colors.Color2, orientation);

    band.Offset(firstHalf, 0);
    band.Width = secondHalf;

    GradientPainter.Fill(graphics, band, colors.Color3, colors.Color4, orientation);
  }

  private static void FillFourColorVertical(Graphics graphics,
    Rectangle bounds, InkColor colors,
    GradientPainter.GradientOrientation orientation)
  {
    // The same split along Y: height 11 gives a 5-row Color1 to Color2 band and a 6-row Color3 to
    // Color4 band, repeated one height lower.
    Int32 offset = bounds.Y % bounds.Height;
    Int32 firstHalf = bounds.Height / 2;
    Int32 secondHalf = bounds.Height - firstHalf;
    Rectangle band = new Rectangle(0, -bounds.Height + offset, bounds.Width,
      firstHalf);

    GradientPainter.Fill(graphics, band, colors.Color1, colors.Color2, orientation);

    band.Offset(0, firstHalf);
    band.Height = secondHalf;

    GradientPainter.Fill(graphics, band, colors.Color3, colors.Color4, orientation);

    band.Offset(0, secondHalf);
    band.Height = firstHalf;

    GradientPainter.Fill(graphics, band, colors.Color1, colors.Color2, orientation);

    band.Offset(0, firstHalf);
    band.Height = secondHalf;

    GradientPainter.Fill(graphics, band, colors.Color3, colors.Color4, orientation);
  }

  /// <summary>
  /// Returns radius + 1 points from origin.X to origin.X + radius, with y = origin.Y + radius -
  /// round(sqrt(radius² - step²)). Radius 3 gives (0,0), (1,0), (2,1), (3,3) relative to origin.
  /// Radius 0 gives the single origin point.
  /// </summary>
  private static List<Point> GetTopRightArc(Point origin, Int32 radius)
  {
    List<Point> points = new List<Point>();
    Point point = new Point();
    Int32 rise, step;

    for (step = 0; step <= radius; step++)
    {
      rise = (int)Math.Round(Math.Sqrt(Math.Pow(radius, 2.0) -
        Math.Pow(step, 2.0)), 0);
      point.X = step + origin.X;
      point.Y = radius - rise + origin.Y;
      points.Add(point);
    }

    return points;
  }

  /// <summary>
  /// The distance is mirrored, so the arc climbs from (0, radius) to (radius, 0) relative to
  /// origin. Radius 3 gives (0,3), (1,1), (2,0), (3,0).
  /// </summary>
  private static List<Point> GetTopLeftArc(Point origin, Int32 radius)
  {
    List<Point> points = new List<Point>();
    Point point = new Point();
    Int32 rise, step, mirrored;

    for (step = 0; step <= radius; step++)
    {
      mirrored = radius - step;
      rise = (int)Math.Round(Math.Sqrt(Math.Pow(radius, 2.0) -
        Math.Pow(mirrored, 2.0)), 0);
      point.X = step + origin.X;
      point.Y = radius - rise + origin.Y;
      points.Add(point);
    }

    return points;
  }

  /// <summary>
  /// step counts down and y adds rise, so the arc goes from (radius, 0) to (0, radius) relative to
  /// origin. Radius 3 gives (3,0), (2,2), (1,3), (0,3).
  /// </summary>
  private static List<Point> GetBottomRightArc(Point origin, Int32 radius)
  {
    List<Point> points = new List<Point>();
    Point point = new Point();
    Int32 rise, step;

    for (step = radius; step >= 0; step--)
    {
      rise = (int)Math.Round(Math.Sqrt(Math.Pow(radius, 2.0) -
        Math.Pow(step, 2.0)), 0);
      point.X = step + origin.X;
      point.Y = rise + origin.Y;
      points.Add(point);
    }

    return points;
  }

  /// <summary>
  /// Mirrored and counting down, so the arc goes from (radius, radius) to (0, 0) relative to
  /// origin. Radius 3 gives (3,3), (2,3), (1,2), (0,0).
  /// </summary>
  private static List<Point> GetBottomLeftArc(Point origin, Int32 radius)
  {
    List<Point> points = new List<Point>();
    Point point = new Point();
    Int32 rise, step, mirrored;

    for (step = radius; step >= 0; step--)
    {
      mirrored = radius - step;
      rise = (int)Math.Round(Math.Sqrt(Math.Pow(radius, 2.0) -
        Math.Pow(mirrored, 2.0)), 0);
      point.X = step + origin.X;
      point.Y = rise + origin.Y;
      points.Add(point);
    }

    return points;
  }

  // Draws a round shape made of four gradient filled quarter circles
  internal static void FillRoundedGradientQuadrants(Graphics graphics,
    Rectangle bounds, InkColor colors, Color borderColor, float borderWidth,
    GradientFillDirection direction)
  {
    // Create texture rectangle
    Int32 textureWidth = (direction == GradientFillDirection.LeftToRight) ?
      bounds.Width : 1;
    // The strip is sized as in FillRoundedGradientCore, but from the full bounds.
    Int32 textureHeight = (direction == GradientFillDirection.LeftToRight) ?
      1 : bounds.Height;

    // Draw texture
    Bitmap texture = new Bitmap(textureWidth, textureHeight);
    Graphics textureGraphics = Graphics.FromImage(texture);
    Boolean noFill = false;

    GradientPainter.GradientOrientation orientation =
      (direction == GradientFillDirection.LeftToRight) ?
      GradientPainter.GradientOrientation.Horizontal :
      GradientPainter.GradientOrientation.Vertical;

    if (!colors.Color2.Equals(Color.Empty) && !colors.Color3.Equals(Color.Empty))
    {
      FillFourColorGradient(textureGraphics, bounds, colors, orientation);
    }
    else if (!colors.Color1.Equals(Color.Empty) &&
      !colors.Color4.Equals(Color.Empty))
    {
      FillTwoColorGradient(textureGraphics, bounds, colors, orientation);
    }
    else
    {
      noFill = true;
    }

    // Create brush
    TextureBrush brush = new TextureBrush(texture);
    Int32 half;

    // half is half the shorter side, so the four quarter circles make a circle anchored at the
    // bounds' top-left. A 40 by 20 bounds gives half 10 and a circle about 20 pixels across at the
    // left end.
    if (bounds.Height <= bounds.Width)
    {
      half = bounds.Height / 2;
    }
    else
    {
      half = bounds.Width / 2;
    }

    // Draw the four quarters
    FillTopLeftCorner(graphics, new Rectangle(bounds.X, bounds.Y, half, half),
      brush, borderColor, borderWidth, noFill);
    // The right and lower quadrants start at half - 1, so neighbouring quarters share one column
    // or row; with half 10 they start at X + 9.
    FillTopRightCorner(graphics, new Rectangle(bounds.X + half - 1, bounds.Y,
      half, half), brush, borderColor, borderWidth, noFill);
    FillBottomRightCorner(graphics, new Rectangle(bounds.X + half - 1,
      bounds.Y + half - 1, half, half), brush, borderColor, borderWidth, noFill);
    FillBottomLeftCorner(graphics, new Rectangle(bounds.X, bounds.Y + half - 1,
      half, half), brush, borderColor, borderWidth, noFill);

    brush.Dispose();
    brush = null;
    textureGraphics.Dispose();
    texture.Dispose();
  }

  /// <summary>
  /// Draws a quarter disc of radius min(width, height) centred on the box's bottom-right corner,
  /// with the arc running from (X, Y + size) to (X + size, Y).
  /// </summary>
  private static void FillTopLeftCorner(Graphics graphics, Rectangle bounds,
    TextureBrush brush, Color borderColor, float borderWidth, Boolean noFill)
  {
    List<Point> points = new List<Point>();
    Int32 size;

    // Check the size
    if (bounds.Height <= bounds.Width)
    {
      size = bounds.Height;
    }
    else
    {
      size = bounds.Width;
    }

    Point point = new Point();
    Int32 rise, step;

    // Yields size + 1 arc points; size 2 gives (X, Y+2), (X+1, Y), (X+2, Y) because round(sqrt(3))
    // is 2.
    for (step = -size; step <= 0; step++)
    {
      point.X = bounds.X + step + size;
      rise = (int)Math.Round(Math.Sqrt(Math.Pow(size, 2.0) -
        Math.Pow(step, 2.0)));
      point.Y = bounds.Y + size - rise;
      points.Add(point);
    }

    // Adding the centre closes the arc into a pie slice for FillPolygon.
    point.X = bounds.X + size;
    point.Y = bounds.Y + size;
    points.Add(point);

    // Draw rectangle
    Point[] polygon = points.ToArray();

    if (!noFill)
    {
      graphics.FillPolygon(brush, polygon);
    }

    // The centre is removed before stroking, so DrawLines outlines only the arc and not the two
    // straight radii, even when noFill skipped the fill.
    points.RemoveAt(points.Count - 1);
    polygon = points.ToArray();

    // Draw borders
    if (!Color.Transparent.Equals(borderColor) && borderWidth > 0)
    {
      using (Pen pen = new Pen(borderColor, borderWidth))
      {
        graphics.DrawLines(pen, polygon);
      }
    }
  }

  /// <summary>
  /// Centre is the box's bottom-left corner (X, Y + size); the arc runs from (X + size, Y + size)
  /// up to (X, Y).
  /// </summary>
  private static void FillTopRightCorner(Graphics graphics, Rectangle bounds,
    TextureBrush brush, Color borderColor, float borderWidth, Boolean noFill)
  {
    List<Point> points = new List<Point>();
    Int32 size;

    // Check the size
    if (bounds.Height <= bounds.Width)
    {
      size = bounds.Height;
    }
    else
    {
      size = bounds.Width;
    }

    Point point = new Point();
    Int32 rise, step;

    for (step = size; step >= 0; step--)
    {
      point.X = bounds.X + step;
      rise = (int)Math.Round(Math.Sqrt(Math.Pow(size, 2.0) -
        Math.Pow(step, 2.0)));
      point.Y = bounds.Y + size - rise;
      points.Add(point);
    }

    point.X = bounds.X;
    point.Y = bounds.Y + size;
    points.Add(point);

    // Draw rectangle
    Point[] polygon = points.ToArray();

    if (!noFill)
    {
      graphics.FillPolygon(brush, polygon);
    }

    points.RemoveAt(points.Count - 1);
    polygon = points.ToArray();

    // Draw borders
    if (!Color.Transparent.Equals(borderColor) && borderWidth > 0)
    {
      using (Pen pen = new Pen(borderColor, borderWidth))
      {
        graphics.DrawLines(pen, polygon);
      }
    }
  }

  /// <summary>
  /// Centre is the box's top-left corner (X, Y); the arc runs from (X + size, Y) down to (X, Y +
  /// size).
  /// </summary>
  private static void FillBottomRightCorner(Graphics graphics, Rectangle bounds,
    TextureBrush brush, Color borderColor, float borderWidth, Boolean noFill)
  {
    List<Point> points = new List<Point>();
    Int32 size;

    // Check the size
    if (bounds.Height <= bounds.Width)
    {
      size = bounds.Height;
    }
    else
    {
      size = bounds.Width;
    }

    Point point = new Point();
    Int32 rise, step;

    for (step = -size; step <= 0; step++)
    {
      point.X = bounds.X - step;
      rise = (int)Math.Round(Math.Sqrt(Math.Pow(size, 2.0) -
        Math.Pow(step, 2.0)));
      point.Y = bounds.Y + rise;
      points.Add(point);
    }

    point.X = bounds.X;
    point.Y = bounds.Y;
    points.Add(point);

    // Draw rectangle
    Point[] polygon = points.ToArray();

    if (!noFill)
    {
      graphics.FillPolygon(brush, polygon);
    }

    points.RemoveAt(points.Count - 1);
    polygon = points.ToArray();

    // Draw borders
    if (!Color.Transparent.Equals(borderColor) && borderWidth > 0)
    {
      using (Pen pen = new Pen(borderColor, borderWidth))
      {
        graphics.DrawLines(pen, polygon);
      }
    }
  }

  /// <summary>
  /// Centre is the box's top-right corner (X + size, Y); the arc runs from (X, Y) to (X + size, Y +
  /// size).
  /// </summary>
  private static void FillBottomLeftCorner(Graphics graphics, Rectangle bounds,
    TextureBrush brush, Color borderColor, float borderWidth, Boolean noFill)
  {
    List<Point> points = new List<Point>();
    Int32 size;

    // Check the size
    if (bounds.Height <= bounds.Width)
    {
      size = bounds.Height;
    }
    else
    {
      size = bounds.Width;
    }

    Point point = new Point();
    Int32 rise, step;

    for (step = -size; step <= 0; step++)
    {
      point.X = bounds.X + step + size;
      rise = (int)Math.Round(Math.Sqrt(Math.Pow(size, 2.0) -
        Math.Pow(step, 2.0)));
      point.Y = bounds.Y + rise;
      points.Add(point);
    }

    point.X = bounds.X + size;
    point.Y = bounds.Y;
    points.Add(point);

    // Draw rectangle
    Point[] polygon = points.ToArray();

    if (!noFill)
    {
      graphics.FillPolygon(brush, polygon);
    }

    points.RemoveAt(points.Count - 1);
    polygon = points.ToArray();

    // Draw borders
    if (!Color.Transparent.Equals(borderColor) && borderWidth > 0)
    {
      using (Pen pen = new Pen(borderColor, borderWidth))
      {
        graphics.DrawLines(pen, polygon);
      }
    }
  }
}
