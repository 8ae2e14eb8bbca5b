using System;
using System.Drawing;

/// <summary>
/// Display surface of a part, using paired getter and setter methods instead of properties; each
/// setter takes the value its getter returns.
/// </summary>
internal
interface IDisplayControl
{
    Color       BackColor();
    void        BackColor(Color      value);
    int         Left();
    void        Left(int        value);

    Point       Location();
    void        Location(Point      value);
    Size        Size();
    void        Size(Size       value);

    bool        Visible();
    void        Visible(bool       value);

    /// <summary>
    /// Paints the part onto the given graphics surface rather than through its own paint cycle.
    /// </summary>
    void        DrawTo(Graphics   g);
    int         Top();
    void        Top(int        value);
    int         Width();
    void        Width(int        value);
    int         Height();
    void        Height(int        value);
    int         TabIndex();
    void        TabIndex(int        value);
    /// <summary>
    /// Tag is an int here, unlike the object-typed Tag of a Windows Forms control.
    /// </summary>
    int         Tag();
    void        Tag(int        value);

    /// <summary>
    /// Click handlers are attached and detached through these two methods, so each added handler
    /// needs a matching remove.
    /// </summary>
    void        AddClick(EventHandler value);
    void        RemoveClick(EventHandler value);
}
