/*
 * Draws lines, circles, ellipses, polygons and gradient-filled rounded shapes onto a
 * System.Drawing Graphics. For each call it chooses between the managed System.Drawing or
 * RoundedShapes helpers and a native GraphicsContext built on the Graphics device context. The
 * choice is read fresh on every call from bypassNative and NativeGraphics.UseManagedDrawing, so a
 * switch takes effect on the next draw. Each native path takes the HDC, wraps it in a
 * GraphicsContext, draws, disposes the context and only then releases the HDC. Gradient shapes
 * build their brush from an InkColor through CreateGradientBrush, and all but the oval fill with
 * default smoothing before stroking the border in the instance's mode.
 */
namespace EvreRex.TextViewer {
    using System;
    using System.Drawing;
    using EvreRex.Common.Drawing;

    /// <summary>
    /// Renders each shape through the native engine unless bypassNative is set or NativeGraphics.UseManagedDrawing
    /// is true, in which case the managed System.Drawing calls are used. nativeToken and
    /// startupInfo are static, so every instance shares one native session, which Dispose shuts
    /// down only when the last live instance goes.
    /// </summary>
    internal sealed class ShapeRenderer : IDisposable {
        /// <summary>
        /// Filled by NativeGraphics.Startup in the constructor; because it is static it holds the
        /// result of the most recent startup for all instances.
        /// </summary>
        private static StartupInfo startupInfo = null;
        /// <summary>
        /// Per-instance mode applied by the native paths; it keeps the enum's default value until
        /// SetSmoothingMode stores another.
        /// </summary>
        private SmoothingMode smoothingMode;
        /// <summary>
        /// Set by Dispose(bool) so that a repeated Dispose does not lower instanceCount a second
        /// time.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Read on every draw call and by the constructor, ReleaseNativeHandle and Dispose; while
        /// true, no native session is started or shut down through this class, and every shape with
        /// a choice goes through System.Drawing or the RoundedShapes helpers.
        /// </summary>
        internal static bool bypassNative = false;
        /// <summary>
        /// This token is shared by all instances. Releasing it through any one instance affects
        /// every other live instance, which will still take the native path unless UseManagedDrawing or
        /// bypassNative says otherwise.
        /// </summary>
        private static IntPtr nativeToken = IntPtr.Zero;
        /// <summary>
        /// The instances not yet disposed, which share the session
        /// </summary>
        private static int instanceCount = 0;

