namespace EvreRex.Common.Drawing
{
    /// <summary>
    /// The way an InkColor gradient runs across a shape
    /// </summary>
    public enum GradientFillDirection
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        Vertical = TopToBottom,
        // Spelled as its caller (the scroll bar) writes it.
        Horizonal = LeftToRight
    }
}
