using System;

/// <summary>
/// The corners of a rectangle that are rounded
/// </summary>
[Flags]
internal enum CornerFlags
{
    TopLeft = 1,
    TopRight = 2,
    BottomLeft = 4,
    BottomRight = 8
}
