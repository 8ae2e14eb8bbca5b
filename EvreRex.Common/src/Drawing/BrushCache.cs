using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvreRex.Common.Drawing;

/// <summary>
/// Brush and pen color cache support to prevent activate GC
/// </summary>
public sealed class PenBrushUtils
{
    #region Fields (1)

    /// <summary>
    /// Brushes are keyed by Color, so each distinct colour is created once and shared by every
    /// control instance.
    /// </summary>
    private static Hashtable cachedBrushes;

    /// <summary>
    /// Pens are keyed by Color in the same way; callers may set the pen width before each use.
    /// </summary>
    private static Hashtable cachedPens;

    #endregion Fields 

    #region Constructors (1)

    static PenBrushUtils()
    {
        cachedBrushes = new Hashtable();
        cachedPens = new Hashtable();
    }

    #endregion Constructors 
    #region Methods (2)
    // Public Methods (2) 

    /// <summary>
    /// Configurate the color to use the cached solid brush color
    /// </summary>
    /// <param name="cl">Color</param>
    /// <returns>Solid brush color to use</returns>
    public static SolidBrush GetSolidBrush(Color cl)
    {
        if (cachedBrushes[cl] != null)
            return (SolidBrush)cachedBrushes[cl];

        SolidBrush brush = new SolidBrush(cl);
        cachedBrushes[cl] = brush;
        return brush;

    }

    /// <summary>
    /// Configurate the color to use the cached pen color
    /// </summary>
    /// <param name="cl">Color</param>
    /// <returns>Pen to use</returns>
    public static Pen GetPen(Color cl)
    {
        Pen pen = (Pen)cachedPens[cl];
        if (pen == null)
        {
            pen = new Pen(cl);
            cachedPens[cl] = pen;
        }
        return pen;
    }

    /// <summary>
    /// Clear internal table that store solid brush cached color
    /// </summary>
    public static void ClearBrushes()
    {
        // Clear drops the table's references but does not dispose the brushes. Since the table is
        // static, this also empties the cache for every other ProgressBar.
        cachedBrushes.Clear();
    }

    #endregion Methods 
}
