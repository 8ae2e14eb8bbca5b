// Stand-in for the hidden string table of EvreRex.TransparentControls, which this library does not
// hold: it decodes nothing and gives an empty string for every id.
namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Resolver of the hidden strings. Their table is not in this library, so it decodes nothing:
	/// every id gives an empty string.
	/// </summary>
	internal static class StringLookup
	{
		public static string GetString(int id)
		{
			return string.Empty;
		}
	}
}
