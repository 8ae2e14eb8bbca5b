/*
 * Holds the combo box's shared look: colors, gradient and ink settings, fixed size ratios and
 * pixel sizes. The plain static fields can be reassigned at run time and change every user at
 * once, while the readonly ones are fixed once the type is loaded.
 */
using System.Drawing;
using EvreRex.Common.Drawing;
using static EvreRex.Common.Drawing.GradientFill;

internal sealed class Theme
{
    /// <summary>
    /// m_ResizeScale and scaleSize.Width are multiplied in GetScaledWidth; with both at their
    /// default of 1 the result is 1, and halving either one gives 0.5.
    /// </summary>
    private static float m_ResizeScale = 1;
    /// <summary>
    /// GetBorderWidth returns this value unchanged, so that method yields 6.
    /// </summary>
    private static int m_RoundCoeff = 6;

    public static Color lightBackground = Color.FromArgb(254, 254, 254);
    public static Color lightBorder = Color.FromArgb(207, 207, 207);

    public static FillDirection gradientDirection = FillDirection.Left;
    public static int gradientOffset = 0;
    public static InkColor inkPalette = new InkColor(Color.FromArgb(74, 77, 74), Color.Empty, Color.Empty, Color.FromArgb(33, 33, 33));

    public static int itemHeight = 25;

    public static Color disabledColor = Color.LightGray;
    public static Color textColor = Color.FromArgb(76, 76, 76);

    public static Color hoverBackground = Color.FromArgb(254, 254, 254);
    public static Color hoverBorder = Color.FromArgb(207, 207, 207);
    public static Color pressedBackground = Color.FromArgb(254, 254, 254);
    public static Color pressedBorder = Color.FromArgb(207, 207, 207);
    public static Color focusBackground = Color.FromArgb(254, 254, 254);
    public static Color focusBorder = Color.FromArgb(207, 207, 207);
    public static Color disabledBorder = Color.FromArgb(162, 162, 162);
    public static Color arrowColor = Color.FromArgb(87, 87, 87);
    public static Color arrowHighlight = Color.White;

    public static readonly float headerRatio = 0.36363637f;
    public static readonly float buttonRatio = 0.3125f;
    public static readonly float iconRatio = 0.175f;
    public static readonly float fullRatio = 1f;
    public static readonly float separatorRatio = 0.27272728f;
    public static readonly float paddingRatio = 0.375f;
    public static readonly float topGap = 0.06153846f;
    public static readonly float bottomGap = 0.06153846f;

    public static readonly int rowHeight = 22;

    public static Color shadowColor = Color.FromArgb(76, 76, 76);

    public static readonly int cornerRadius = 5;
    public static readonly int innerRadius = 5;
    public static readonly Size buttonSize = new Size(150, 22);
    public static readonly int minWidth = 150;

    /// <summary>
    /// This field is public and writable, so any caller can change what GetScaledWidth returns; for
    /// example, a width of 1.5 gives 1.5 at the default resize scale.
    /// </summary>
    public static SizeF scaleSize = new SizeF(1f, 1f);

    public static float GetScaledWidth()
    {
        return m_ResizeScale * scaleSize.Width;
    }

    public static int GetBorderWidth()
    {
        return m_RoundCoeff;
    }
}
