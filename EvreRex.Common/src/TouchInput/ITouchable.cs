using System.Drawing;

namespace EvreRex.Common.TouchInput
{
    /// <summary>
    /// Content scrolled by a TouchHandler: a document larger than its view, shown from an offset.
    /// </summary>
    public interface ITouchable
    {
        Size DocumentDimensions
        {
            get;
        }

        Size ViewDimensions
        {
            get;
        }

        int OffsetX
        {
            get;
            set;
        }

        int OffsetY
        {
            get;
            set;
        }

        /// <summary>
        /// Receives each touch event with the press point (begin) and the current point (end).
        /// </summary>
        void TouchAction(TouchEventType e, int beginX, int beginY, int endX, int endY);
    }
}
