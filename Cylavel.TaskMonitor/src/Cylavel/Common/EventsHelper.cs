using System;

namespace Cylavel.Common
{
    public static class EventsHelper
    {
        /// <summary>
        /// Raises an event that may have no subscriber.
        /// </summary>
        public static void FireEvent(Delegate handler, object sender, EventArgs e)
        {
            if (handler != null)
                handler.DynamicInvoke(sender, e);
        }
    }
}
