using System.Drawing;
using EvreRex.Common.Drawing;

/// <summary>
/// Two-colour gradient fills for RoundedShapes
/// </summary>
internal static class GradientPainter
{
  internal enum GradientOrientation
  {
    Vertical,
    Horizontal
  }

  /// <summary>
  /// Fills the rectangle from one colour to the other, top to bottom or left to right.
  /// </summary>
  internal static void Fill(Graphics graphics, Rectangle area, Color from, Color to,
    GradientOrientation orientation)
  {
    GradientFill.Fill(graphics, area, from, to,
      orientation == GradientOrientation.Vertical ?
      GradientFill.FillDirection.TopToBottom : GradientFill.FillDirection.LeftToRight);
  }
}
