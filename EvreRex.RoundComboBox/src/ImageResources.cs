using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Globalization;

[DebuggerNonUserCode]
internal sealed class ImageResources
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal ImageResources()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			ResourceManager manager = new ResourceManager(StringDecoder.ResolveString(1179906707), typeof(ImageResources).Assembly);
			resourceManager = manager;
		}
		return resourceManager;
	}

	internal static CultureInfo GetResourceCulture()
	{
		return resourceCulture;
	}

	internal static void SetResourceCulture(CultureInfo culture)
	{
		resourceCulture = culture;
	}

	internal static Bitmap GetPrimaryBitmap()
	{
		object @object = GetResourceManager().GetObject(StringDecoder.ResolveString(1179906374), resourceCulture);
		return (Bitmap)@object;
	}

	internal static Bitmap GetSecondaryBitmap()
	{
		object @object = GetResourceManager().GetObject(StringDecoder.ResolveString(1179906390), resourceCulture);
		return (Bitmap)@object;
	}
}
