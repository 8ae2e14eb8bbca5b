using System.Drawing;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Обработчик завершения цикла анимации
	/// </summary>
	public delegate void AnimationCycleCompletedHandler(object sender, AnimationCycleArgs e);

	/// <summary>
	/// Тип анимации
	/// </summary>
	public enum AnimationType
	{
		/// <summary>
		/// Explicit values, which must be kept stable.
		/// </summary>
		MoveFromLeftToRight = 0,
		MoveFromRightToLeft = 1,
		MoveFromTopToBottom = 2,
		MoveFromBottomToTop = 3,
	}

	/// <summary>
	/// Аниматор текста
	/// </summary>
	public interface IAnimator
	{
		/// <summary>
		/// This returns the new text location for each animation step.
		/// </summary>
		Point ChangeTextLocation(TLabelAnimated tLabelAnimated);
		event AnimationCycleCompletedHandler AnimationCycleCompleted;
	}
}
