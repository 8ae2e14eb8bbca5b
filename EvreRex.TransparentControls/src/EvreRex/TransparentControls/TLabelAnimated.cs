using System;
using System.Windows.Forms;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Label whose text an IAnimator moves. The label itself is not among these files; IAnimator
	/// only names it.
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
