using System;
using System.Drawing;

/// <summary>
/// Display surface of a part, a drawable that is not a control.
/// </summary>
internal
interface IDisplayControl
{
    Color       BackColor { get; set; }
    int         Left { get; set; }

    Point       Location { get; set; }
    Size        Size { get; set; }

    bool        Visible { get; set; }

    /// <summary>
    /// Paints the part onto the given graphics surface rather than through its own paint cycle.
    /// </summary>
    void        DrawTo(Graphics   g);
    int         Top { get; set; }
    int         Width { get; set; }
    int         Height { get; set; }
    int         TabIndex { get; set; }
    /// <summary>
    /// Tag is an int here, unlike the object-typed Tag of a Windows Forms control.
    /// </summary>
    int         Tag { get; set; }

    event EventHandler Click;
}
