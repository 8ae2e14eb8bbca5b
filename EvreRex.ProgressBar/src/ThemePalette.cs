/*
 * Groups a theme's filled and pending inks with its border color.
 */
using System.Drawing;
using EvreRex.Common.Drawing;

internal struct ThemePalette
{
    public InkColor fill;
    public InkColor emptyFill;
    public Color borderColor;
}
