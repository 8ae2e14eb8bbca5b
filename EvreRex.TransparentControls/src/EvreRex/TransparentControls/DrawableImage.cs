using System.Drawing;
using System.Reflection;
using EvreRex.Common;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// A decoded PNG image with alpha that the buttons draw for each state; DrawableBitmap under
	/// the names the buttons call. The loaders throw when the image cannot be read.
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

		public static DrawableImage LoadFromPathOfTransparentFile(string path)
		{
			return FromFile(path);
		}

		/// <summary>
		/// Loads an embedded resource; a part of its name is enough, as for PngImage.ImageFromResx.
		/// </summary>
		public static DrawableImage FromResource(Assembly assembly, string name)
		{
			return new DrawableImage(assembly, GetResourceName(assembly, name));
		}

		public static DrawableImage FromResx(Assembly assembly, string name)
		{
			return FromResource(assembly, name);
		}

		public static DrawableImage LoadTransparentImageInAssembly(Assembly assembly, string name)
		{
			return FromResource(assembly, name);
		}

		public static DrawableImage LoadPNG(Assembly assembly, string name)
		{
			return FromResource(assembly, name);
		}

		public static DrawableImage FromBytes(byte[] data)
		{
			return new DrawableImage(data);
		}

		public static DrawableImage FromByteArray(byte[] data)
		{
			return FromBytes(data);
		}

		public static DrawableImage LoadFromArray(byte[] data)
		{
			return FromBytes(data);
		}

		/// <summary>
		/// The full name of the first resource of the assembly that contains the given part
		/// </summary>
		public static string GetResourceName(Assembly assembly, string partialName)
		{
			return PngImage.GetRealResourceName(assembly, partialName);
		}

		public static string ResolveResourceName(Assembly assembly, string partialName)
		{
			return GetResourceName(assembly, partialName);
		}

		public static string GetFullResourceName(Assembly assembly, string partialName)
		{
			return GetResourceName(assembly, partialName);
		}

		public Size GetImageSize()
		{
			return GetSize();
		}

		/// <summary>
		/// Same as Draw: the rectangle's Width and Height hold its right and bottom edges.
		/// </summary>
		public void RenderImage(Graphics gr, Rectangle ltrb)
		{
			Draw(gr, ltrb);
		}
	}
}
