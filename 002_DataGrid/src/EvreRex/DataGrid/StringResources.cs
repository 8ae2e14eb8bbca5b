namespace EvreRex.DataGrid
{
	/// <summary>
	/// Resolver of the assembly's hidden strings. Their data is not part of this source, so every
	/// id resolves to an empty string.
	/// </summary>
	internal static class StringResources
	{
		internal static string ct(int id)
		{
			return string.Empty;
		}
	}
}
