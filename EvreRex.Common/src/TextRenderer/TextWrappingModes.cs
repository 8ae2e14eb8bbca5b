namespace EvreRex.Common.TextRenderer
{
    /// <summary>
    /// What text does when it is wider than its box
    /// </summary>
    public enum TextWrappingModes
    {
        NoWrap,
        Truncate,
        WordWrap
    }
}
