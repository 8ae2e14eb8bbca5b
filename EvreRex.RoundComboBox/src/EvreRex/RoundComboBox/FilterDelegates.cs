/// <summary>
/// Declares two delegate types: a callback receiving an IList, and a filtered-list factory.
/// </summary>
internal delegate void ListCallback(System.Collections.IList list);

namespace EvreRex.RoundComboBox
{
  using System.Collections;

  /// <summary>
  /// Because the search text is passed by ref, an implementation can overwrite the caller's
  /// variable.
  /// </summary>
  public delegate IList FilteredListFactory(object originalDataSource, string textBoxText, ref string currentSearchText);
}
