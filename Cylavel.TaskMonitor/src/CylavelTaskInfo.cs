using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace Cylavel.TaskMonitor
{
  /// <summary>
  /// Only public fields with a public setter are written to XML; live state and process are
  /// excluded so a saved list holds configuration only.
  /// </summary>
  [System.Serializable]
  public class CylavelTaskInfo
  {
    /// <summary>
    /// Order matters only by convention; values follow the launch, load, initialize, run and close
    /// sequence, with Failed and Unknown outside it.
    /// </summary>
    public enum RuntimeState : int
    {
      /// <summary>
      /// Task launching started, but not confirmed via status received.
      /// </summary>
      Started,

      /// <summary>
      /// Task received a load command.
      /// </summary>
      Loading,

      /// <summary>
      /// Task loaded (any error involved will cause this to not occur).
      /// </summary>
      Loaded,

      /// <summary>
      /// Task received an initialization command.
      /// </summary>
      Initializing,

      /// <summary>
      /// Task initialized (any error involved will cause this to not occur).
      /// </summary>
      Initialized,

      /// <summary>
      /// Task is active (confirmed via status or otherwise).
      /// </summary>
      Running,

      /// <summary>
      /// Task received an close command.
      /// </summary>
      Closing,

      /// <summary>
      /// Task closed (not running anymore)
      /// </summary>
      Closed,

      /// <summary>
      /// Task failed to start, was forcibly terminated, or something to this effect that prevents normal processing.
      /// </summary>
      Failed,

      /// <summary>
      /// State of task is unknown.
      /// </summary>
      Unknown
    }

    /// <summary>
    /// A byte, so ids range from 0 to 255; nothing here checks that ids are unique.
    /// </summary>
    public byte Id = 0;

    public bool Enabled = true;

    public bool Debug = false;

    public string Name = string.Empty;

    public string Path = string.Empty;

    public string Args = string.Empty;

    /// <summary>
    /// Not persisted, so every task read from XML starts as Unknown until the supervisor sets it.
    /// </summary>
    [XmlIgnore]
    public RuntimeState State = RuntimeState.Unknown;

    /// <summary>
    /// Holds the launched process at runtime; null until started and never saved.
    /// </summary>
    [XmlIgnore]
    public Process Process = null;

    /// <summary>
    /// Required by XmlSerializer, which builds each entry with this constructor before filling
    /// fields.
    /// </summary>
    public CylavelTaskInfo()
    {
    }

    public CylavelTaskInfo(byte id, string name, string path, string args)
    {
      Id = id;
      Name = name;
      Path = path;
      Args = args;
    }

    /// <summary>
    /// <para>IComparer for sorting a list of Cylavel Tasks into ascending order by their Task Id.</para>
    /// <code>
    /// List{CylavelTaskInfo} list = new List{CylavelTaskInfo}(taskInfo.Values);
    /// list.Sort(CylavelTaskInfo.SortByAscendingTaskId);
    /// </code>
    /// </summary>
    public static IComparer<CylavelTaskInfo> SortByAscendingTaskId
    {
      get { return new SortById(); }
    }

    /// <summary>
    /// Throws if either item is null, since Compare reads Id without checking.
    /// </summary>
    private class SortById : IComparer<CylavelTaskInfo>
    {
      public int Compare(CylavelTaskInfo x, CylavelTaskInfo y)
      {
        return x.Id.CompareTo(y.Id);
      }
    }
  }
}
