using System;
using System.Drawing;

namespace EvreRex.Common
{
    /// <summary>
    /// Raised when a control's image has changed
    /// </summary>
    public delegate void GraphicsChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// A control that hands the part of its image under a child to that child
    /// </summary>
    public interface IControlBitmap
    {
        /// <summary>
        /// Draws the part of this control's image inside area (in this control's coordinates) at the
        /// origin of gfx.
        /// </summary>
        void GetMyBackground(Graphics gfx, Rectangle area);

        /// <summary>
        /// Raised when this control's image has changed
        /// </summary>
        event GraphicsChangedEventHandler GraphicsChanged;
    }
}
