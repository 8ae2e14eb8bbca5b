using System;
using System.Xml;

namespace Cylavel.Common
{
    /// <summary>
    /// The instrument configuration, loaded once from cylavel.xml at FilePath on first access.
    /// </summary>
    public class Configuration
    {
        public class StartStop
        {
            public int CommandPort;
            public string CommandGroup;
        }

        private static Configuration instance;
        private static readonly object padlock = new object();

        /// <summary>
        /// Where the instrument keeps the file; a remote host points it at its downloaded copy.
        /// </summary>
        public static string FilePath = @"\Hard Disk\cylavel.xml";

        private Configuration(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlElement startStop = (XmlElement)doc.SelectSingleNode("/Configuration/StartStop");
            if (startStop != null)
            {
                StartStopConfig = new StartStop();
                StartStopConfig.CommandPort = int.Parse(startStop.GetAttribute("CommandPort"));
                StartStopConfig.CommandGroup = startStop.GetAttribute("CommandGroup");
            }
        }

        public static Configuration Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                        instance = new Configuration(FilePath);
                    return instance;
                }
            }
        }

        public StartStop StartStopConfig { get; private set; }
    }
}
