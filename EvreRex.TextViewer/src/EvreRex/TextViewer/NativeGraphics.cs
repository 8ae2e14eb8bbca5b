namespace EvreRex.TextViewer {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using EvreRex.Common.Drawing;

    /// <summary>
    /// The GDI+ session ShapeRenderer's native path draws through. On the desktop System.Drawing
    /// is GDI+ itself, so UseManagedDrawing stays true and ShapeRenderer takes its managed path;
    /// the types below are the managed System.Drawing form of that native path.
    /// </summary>
    internal static class NativeGraphics {
        internal static bool UseManagedDrawing = true;

        /// <summary>
        /// Starts a session. System.Drawing needs none, so the token stays zero.
        /// </summary>
        internal static void Startup(out IntPtr token, StartupConfig config, out StartupInfo info) {
            token = IntPtr.Zero;
            info = new StartupInfo();
        }

        internal static void Shutdown(IntPtr token) {
        }
    }

    internal class StartupConfig {
    }

    internal class StartupInfo {
    }

    /// <summary>
    /// A colour at a position from 0 (start) to 100 (end) of a gradient
    /// </summary>
    internal struct GradientStop {
        internal int Position;
        internal Color Color;

        internal GradientStop(int position, Color color) {
            Position = position;
            Color = color;
        }
    }

    /// <summary>
    /// A linear gradient: its Direction and its stops, added in order by AddStop
    /// </summary>
    internal sealed class GradientBrushInfo {
        internal GradientFillDirection Direction;
        private readonly List<GradientStop> stops = new List<GradientStop>();

        internal void AddStop(GradientStop stop) {
            stops.Add(stop);
        }

        internal Brush CreateBrush(RectangleF area) {
            float angle = Direction == GradientFillDirection.TopToBottom ? 90f : (Direction == GradientFillDirection.BottomToTop ? 270f : 0f);
            LinearGradientBrush brush = new LinearGradientBrush(area, stops[0].Color, stops[stops.Count - 1].Color, angle);
            ColorBlend blend = new ColorBlend(stops.Count);
            for (int i = 0; i < stops.Count; i++) {
                blend.Colors[i] = stops[i].Color;
                blend.Positions[i] = stops[i].Position / 100f;
            }
            brush.InterpolationColors = blend;
            return brush;
        }
    }

    [Flags]
    internal enum RoundingShape {
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 4,
        BottomRight = 8
    }

    /// <summary>
    /// Drawing on a device context: outlines, fills and rectangles with some corners rounded
    /// </summary>
    internal sealed class GraphicsContext : IDisposable {
        private const RoundingShape AllCorners = RoundingShape.TopLeft | RoundingShape.TopRight | RoundingShape.BottomLeft | RoundingShape.BottomRight;
        private readonly Graphics graphics;

        internal GraphicsContext(NativeHandle hdc) {
            graphics = Graphics.FromHdc(hdc.Value);
        }

        internal static GraphicsContext FromHdc(NativeHandle hdc) {
            return new GraphicsContext(hdc);
        }

        internal void SetSmoothingMode(EvreRex.Common.Drawing.SmoothingMode mode) {
            graphics.SmoothingMode = (System.Drawing.Drawing2D.SmoothingMode)mode;
        }

        internal void FillPolygon(SolidBrush brush, PointF[] points) {
            graphics.FillPolygon(brush, points);
        }

        internal void DrawLine(Pen pen, Point from, Point to) {
            graphics.DrawLine(pen, from.X, from.Y, to.X, to.Y);
        }

        internal void DrawLines(Pen pen, PointF[] points) {
            graphics.DrawLines(pen, points);
        }

        internal void FillRoundedRectangle(GradientBrushInfo fill, float x, float y, float width, float height, RoundingShape corners, float radius) {
            RectangleF area = new RectangleF(x, y, width, height);
            using (GraphicsPath path = RoundedPath(area, corners, radius))
            using (Brush brush = fill.CreateBrush(area))
                graphics.FillPath(brush, path);
        }

        internal void DrawRoundedRectangle(Pen pen, float x, float y, float width, float height, RoundingShape corners, float radius) {
            using (GraphicsPath path = RoundedPath(new RectangleF(x, y, width, height), corners, radius))
                graphics.DrawPath(pen, path);
        }

        internal void FillRoundedRectangle(GradientBrushInfo fill, RectangleF area, float radius) {
            FillRoundedRectangle(fill, area.X, area.Y, area.Width, area.Height, AllCorners, radius);
        }

        internal void DrawRoundedRectangle(Pen pen, float x, float y, float width, float height, float radius) {
            DrawRoundedRectangle(pen, x, y, width, height, AllCorners, radius);
        }

        internal void DrawEllipse(Pen pen, int x, int y, int width, int height) {
            graphics.DrawEllipse(pen, x, y, width, height);
        }

        internal void FillEllipse(SolidBrush brush, int x, int y, int width, int height) {
            graphics.FillEllipse(brush, x, y, width, height);
        }

        internal void DrawCircle(Pen pen, int x, int y, int diameter) {
            graphics.DrawEllipse(pen, x, y, diameter, diameter);
        }

        public void Dispose() {
            graphics.Dispose();
        }

        private static GraphicsPath RoundedPath(RectangleF r, RoundingShape corners, float radius) {
            GraphicsPath path = new GraphicsPath();
            float d = Math.Min(2 * radius, Math.Min(r.Width, r.Height));
            if (d <= 0) {
                path.AddRectangle(r);
                return path;
            }
            AddCorner(path, corners, RoundingShape.TopLeft, r.X, r.Y, d, 180);
            AddCorner(path, corners, RoundingShape.TopRight, r.Right - d, r.Y, d, 270);
            AddCorner(path, corners, RoundingShape.BottomRight, r.Right - d, r.Bottom - d, d, 0);
            AddCorner(path, corners, RoundingShape.BottomLeft, r.X, r.Bottom - d, d, 90);
            path.CloseFigure();
            return path;
        }

        // A rounded corner is a quarter arc; a square one is the corner point of its box.
        private static void AddCorner(GraphicsPath path, RoundingShape corners, RoundingShape corner, float x, float y, float d, float start) {
            if ((corners & corner) == corner) {
                path.AddArc(x, y, d, d, start, 90);
            } else {
                float px = (start == 180 || start == 90) ? x : x + d;
                float py = (start == 180 || start == 270) ? y : y + d;
                path.AddLine(px, py, px, py);
            }
        }
    }

    /// <summary>
    /// Two-colour gradient fills of a region
    /// </summary>
    internal static class BitmapHelpers {
        internal static void FillGradient(Bitmap bitmap, Rectangle bounds, Color startColor, Color endColor) {
            using (Graphics graphics = Graphics.FromImage(bitmap))
                FillGradient(graphics, bounds, startColor, endColor);
        }

        internal static void FillGradient(Graphics graphics, Rectangle bounds, Color startColor, Color endColor) {
            GradientFill.Fill(graphics, bounds, startColor, endColor, GradientFill.FillDirection.LeftToRight);
        }
    }
}
