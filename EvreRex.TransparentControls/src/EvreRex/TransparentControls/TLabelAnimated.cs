using System;
using System.Windows.Forms;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Label whose text an IAnimator moves. It has no members of its own here; IAnimator only
	/// names it.
	/// </summary>
	public class TLabelAnimated : Control
	{
	}

	/// <summary>
	/// Arguments of AnimationCycleCompleted
	/// </summary>
	public class AnimationCycleArgs : EventArgs
	{
	}
}
