using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Brush color cache support to prevent activate GC
/// </summary>
internal sealed class BrushCache
{
    #region Fields (1)

    /// <summary>
    /// Brushes are keyed by Color, so each distinct colour is created once and shared by every
    /// control instance.
    /// </summary>
    private static Hashtable cachedBrushes;

    #endregion Fields 

    #region Constructors (1)

    static BrushCache()
    {
        cachedBrushes = new Hashtable();
    }

    #endregion Constructors 
    #region Methods (2)
    // Public Methods (2) 

    /// <summary>
    /// Configurate the color to use the cached solid brush color
    /// </summary>
    /// <param name="cl">Color</param>
    /// <returns>Solid brush color to use</returns>
    public static SolidBrush GetBrush(Color cl)
    {
        if (cachedBrushes[cl] != null)
            return (SolidBrush)cachedBrushes[cl];

        SolidBrush brush = new SolidBrush(cl);
        cachedBrushes[cl] = brush;
        return brush;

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
