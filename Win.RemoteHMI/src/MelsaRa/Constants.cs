namespace MelsaRa
{
    /// <summary>
    /// Application constants
    /// </summary>
    public class Constants
    {
        public const string FAMILY_NAME = "NumaView";

        public const string SOFTWARE_NAME = "Remote Software";

        /// <summary>
        /// Being const, this value is copied into every assembly that references it, so those
        /// assemblies must be rebuilt when it changes.
        /// </summary>
        public const string APPLICATION_VERSION = "1.2.2";

        public const string WIN_REMOTE_HMI_APPLICATION_EXE = "Win.RemoteHMI.exe";

        /// <summary>
        /// The trailing backslash lets a file name be appended directly, and the path is relative,
        /// so it is joined to a base folder.
        /// </summary>
        public const string APP_DATA_FOLDER = @"Zenritro\NumaViewRemote\";

        public const string WIN_REMOTE_HMI_INITIALIZATION_FILE = "init.txt";

        public const string INSTRUMENT_LIST_FILENAME = "InstrumentList.xml";

        public const string INSTRUMENT_RUNNING_FILE = "InstRunning.txt";

        public const string COPYRIGHT = "©";

        public const string TRADEMARK = "™";

        public const int INSTRUMENT_HTTP_PORT = 8180;

        public const string MULTICAST_GROUP = "224.0.0.1";

        public const int CONTROL_PORT_NUMBER = 6600;

        public const int MULTICAST_PORT_NUMBER = 3334;

        /// <summary>
        /// This caps how many router hops a multicast packet may cross.
        /// </summary>
        public const int TTL = 2;

        public const string LOOPBACK_IP = "127.0.0.1";

        public const int PROXY_CONTROL_CHANNEL_PORTNUMBER = 4000;

        public const int PROXY_UPDATE_CHANNEL_PORTNUMBER = 5000;

        public const int INTER_APP_UDP_PORT = 11000;

        public const int MAX_CLIENTS = 20;

        /// <summary>
        /// This should stay at or below MAX_CLIENTS for the total cap to matter.
        /// </summary>
        public const int MAX_CLIENTS_PER_IP = 10;

        /// <summary>
        /// single status check every 1 second
        /// </summary>
        public const int CHECK_STATUS_DUE_TIME_MS = 1000;

        /// <summary>
        /// subsequent status checks every 3 minutes
        /// </summary>
        public const int CHECK_STATUS_PERIOD_MS = 180000;

        /// <summary>
        /// close an idle upload/download connection after 5 sec
        /// </summary>
        public const int CONNECTION_IDLE_TIMEOUT_SEC = 5;

        public const int DOWNLOAD_CHUNK_SIZE = 4096;

        public const int BUFFER_SIZE = 2 * 1024; // 2K buffer

        public const int MAX_MSGS_IN_BROADCAST_QUEUE = 500;

        /// <summary>
        /// This is in milliseconds, so 120 * 1000 = 120000 ms.
        /// </summary>
        public const int MAX_WAIT_FOR_LAUNCH = 120 * 1000; // 120 seconds

        /// <summary>
        /// This is an absolute path, so the folder must exist on the machine.
        /// </summary>
        public const string NVR_LOG_PATH = @"C:\temp";

        public const string NVR_LOG_FILENAME = @"NVRLog.txt";

        /// <summary>
        /// turn off logging by default
        /// </summary>
        public static bool ENABLE_VERBOSE_LOGGING = false;//turn off logging by default

        /// <summary>
        /// enable status bar debugging messages
        /// </summary>
        public static bool ENABLE_STATUS_BAR_UPDATES = false;//normally false - enable status bar debugging messages

    }
}
