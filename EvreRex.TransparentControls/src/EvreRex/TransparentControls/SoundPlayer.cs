using System.IO;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Plays a WAV sound from a stream or from bytes.
	/// </summary>
	internal class SoundPlayer
	{
		private readonly System.Media.SoundPlayer player;

		public SoundPlayer(Stream stream)
		{
			player = new System.Media.SoundPlayer(stream);
		}

		public SoundPlayer(byte[] data) : this(new MemoryStream(data))
		{
		}

		public void Play()
		{
			player.Play();
		}
	}
}
