/*
 * Exposes the view size, the strip kept for a vertical scrollbar, and the view and document
 * heights; the list and its inner item scroller implement it.
 */
using System.Drawing;

namespace EvreRex.TouchList
{
    interface IVerticallyScrollable
    {
        Size ViewDimensions
        {
            get;
        }

        Rectangle VerticalScrollBarArea
        {
            get;
        }

        int VerticalViewDimension
        {
            get;
        }

        int VerticalDocumentDimension
        {
            get;
        }
    }
}
