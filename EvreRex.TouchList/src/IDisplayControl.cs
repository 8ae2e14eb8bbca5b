using System;
using System.Drawing;

/// <summary>
/// Display surface of a part, a drawable that is not a control.
/// </summary>
internal
interface IDisplayControl
{
    Color       BorderColor { get; set; }
    int         Radius { get; set; }

    Point       Location { get; set; }
    Size        Size { get; set; }

    bool        Visible { get; set; }

    /// <summary>
    /// Paints the part onto the given graphics surface rather than through its own paint cycle.
    /// </summary>
    void        DrawTo(Graphics   g);
    int         PageSize { get; set; }
    int         Maximum { get; set; }
    int         Minimum { get; set; }
    int         TabIndex { get; set; }
    int         Value { get; set; }

    event EventHandler ValueChanged;
}
