using System.Drawing;
using EvreRex.Common.Drawing;

/// <summary>
/// Two-colour gradient fills for RoundedBorderPainter
/// </summary>
internal static class Gradients
{
    internal enum GradientDirection
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Fills the rectangle from one colour to the other, top to bottom or left to right.
    /// </summary>
    internal static void Fill(Graphics graphics, Rectangle area, Color from, Color to, GradientDirection direction)
    {
        GradientFill.Fill(graphics, area, from, to, direction == GradientDirection.Vertical ? GradientFill.FillDirection.TopToBottom : GradientFill.FillDirection.LeftToRight);
    }
}
