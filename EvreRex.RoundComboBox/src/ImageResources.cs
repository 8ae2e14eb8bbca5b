/*
 * Supplies two bitmaps from the assembly's embedded resources through one ResourceManager created
 * on first use; both lookups use the culture set through SetResourceCulture.
 */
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
			resourceManager = new ResourceManager(StringDecoder.ResolveString(1179906707), typeof(ImageResources).Assembly);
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
		// While no culture has been set, resourceCulture is null and ResourceManager falls back to
		// the current UI culture; the object it finds is cast to Bitmap.
		return (Bitmap)GetResourceManager().GetObject(StringDecoder.ResolveString(1179906374), resourceCulture);
	}

	internal static Bitmap GetSecondaryBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringDecoder.ResolveString(1179906390), resourceCulture);
	}
}
