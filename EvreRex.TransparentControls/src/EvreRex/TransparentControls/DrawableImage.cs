using System.Drawing;
using System.Reflection;
using EvreRex.Common;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// A decoded PNG image with alpha that the buttons draw for each state, loaded from a file, an
	/// embedded resource or bytes. The loaders throw when the image cannot be read.
	/// </summary>
	internal class DrawableImage : DrawableBitmap
	{
		private DrawableImage(string path) : base(path) { }

		private DrawableImage(Assembly assembly, string resourceName) : base(assembly, resourceName) { }

		private DrawableImage(byte[] data) : base(data) { }

		public static DrawableImage FromFile(string path)
		{
			return new DrawableImage(path);
		}

		/// <summary>
		/// Loads an embedded resource; a part of its name is enough, as for PngImage.ImageFromResx.
		/// </summary>
		public static DrawableImage FromResource(Assembly assembly, string name)
		{
			return new DrawableImage(assembly, GetResourceName(assembly, name));
		}

		public static DrawableImage FromBytes(byte[] data)
		{
			return new DrawableImage(data);
		}

		/// <summary>
		/// The full name of the first resource of the assembly that contains the given part
		/// </summary>
		public static string GetResourceName(Assembly assembly, string partialName)
		{
			return PngImage.GetRealResourceName(assembly, partialName);
		}
	}
}
