namespace EvreRex.Common.Layout
{
    /// <summary>
    /// Where content sits in its bounds: at the left (Near) or right (Far) edge, vertically centred
    /// </summary>
    public enum Alignment
    {
        Near,
        Far,
        MiddleLeft = Near
    }
}
