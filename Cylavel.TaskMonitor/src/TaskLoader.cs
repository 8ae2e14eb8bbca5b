/*
 * Reads and writes a list of CylavelTaskInfo entries as XML through XmlSerializer, and can write a
 * starter file holding two sample tasks. State and Process are marked XmlIgnore, so a loaded task
 * comes back with State Unknown and no Process.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Cylavel.TaskMonitor
{
  /// <summary>
  /// Deserializes an XML representation of Cylavel TaskInfo into a runtime object.
  /// </summary>
  public static class TaskLoader
  {
    public static readonly string XmlNamespace = "http://www.tasks.example/CYLAVEL/v1/tasks-definition/";

    public static List<CylavelTaskInfo> ReadListFromXml(string path)
    {
      using (StreamReader reader = new StreamReader(path))
      {
        XmlSerializer serializer = new XmlSerializer(typeof(List<CylavelTaskInfo>));
        // Malformed XML or a different root element makes Deserialize throw
        // InvalidOperationException.
        return (List<CylavelTaskInfo>)serializer.Deserialize(reader);
      }
    }

    public static void WriteListToXml(List<CylavelTaskInfo> apps, string path)
    {
      using (StreamWriter writer = new StreamWriter(path))
      {
        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
        // Declares this namespace under the "tasks" prefix in the written file.
        ns.Add("tasks", XmlNamespace);
        XmlSerializer serializer = new XmlSerializer(typeof(List<CylavelTaskInfo>));
        serializer.Serialize(writer, apps, ns);
      }
    }

    public static void WriteTemplateListToXml(string path)
    {
      List<CylavelTaskInfo> apps = new List<CylavelTaskInfo>();
      // Sample entries use ids 1 and 2 with empty arguments.
      apps.Add(new CylavelTaskInfo(1, "Application1", "./app1.exe", string.Empty));
      apps.Add(new CylavelTaskInfo(2, "Application2", "./app2.exe", string.Empty));
      if (File.Exists(path))
        File.Delete(path);
      WriteListToXml(apps, path);
    }
  }
}
