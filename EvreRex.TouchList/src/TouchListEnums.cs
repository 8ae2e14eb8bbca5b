namespace EvreRex.TouchList
{
    /// <summary>
    /// When the list's scroll bar is shown
    /// </summary>
    public enum ScrollbarAnimationType
    {
        Off,
        AlwaysVisible,
        VisibleDuringScrolling
    }

    /// <summary>
    /// Where separator lines are drawn between rows
    /// </summary>
    public enum SeparatorVisibilityOption
    {
        NotVisible,
        NotVisibleAroundSelectedRow,
        AlwaysVisible
    }

    /// <summary>
    /// What changed the selection
    /// </summary>
    public enum SelectionType
    {
        ByDeveloper,
        ByKeyboard,
        ByMouse,
        ByDataBindingPositionChanged
    }

    /// <summary>
    /// How an edit ended: its value is written back (Accept) or dropped (Cancel)
    /// </summary>
    public enum EditingFinishedType
    {
        Accept,
        Cancel
    }

    /// <summary>
    /// The way reloaded content slides in; None reloads in place
    /// </summary>
    public enum AnimationDirection
    {
        None,
        LeftToRight,
        RightToLeft
    }
}
