namespace EvreRex.TransparentControls
{
	/// <summary>
	/// How a control's text is broken into lines
	/// </summary>
	public enum WrapperMode
	{
		/// <summary>
		/// Lines break between words where the next word would pass the text frame.
		/// </summary>
		Automatic = 0,
	}
}
