namespace EvreRex.Common.TouchInput
{
    /// <summary>
    /// What a TouchHandler reports to its ITouchable
    /// </summary>
    public enum TouchEventType
    {
        /// <summary>
        /// The finger went down; begin and end are the press point.
        /// </summary>
        Down,
        /// <summary>
        /// The finger was lifted; begin is the press point, end the release point.
        /// </summary>
        Up,
        /// <summary>
        /// A press and release without a drag; sent after Up.
        /// </summary>
        Click,
        /// <summary>
        /// The finger moved further than the drag threshold.
        /// </summary>
        DragStarted,
        /// <summary>
        /// A drag step; end is the current point.
        /// </summary>
        Dragging,
        /// <summary>
        /// The finger was lifted after a drag.
        /// </summary>
        DragFinished,
        /// <summary>
        /// The content stopped after a drag, with or without inertia.
        /// </summary>
        KineticScrollFinished
    }
}
