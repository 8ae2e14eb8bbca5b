/*
 * Outcome of committing an edit: Accept (implicit zero, the default) or Cancel.
 */
namespace EvreRex.DataGrid
{
	public enum CommitTypes
	{
		Accept,
		Cancel
	}
}