        /// <summary>
        /// Shuts down the shared session at once, without touching instanceCount or the disposed
        /// flag. Because the token is then zero, a later Dispose finds nothing to shut down, and
        /// the next constructor call starts a fresh session.
        /// </summary>
        public void ReleaseNativeHandle() {
            if (bypassNative)
                return;
            // Zeroing the token after shutdown keeps a second call from shutting down the same
            // token again.
            if (nativeToken != IntPtr.Zero) {
                NativeGraphics.Shutdown(nativeToken);
                nativeToken = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The real work is in Dispose(bool); SuppressFinalize tells the runtime not to run a
        /// finalizer for this object.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public ShapeRenderer() {
            // The count is raised before the bypass check, so every instance, native or not, is
            // matched by one decrement in Dispose.
            instanceCount++;
            if (bypassNative)
                return;
            // Only the first instance starts a session, or the first one after ReleaseNativeHandle
            // or a last Dispose cleared the token; later instances reuse the static token.
            if (nativeToken == IntPtr.Zero)
                NativeGraphics.Startup(out nativeToken, new StartupConfig(), out startupInfo);
        }

        /// <summary>
        /// Both paths draw an outline sized from the smaller side of bounds and inset for the pen
        /// width; DrawCircleManaged and DrawCircleNative show the exact sizes.
        /// </summary>
        public void DrawCircle(Graphics graphics, Color color, Rectangle bounds, float penWidth) {
            if (bypassNative || NativeGraphics.UseManagedDrawing)
                DrawCircleManaged( graphics,  color,  bounds,  penWidth);
            else
                DrawCircleNative( graphics,  color,  bounds,  penWidth);
        }

        /// <summary>
        /// Unlike DrawCircle, the ellipse is drawn on the whole bounds with no inset for the pen
        /// width.
        /// </summary>
        public void DrawEllipse(Graphics graphics, Color color, Rectangle bounds, float penWidth) {
            if (bypassNative || NativeGraphics.UseManagedDrawing) {
                using(Pen pen = new Pen(color, penWidth))
                    graphics.DrawEllipse(pen, bounds);
            } else
                DrawEllipseNative( graphics,  color,  bounds,  penWidth);
        }

        /// <summary>
        /// These two fills always go through BitmapHelpers.FillGradient; neither bypassNative nor
        /// UseManagedDrawing is consulted.
        /// </summary>
        public void FillBitmapRegion(Bitmap bitmap, Rectangle bounds, Color startColor, Color endColor) {
            BitmapHelpers.FillGradient( bitmap,  bounds,  startColor,  endColor);
        }

        public void FillRegion(Graphics graphics, Rectangle bounds, Color startColor, Color endColor) {
            BitmapHelpers.FillGradient( graphics,  bounds,  startColor,  endColor);
        }

        /// <summary>
        /// Both paths cast the float coordinates to int before drawing, so 3.7 and 3.2 both land on
        /// 3 and negative values move toward zero.
        /// </summary>
        public void DrawLine(Graphics graphics, Color color, float x1, float y1, float x2, float y2, float penWidth) {
            if (bypassNative || NativeGraphics.UseManagedDrawing) {
                using(Pen pen = new Pen(color, penWidth))
                    graphics.DrawLine(pen, (int)x1, (int)y1, (int)x2, (int)y2);
            } else
                DrawLineNative( graphics,  color,  x1,  y1,  x2,  y2,  penWidth);
        }

        /// <summary>
        /// The managed path draws the points as given; the native path first copies them into a
        /// PointF array.
        /// </summary>
        public void DrawPolyline(Graphics graphics, Point[] points, Color color, float penWidth) {
            if (bypassNative || NativeGraphics.UseManagedDrawing)
                DrawPolylineManaged( graphics,  points,  color,  penWidth);
            else
                DrawPolylineNative( graphics,  points,  color,  penWidth);
        }

        /// <summary>
        /// On the managed path radius is truncated to int before it reaches
        /// RoundedShapes.DrawRoundedBorder.
        /// </summary>
        public void DrawRoundedRectangle(Graphics graphics, Rectangle bounds, float radius, Color color, float penWidth) {
            if (bypassNative || NativeGraphics.UseManagedDrawing)
                DrawRoundedRectangleManaged( graphics,  bounds,  radius,  color,  penWidth);
            else
                DrawRoundedRectangleNative( graphics,  bounds,  radius,  color,  penWidth);
        }

        public void DrawGradientCircle(Graphics graphics, Rectangle bounds, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            if (bypassNative || NativeGraphics.UseManagedDrawing) {
                // bounds is a Rectangle struct copy, so shrinking it here leaves the caller's
                // value unchanged. For 40x30, Height is not greater, so Width becomes 30 and the
                // circle is 30x30.
                if (bounds.Height > bounds.Width)
                    bounds.Height = bounds.Width;
                else
                    bounds.Width = bounds.Height;
                // Integer division gives the radius: a 30-wide square gets 15, and a 31-wide
                // square also gets 15.
                DrawGradientOvalManaged( graphics,  bounds,  bounds.Width /2,  fill,  borderColor,  borderWidth,  direction);
            } else
                DrawGradientCircleNative( graphics,  bounds,  fill,  borderColor,  borderWidth,  direction);
        }

        public void FillCircle(Graphics graphics, Color color, Rectangle bounds) {
            if (bypassNative || NativeGraphics.UseManagedDrawing) {
                using(SolidBrush brush = new SolidBrush(color)) {
                    // bounds is a copy, so the managed fill is one pixel smaller each way than the
                    // caller's rectangle: 20x20 fills a 19x19 ellipse, while FillCircleNative uses
                    // the full bounds.
                    bounds.Width -= 1;
                    bounds.Height -= 1;
                    graphics.FillEllipse(brush, bounds);
                }
            } else
                FillCircleNative( graphics,  color,  bounds);
        }

        public void FillPolygon(Graphics graphics, Color color, Point[] points) {
            if (bypassNative || NativeGraphics.UseManagedDrawing) {
                using(SolidBrush brush = new SolidBrush(color))
                    graphics.FillPolygon(brush, points);
            } else {
                // Between GetHdc and ReleaseHdc the Graphics object must not be used for drawing,
                // so the context is disposed before the HDC is released.
                IntPtr hdc = graphics.GetHdc();
                using(GraphicsContext context = GraphicsContext.FromHdc((NativeHandle)hdc)) {
                    // Each Point is copied into a PointF one at a time; an empty array gives an
                    // empty PointF array.
                    PointF[] nativePoints = new PointF[points.Length];
                    for (int i = 0; i < points.Length; i++) {
                        nativePoints[i] = new PointF(points[i].X, points[i].Y);
                    }
                    // Polygon fills use the instance smoothing mode, whereas most gradient fills
                    // use the default mode.
                    context.SetSmoothingMode(this.smoothingMode);
                    using(SolidBrush brush = new SolidBrush(color))
                        context.FillPolygon(brush, nativePoints);
                }
                graphics.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Rect, RoundedRect, RoundedSquare and RoundedBevel differ in which corners are rounded:
        /// the two top, two bottom, two left or two right corners. Oval passes no corner set.
        /// </summary>
        public void DrawGradientRect(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            if (bypassNative || NativeGraphics.UseManagedDrawing)
                DrawGradientRectManaged( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
            else
                DrawGradientRectNative( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
        }

        public void DrawGradientRoundedRect(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            if (bypassNative || NativeGraphics.UseManagedDrawing)
                DrawGradientRoundedRectManaged( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
            else
                DrawGradientRoundedRectNative( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
        }

        public void DrawGradientRoundedSquare(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            if (bypassNative || NativeGraphics.UseManagedDrawing)
                DrawGradientRoundedSquareManaged( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
            else
                DrawGradientRoundedSquareNative( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
        }

        /// <summary>
        /// Shortcut for the left-rounded gradient with a 1-pixel border and a top-to-bottom fill.
        /// </summary>
        public void DrawGradientTopToBottom(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor) {
            this.DrawGradientRoundedSquare( graphics,  bounds,  radius,  fill,  borderColor, 1.0f, GradientFillDirection.TopToBottom);
        }

        public void DrawGradientRoundedBevel(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            if (bypassNative || NativeGraphics.UseManagedDrawing)
                DrawGradientRoundedBevelManaged( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
            else
                DrawGradientRoundedBevelNative( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
        }

        public void DrawGradientBevelTopToBottom(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor) {
            // Shortcut for the right-rounded bevel with a 1-pixel border and TopToBottom passed as
            // the direction.
            this.DrawGradientRoundedBevel( graphics,  bounds,  radius,  fill,  borderColor, 1.0f, GradientFillDirection.TopToBottom);
        }

        public void DrawGradientOval(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            if (bypassNative || NativeGraphics.UseManagedDrawing)
                DrawGradientOvalManaged( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
            else
                DrawGradientOvalNative( graphics,  bounds,  radius,  fill,  borderColor,  borderWidth,  direction);
        }

        /// <summary>
        /// When NativeGraphics.UseManagedDrawing is true the requested mode is dropped and the stored mode stays
        /// unchanged. Only the native draw paths read smoothingMode.
        /// </summary>
        public void SetSmoothingMode(SmoothingMode mode) {
            if (NativeGraphics.UseManagedDrawing)
                return;
            this.smoothingMode = mode;
        }

        /// <summary>
        /// Builds stops at 0 and 100 from Color1 and Color4, and adds Color2 and then Color3 at 50
        /// when each is not Color.Empty. With only Color3 set the brush has three stops: Color1 at
        /// 0, Color3 at 50 and Color4 at 100. With both set it has four, two of them at 50 in that
        /// order.
        /// </summary>
        private GradientBrushInfo CreateGradientBrush(InkColor ink, GradientFillDirection direction) {
            GradientBrushInfo brush = new GradientBrushInfo();
            brush.Direction = direction;
            brush.AddStop(new GradientStop(0, ink.Color1));
            if (!ink.Color2.Equals(Color.Empty))
                brush.AddStop(new GradientStop(50, ink.Color2));
            if (!ink.Color3.Equals(Color.Empty))
                brush.AddStop(new GradientStop(50, ink.Color3));
            brush.AddStop(new GradientStop(100, ink.Color4));
            return brush;
        }

        private void DrawLineNative(Graphics graphics, Color color, float x1, float y1, float x2, float y2, float penWidth) {
            // The float endpoints become integer Points by truncation, and the instance smoothing
            // mode is set before the pen draws.
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = GraphicsContext.FromHdc((NativeHandle)hdc)) {
                context.SetSmoothingMode(this.smoothingMode);
                using(Pen pen = new Pen(color, penWidth))
                    context.DrawLine(pen, new Point((int)x1, (int)y1), new Point((int)x2, (int)y2));
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawPolylineNative(Graphics graphics, Point[] points, Color color, float penWidth) {
            // Points are copied before the HDC is taken; this path sets no smoothing mode on the
            // context.
            PointF[] nativePoints = new PointF[points.Length];
            int i;
            for(i = 0; i < points.Length; i++) {
                nativePoints[i].X = points[i].X;
                nativePoints[i].Y = points[i].Y;
            }
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = GraphicsContext.FromHdc((NativeHandle)hdc)) {
                using(Pen pen = new Pen(color, penWidth))
                    context.DrawLines(pen, nativePoints);
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawPolylineManaged(Graphics graphics, Point[] points, Color color, float penWidth) {
            using(Pen pen = new Pen(color, penWidth))
                graphics.DrawLines(pen, points);
        }

        /// <summary>
        /// Rounds the two left corners, matching the CornerFlags in the managed variant.
        /// </summary>
        private void DrawGradientRoundedSquareNative(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            RectangleF area = (RectangleF)bounds;
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = new GraphicsContext((NativeHandle)hdc)) {
                context.SetSmoothingMode(SmoothingMode.SmoothingModeDefault);
                GradientBrushInfo brush = CreateGradientBrush( fill,  direction);
                float cornerRadius = radius;
                // Integer division caps the radius at half the width: a 25-wide bounds allows at
                // most 12.
                if (radius > bounds.Width / 2)
                    cornerRadius = bounds.Width / 2;
                // A visible border here means a positive width and a color that is neither
                // Transparent nor Empty; in that case the fill is one pixel shorter than bounds.
                if (borderWidth > 0 && (borderColor != Color.Transparent && borderColor != Color.Empty))
                    context.FillRoundedRectangle(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1, RoundingShape.TopLeft | RoundingShape.BottomLeft, cornerRadius);
                else
                    context.FillRoundedRectangle(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height, RoundingShape.TopLeft | RoundingShape.BottomLeft, cornerRadius);
                // The fill above ran with default smoothing; the border stroke below uses the
                // instance mode.
                context.SetSmoothingMode(this.smoothingMode);
                // The stroke runs for any border color other than Transparent.
                if (!Color.Transparent.Equals(borderColor)) {
                    // The stroke rectangle is inset by floor((borderWidth - 1) / 2) on the left
                    // and top and shrunk by that amount plus borderWidth / 2. For borderWidth 3
                    // the inset is 1 and each size drops by 2.5; for borderWidth 1 the inset is 0
                    // and each size drops by 0.5.
                    using(Pen pen = new Pen(borderColor, borderWidth))
                        context.DrawRoundedRectangle(pen, area.X +  (int)Math.Floor((double)((borderWidth - 1) / 2)), area.Y +  (int)Math.Floor((double)((borderWidth - 1) / 2)), area.Width - (int)Math.Floor((double)((borderWidth - 1) / 2)) - borderWidth / 2, area.Height - (int)Math.Floor((double)((borderWidth - 1) / 2)) - borderWidth / 2, RoundingShape.TopLeft | RoundingShape.BottomLeft, cornerRadius);
                }
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawGradientRoundedSquareManaged(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            // Hands the same left-corner rounding to RoundedShapes, truncating radius to int (4.9
            // becomes 4); no cap at half the width is applied on this path.
            CornerFlags corners = CornerFlags.TopLeft | CornerFlags.BottomLeft;
            RoundedShapes.FillRoundedGradientCore( graphics,  bounds,  (int)radius,  corners,  fill,  borderColor,  borderWidth,  direction);
        }

        /// <summary>
        /// Same steps as the rounded square, but for the two right corners. The fill brush is built
        /// with LeftToRight, and a visible border makes the fill one pixel narrower rather than
        /// shorter.
        /// </summary>
        private void DrawGradientRoundedBevelNative(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            RectangleF area = (RectangleF)bounds;
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = new GraphicsContext((NativeHandle)hdc)) {
                context.SetSmoothingMode(SmoothingMode.SmoothingModeDefault);
                GradientBrushInfo brush = CreateGradientBrush( fill, GradientFillDirection.LeftToRight);
                float cornerRadius = radius;
                // Same integer cap as the rounded square: at most half the width.
                if (radius > bounds.Width /2 )
                    cornerRadius = bounds.Width / 2;
                if (borderWidth > 0 && (borderColor != Color.Transparent && borderColor != Color.Empty))
                    context.FillRoundedRectangle(brush, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height, RoundingShape.TopRight | RoundingShape.BottomRight, cornerRadius);
                else
                    context.FillRoundedRectangle(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height, RoundingShape.TopRight | RoundingShape.BottomRight, cornerRadius);
                context.SetSmoothingMode(this.smoothingMode);
                if (!Color.Transparent.Equals(borderColor)) {
                    using(Pen pen = new Pen(borderColor, borderWidth))
                        context.DrawRoundedRectangle(pen, area.X +  (int)Math.Floor((double)((borderWidth - 1) / 2)), area.Y +  (int)Math.Floor((double)((borderWidth - 1) / 2)), area.Width - (int)Math.Floor((double)((borderWidth - 1) / 2)) - borderWidth / 2, area.Height - (int)Math.Floor((double)((borderWidth - 1) / 2)) - borderWidth / 2, RoundingShape.TopRight | RoundingShape.BottomRight, cornerRadius);
                }
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawGradientRoundedBevelManaged(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            // Right-corner rounding for RoundedShapes, with the requested direction and radius
            // truncated to int.
            CornerFlags corners = CornerFlags.TopRight | CornerFlags.BottomRight;
            RoundedShapes.FillRoundedGradientCore( graphics,  bounds,  (int)radius,  corners,  fill,  borderColor,  borderWidth,  direction);
        }

        /// <summary>
        /// Rounds the two bottom corners with the radius passed uncapped; a visible border trims
        /// one pixel from both the width and the height of the fill.
        /// </summary>
        private void DrawGradientRoundedRectNative(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            RectangleF area = (RectangleF)bounds;
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = new GraphicsContext((NativeHandle)hdc)) {
                context.SetSmoothingMode(SmoothingMode.SmoothingModeDefault);
                GradientBrushInfo brush = CreateGradientBrush( fill,  direction);
                if (borderWidth > 0 && (borderColor != Color.Transparent && borderColor != Color.Empty))
                    context.FillRoundedRectangle(brush, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1, RoundingShape.BottomLeft | RoundingShape.BottomRight, radius);
                else
                    context.FillRoundedRectangle(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height, RoundingShape.BottomLeft | RoundingShape.BottomRight, radius);
                context.SetSmoothingMode(this.smoothingMode);
                if (!Color.Transparent.Equals(borderColor)) {
                    using(Pen pen = new Pen(borderColor, borderWidth))
                        context.DrawRoundedRectangle(pen, area.X +  (int)Math.Floor((double)((borderWidth - 1) / 2)), area.Y +  (int)Math.Floor((double)((borderWidth - 1) / 2)), area.Width - (int)Math.Floor((double)((borderWidth - 1) / 2)) - borderWidth / 2, area.Height - (int)Math.Floor((double)((borderWidth - 1) / 2)) - borderWidth / 2, RoundingShape.BottomLeft | RoundingShape.BottomRight, radius);
                }
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawGradientRoundedRectManaged(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            // Bottom-corner rounding for RoundedShapes, radius truncated to int.
            CornerFlags corners = CornerFlags.BottomLeft | CornerFlags.BottomRight;
            RoundedShapes.FillRoundedGradientCore( graphics,  bounds,  (int)radius,  corners,  fill,  borderColor,  borderWidth,  direction);
        }

        /// <summary>
        /// Rounds the two top corners with the radius capped at half the height (integer division,
        /// so a height of 15 caps at 7). The fill always covers the full bounds.
        /// </summary>
        private void DrawGradientRectNative(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            RectangleF area = (RectangleF)bounds;
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = new GraphicsContext((NativeHandle)hdc)) {
                GradientBrushInfo brush = CreateGradientBrush( fill,  direction);
                context.SetSmoothingMode(SmoothingMode.SmoothingModeDefault);
                float cornerRadius = radius;
                if (radius > bounds.Height / 2)
                    cornerRadius = bounds.Height / 2;
                context.FillRoundedRectangle(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height, RoundingShape.TopLeft | RoundingShape.TopRight, cornerRadius);
                context.SetSmoothingMode(this.smoothingMode);
                if (!Color.Transparent.Equals(borderColor)) {
                    // The border keeps the top-left corner and shrinks width and height by
                    // borderWidth / 2, with no inset.
                    using(Pen pen = new Pen(borderColor, borderWidth))
                        context.DrawRoundedRectangle(pen, area.X, area.Y, area.Width - borderWidth / 2, area.Height - borderWidth / 2, RoundingShape.TopLeft | RoundingShape.TopRight, cornerRadius);
                }
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawGradientRectManaged(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            // Top-corner rounding for RoundedShapes, radius truncated to int and not capped here.
            CornerFlags corners = CornerFlags.TopLeft | CornerFlags.TopRight;
            RoundedShapes.FillRoundedGradientCore( graphics,  bounds,  (int)radius,  corners,  fill,  borderColor,  borderWidth,  direction);
        }

        /// <summary>
        /// Draws ovals and, through DrawGradientCircleNative, circles. The fill happens before any
        /// smoothing mode is set on this context; only the border uses the instance mode.
        /// </summary>
        private void DrawGradientOvalNative(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            RectangleF area = (RectangleF)bounds;
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = new GraphicsContext((NativeHandle)hdc)) {
                GradientBrushInfo brush = CreateGradientBrush( fill,  direction);
                // With a visible border the fill shrinks by half the border width on the right and
                // bottom: a 30x30 bounds with borderWidth 2 fills 29x29, the same size the border
                // rectangle uses.
                if (borderWidth > 0 && (borderColor != Color.Transparent && borderColor != Color.Empty))
                    context.FillRoundedRectangle(brush, new RectangleF(bounds.X, bounds.Y, bounds.Width - borderWidth / 2, bounds.Height - borderWidth / 2), radius);
                else
                    context.FillRoundedRectangle(brush, area, radius);
                context.SetSmoothingMode(this.smoothingMode);
                if (!Color.Transparent.Equals(borderColor)) {
                    using(Pen pen = new Pen(borderColor, borderWidth))
                        context.DrawRoundedRectangle(pen, area.X, area.Y, area.Width - borderWidth / 2, area.Height - borderWidth / 2, radius);
                }
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawGradientOvalManaged(Graphics graphics, Rectangle bounds, float radius, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            // Radius is truncated to int; RoundedShapes.FillRoundedGradientDirected receives the
            // direction along with the border values.
            RoundedShapes.FillRoundedGradientDirected( graphics,  bounds,  (int)radius,  fill,  borderColor,  borderWidth,  direction);
        }

        /// <summary>
        /// Strokes the full bounds with no inset for the pen width, using the instance smoothing
        /// mode.
        /// </summary>
        private void DrawRoundedRectangleNative(Graphics graphics, Rectangle bounds, float radius, Color color, float penWidth) {
            RectangleF area = (RectangleF)bounds;
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = new GraphicsContext((NativeHandle)hdc)) {
                context.SetSmoothingMode(this.smoothingMode);
                using(Pen pen = new Pen(color, penWidth))
                    context.DrawRoundedRectangle(pen, area.X, area.Y, area.Width, area.Height, radius);
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawRoundedRectangleManaged(Graphics graphics, Rectangle bounds, float radius, Color color, float penWidth) {
            RoundedShapes.DrawRoundedBorder( graphics,  bounds,  (int)radius,  color,  penWidth);
        }

        /// <summary>
        /// The native ellipse sets no smoothing mode on the context and uses the full bounds.
        /// </summary>
        private void DrawEllipseNative(Graphics graphics, Color color, Rectangle bounds, float penWidth) {
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = GraphicsContext.FromHdc((NativeHandle)hdc)) {
                using(Pen pen = new Pen(color, penWidth))
                    context.DrawEllipse(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Fills the full bounds, one pixel more in each direction than the managed branch of
        /// FillCircle.
        /// </summary>
        private void FillCircleNative(Graphics graphics, Color color, Rectangle bounds) {
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = GraphicsContext.FromHdc((NativeHandle)hdc)) {
                using(SolidBrush brush = new SolidBrush(color))
                    context.FillEllipse(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Offsets the top-left corner by floor(penWidth / 2) and passes the smaller side minus
        /// ceil(penWidth) as the size. With penWidth 3 on a 20x30 bounds, the origin shifts by 1
        /// and the size is 20 - 3 = 17.
        /// </summary>
        private void DrawCircleNative(Graphics graphics, Color color, Rectangle bounds, float penWidth) {
            IntPtr hdc = graphics.GetHdc();
            using(GraphicsContext context = GraphicsContext.FromHdc((NativeHandle)hdc)) {
                context.SetSmoothingMode(this.smoothingMode);
                using(Pen pen = new Pen(color, penWidth)) {
                    if (bounds.Height <= bounds.Width)
                        context.DrawCircle(pen, bounds.X +    (int)Math.Floor((double)(penWidth / 2)), bounds.Y +  (int)Math.Floor((double)(penWidth / 2)), bounds.Height -  (int)Math.Ceiling((double)penWidth));
                    else
                        context.DrawCircle(pen, bounds.X +   (int)Math.Floor((double)(penWidth / 2)), bounds.Y +  (int)Math.Floor((double)(penWidth / 2)), bounds.Width -  (int)Math.Ceiling((double)penWidth));
                }
            }
            graphics.ReleaseHdc(hdc);
        }

        private void DrawCircleManaged(Graphics graphics, Color color, Rectangle bounds, float penWidth) {
            // Insets by floor((penWidth - 1) / 2) and shrinks each side by the truncated pen width
            // plus that inset. For penWidth 3 on a 20x30 bounds the inset is 1 and the rectangle
            // is 16x26.
            Rectangle circle = new Rectangle(bounds.X +  (int)Math.Floor((double)((penWidth - 1) / 2)), bounds.Y +  (int)Math.Floor((double)((penWidth - 1) / 2)), bounds.Width - (int)(penWidth) -  (int)Math.Floor((double)((penWidth - 1) / 2)), bounds.Height - (int)(penWidth) -  (int)Math.Floor((double)((penWidth - 1) / 2)));
            // Squares the rectangle to the side derived from the smaller bound: in the 20x30
            // example Height is greater, so the circle becomes 16x16 offset by 1 on both axes.
            if (bounds.Height <= bounds.Width)
                circle.Width = circle.Height;
            else
                circle.Height = circle.Width;
            using(Pen pen = new Pen(color, penWidth))
                graphics.DrawEllipse(pen, circle);
        }

        /// <summary>
        /// Squares the bounds to the smaller side at the same top-left and passes half that side as
        /// the radius by integer division: 30x40 becomes 30x30 with radius 15.
        /// </summary>
        private void DrawGradientCircleNative(Graphics graphics, Rectangle bounds, InkColor fill, Color borderColor, float borderWidth, GradientFillDirection direction) {
            if (bounds.Height <= bounds.Width)
                this.DrawGradientOvalNative( graphics,  new Rectangle(bounds.X, bounds.Y, bounds.Height, bounds.Height), bounds.Height / 2, fill, borderColor, borderWidth, direction);
            else
                this.DrawGradientOvalNative( graphics,  new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Width), bounds.Width / 2,  fill, borderColor, borderWidth, direction);
        }
        /// <summary>
        /// The shared session is released only by the last instance disposed, so other instances
        /// keep drawing on it. The disposed flag is set even when nothing was released, so a second
        /// call, or a call after ReleaseNativeHandle, releases nothing.
        /// </summary>
        protected void Dispose(bool disposing) {
            // The order of the && terms matters: once disposed is true the decrement is skipped,
            // so instanceCount falls only once per instance. With two live instances, the first
            // Dispose brings the count to 1 and leaves the session running; the second brings it
            // to 0 and shuts it down.
            if(!disposed && --instanceCount == 0 && !bypassNative && nativeToken != IntPtr.Zero)
            {
                NativeGraphics.Shutdown(nativeToken);
                nativeToken = IntPtr.Zero;
            }
            disposed = true;
        }
    }
}
