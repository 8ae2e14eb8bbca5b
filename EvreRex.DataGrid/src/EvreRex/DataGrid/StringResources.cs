// Stand-in for the hidden string table of EvreRex.DataGrid, which is not part of this source: it
// decodes nothing and gives an empty string for every id.
namespace EvreRex.DataGrid
{
	/// <summary>
	/// Resolver of the assembly's hidden strings. Their data is not part of this source, so every
	/// id resolves to an empty string.
	/// </summary>
	internal static class StringResources
	{
		internal static string GetString(int id)
		{
			return string.Empty;
		}
	}
}
