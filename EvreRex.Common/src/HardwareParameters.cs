using System.Drawing;

namespace EvreRex.Common
{
    /// <summary>
    /// Parameters of the display the controls run on
    /// </summary>
    public static class HardwareParameters
    {
        /// <summary>
        /// Scale of the display against 96 dpi
        /// </summary>
        public static class ScaleFactor
        {
            private static SizeF m_ScaleDimensions = new SizeF(1f, 1f);

            /// <summary>
            /// Horizontal and vertical scale; 1 at 96 dpi
            /// </summary>
            public static SizeF ScaleDimensions
            {
                get { return m_ScaleDimensions; }
            }

            /// <summary>
            /// Takes the scale from a control's dots per inch. Empty dimensions leave it unchanged.
            /// </summary>
            public static void DetectResolutionSize(SizeF autoScaleDimensions)
            {
                if (autoScaleDimensions.Width > 0 && autoScaleDimensions.Height > 0)
                {
                    m_ScaleDimensions = new SizeF(autoScaleDimensions.Width / 96f, autoScaleDimensions.Height / 96f);
                }
            }
        }
    }
}
