namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Vibration feedback of a handheld device. A desktop has no vibration motor, so it does nothing.
	/// </summary>
	internal class Vibrator
	{
		public void Vibrate(int milliseconds)
		{
		}
	}
}
