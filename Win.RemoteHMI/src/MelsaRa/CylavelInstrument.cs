/*
 * Describes one remote instrument and probes its network ports. CylavelInstrument holds the
 * instrument's address, identity text and port numbers, and saves or loads lists of instruments as
 * XML through Serialize and DeSerialize, with a static counter handing out IDs. Each thread method
 * raises a started event, then runs one network probe while holding a per-instrument lock, then
 * stores the outcome in the inner ConnectionStatus, then raises a finished event. The finished
 * event carries the instrument ID or, for the pre-launch check, the port readings. Several port
 * results are also exposed as read-write properties, so the last known port state is written to
 * XML with the list and read back from it.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace MelsaRa
{
    /// <summary>
    /// Carries only the ID of the instrument that raised the event.
    /// </summary>
    public class CylavelInstrumentEventArgs : EventArgs
    {
        private int _instrumentID;

        public int InstrumentID
        {
            get { return this._instrumentID; }
        }

        public CylavelInstrumentEventArgs(int instrumentID)
        {
            this._instrumentID = instrumentID;
        }
    }

    /// <summary>
    /// Read-only snapshot of one pre-launch check: the time it started and each port result as
    /// read. Only the finished pre-launch event is given one.
    /// </summary>
    public class PreLaunchEventArgs : EventArgs
    {
        private int _instrumentID;
        private DateTime _checkTime;
        private bool _controlPortUp;
        private bool _updatePortUp;
        private bool _httpPortUp;
        private bool _tooManyConnectedClients;

        public int InstrumentID
        {
            get { return this._instrumentID; }
        }

        public DateTime CheckTime
        {
            get { return this._checkTime; }
        }

        public bool ControlPortUp
        {
            get { return this._controlPortUp; }
        }

        public bool UpdatePortUp
        {
            get { return this._updatePortUp; }
        }

        public bool HTTPPortUp
        {
            get { return this._httpPortUp; }
        }

        public bool TooManyConnectedClients
        {
            get { return this._tooManyConnectedClients; }
        }

        public PreLaunchEventArgs(int instrumentID, DateTime checkTime, bool controlPortUp, bool updatePortUp, bool httpPortUp, bool tooManyConnectedClients)
        {
            this._checkTime = checkTime;
            this._instrumentID = instrumentID;
            this._controlPortUp = controlPortUp;
            this._updatePortUp = updatePortUp;
            this._httpPortUp = httpPortUp;
            this._tooManyConnectedClients = tooManyConnectedClients;
        }
    }

    public class CylavelInstrument
    {
        #region Static

        /// <summary>
        /// Next ID handed out by the naming constructor; DeSerialize raises it past every loaded
        /// ID, so new instruments do not reuse one.
        /// </summary>
        private static int nextID = 1;

        #endregion

        #region Constants

        /// <summary>
        /// Stored in place of blank text; the trimming setters and DeSerialize both map empty
        /// values to it.
        /// </summary>
        private const string NOT_ASSIGNED = "N/A";

        #endregion

        #region Private Vars

        /// <summary>
        /// Used only as the object passed to Monitor.Enter and Monitor.Exit in the thread methods,
        /// so at most one probe per instrument runs at a time.
        /// </summary>
        private System.Threading.Mutex _communicationLock;

        #endregion

        #region Inner Classes

        /// <summary>
        /// Last outcome of the status and all-ports probes. The network call runs before lock(this)
        /// is taken, so the lock guards only the field updates.
        /// </summary>
        internal class ConnectionStatus
        {
            public const string CONNECTION_ON_STR = "Connected";
            public const string CONNECTION_OFF_STR = "Disconnected";
            public const string CONNECTION_UNKNOWN_STR = "Unknown";

            public const string PORT_NOT_AVAILABLE = "Not Available";
            public const string PORT_OK = "OK";
            public const string PORT_STATUS_UNKNOWN = "Unknown";

            #region Private Vars

            /// <summary>
            /// Although these describe the HTTP status check, CheckAllPorts and Set overwrite them
            /// too, using the HTTP port result and the same timestamp.
            /// </summary>
            private DateTime _lastStatusCheckTime;
            private bool _checkStatusSuccess;

            private DateTime _lastAllPortsCheckTime;
            private bool _checkAllPortsSuccess;
            private bool _controlPortConnected;
            private bool _updatePortConnected;
            private bool _httpPortConnected;
            /// <summary>
            /// Only Set assigns this; CheckAllPorts leaves it unchanged.
            /// </summary>
            private bool _tooManyConnectedClients;

            #endregion

            #region Properties

            public DateTime LastStatusCheckTime
            {
                get { return this._lastStatusCheckTime; }
            }

            public bool CheckStatusSuccess
            {
                get { return this._checkStatusSuccess; }
            }

            public DateTime LastAllPortsCheckTime
            {
                get { return this._lastAllPortsCheckTime; }
                // Written through the owning instrument's read-write property, which is how a time
                // saved in XML is put back after loading.
                set { this._lastAllPortsCheckTime = value; }
            }

            public bool CheckAllPortsSuccess
            {
                get { return this._checkAllPortsSuccess; }
            }

            public bool ControlPortConnected
            {
                get { return this._controlPortConnected; }
                // Like the other port setters, this changes only the single flag; the success
                // flags and status time are left as they were.
                set { this._controlPortConnected = value; }
            }

            public bool UpdatePortConnected
            {
                get { return this._updatePortConnected; }
                set { this._updatePortConnected = value; }
            }

            public bool HTTPPortConnected
            {
                get { return this._httpPortConnected; }
                set { this._httpPortConnected = value; }
            }

            public bool TooManyConnectedClients
            {
                get { return this._tooManyConnectedClients; }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Times start at MinValue and every flag starts false, which is how the state reads
            /// before any probe has run.
            /// </summary>
            public ConnectionStatus()
            {
                this._lastStatusCheckTime = DateTime.MinValue;
                this._checkStatusSuccess = false;

                this._lastAllPortsCheckTime = DateTime.MinValue;
                this._checkAllPortsSuccess = false;
                this._controlPortConnected = false;
                this._updatePortConnected = false;
                this._httpPortConnected = false;
                this._tooManyConnectedClients = false;
            }

            /// <summary>
            /// Probes the HTTP port of the given host and records when the probe began and whether
            /// it succeeded; the fetched page text is discarded.
            /// </summary>
            public bool CheckStatus(string IPorURL, int httpPort)
            {
                // Taken before the network call, so the stored time marks the start of the probe,
                // not its end.
                DateTime checkTime = DateTime.Now;
                string webPage;
                bool returnVal = Utility.Network.CheckStatus(IPorURL, httpPort, out webPage);

                lock (this)
                {
                    this._lastStatusCheckTime = checkTime;
                    this._checkStatusSuccess = returnVal;
                }

                return this._checkStatusSuccess;
            }

            /// <summary>
            /// Probes the HTTP, control and update ports in one call and stores each result. The
            /// overall return value becomes CheckAllPortsSuccess, and the HTTP port result also
            /// becomes the status-check result with the same timestamp, so one full check refreshes
            /// both views.
            /// </summary>
            public bool CheckAllPorts(string IPorURL, int httpPort, int controlPort, int updatePort)
            {
                DateTime checkTime = DateTime.Now;
                bool controlPortConn;
                bool updatePortConn;
                bool httpPortConn;

                string webPage;
                bool returnVal = Utility.Network.CheckAllPorts(IPorURL, httpPort, controlPort, updatePort, out controlPortConn, out updatePortConn, out httpPortConn, out webPage);

                lock (this)
                {
                    this._lastAllPortsCheckTime = checkTime;
                    this._checkAllPortsSuccess = returnVal;

                    this._controlPortConnected = controlPortConn;
                    this._updatePortConnected = updatePortConn;
                    this._httpPortConnected = httpPortConn;

                    this._lastStatusCheckTime = this._lastAllPortsCheckTime;
                    this._checkStatusSuccess = httpPortConn;
                }

                return returnVal;
            }

            /// <summary>
            /// Stores results gathered elsewhere without taking lock(this); performPreLaunchTask
            /// calls it while holding the instrument's communication lock. As in CheckAllPorts, the
            /// HTTP result and the time also become the status-check values.
            /// </summary>
            public void Set(DateTime lastAllPortsCheckTime, bool checkAllPortsSuccess, bool controlPortConnected, bool updatePortConnected, bool httpPortConnected, bool tooManyConnectedClients)
            {
                this._lastAllPortsCheckTime = lastAllPortsCheckTime;
                this._checkAllPortsSuccess = checkAllPortsSuccess;
                this._controlPortConnected = controlPortConnected;
                this._updatePortConnected = updatePortConnected;
                this._httpPortConnected = httpPortConnected;
                this._tooManyConnectedClients = tooManyConnectedClients;

                this._checkStatusSuccess = this._httpPortConnected;
                this._lastStatusCheckTime = this._lastAllPortsCheckTime;
            }

            #endregion
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised on whichever thread runs the matching thread method, not on the thread that
        /// subscribed.
        /// </summary>
        internal event EventHandler<CylavelInstrumentEventArgs> onStartedCheckingStatus;
        internal event EventHandler<CylavelInstrumentEventArgs> onFinishedCheckingStatus;

        internal event EventHandler<CylavelInstrumentEventArgs> onStartedCheckingAllPorts;
        internal event EventHandler<CylavelInstrumentEventArgs> onFinishedCheckingAllPorts;

        /// <summary>
        /// The started pre-launch event is raised with null arguments; only the finished one
        /// carries a PreLaunchEventArgs.
        /// </summary>
        internal event EventHandler<PreLaunchEventArgs> onStartedPreLaunchCheck;
        internal event EventHandler<PreLaunchEventArgs> onFinishedPreLaunchCheck;

        #endregion

        #region Private Vars

        private int _id;
        private string _name;
        private bool _useURL;
        private string _url;
        private string _ip;
        private string _family;
        private string _model;
        private string _serial;
        private string _version;
        private int _httpPort;
        private int _controlPort;
        private int _updatePort;
        private string _selectedLanguage;
        private string _prevSelectedLanguage;

        /// <summary>
        /// The public properties below forward to it. The ones with setters are written to XML and
        /// are restored into it when a list is loaded.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private ConnectionStatus _connectionStatus;

        #endregion

        #region Properties
        
        public int ID
        {
            get { return this._id; }
            set { this._id = value; }
        }

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        public bool UseURL
        {
            get { return this._useURL; }
            set { this._useURL = value; }
        }

        public string URL
        {
            get { return this._url; }
            set { this._url = value; }
        }

        public string IP
        {
            get { return this._ip; }
            set { this._ip = value; }
        }

        /// <summary>
        /// Blank or whitespace-only input becomes NOT_ASSIGNED and other text is trimmed, e.g. "
        /// X1 " is stored as "X1". The value must not be null, since Trim is called on it. Model,
        /// Serial and both language properties follow the same rule.
        /// </summary>
        public string Family
        {
            get { return this._family; }
            set { this._family = value.Trim().Length > 0 ? value.Trim() : NOT_ASSIGNED; }
        }

        public string Model
        {
            get { return this._model; }
            set { this._model = value.Trim().Length > 0 ? value.Trim() : NOT_ASSIGNED; }
        }

        public string Serial
        {
            get { return this._serial; }
            set { this._serial = value.Trim().Length > 0 ? value.Trim() : NOT_ASSIGNED; }
        }

        public string Version
        {
            get { return this._version; }
            set { this._version = value; }
        }

        public int HTTPPort
        {
            get { return this._httpPort; }
            set { this._httpPort = value; }
        }

        public int ControlPort
        {
            get { return this._controlPort; }
            set { this._controlPort = value; }
        }

        public int UpdatePort
        {
            get { return this._updatePort; }
            set { this._updatePort = value; }
        }

        public string SelectedLanguage
        {
            get { return this._selectedLanguage; }
            set { this._selectedLanguage = value.Trim().Length > 0 ? value.Trim() : NOT_ASSIGNED; }
        }

        /// <summary>
        /// Not saved; DeSerialize resets it to NOT_ASSIGNED for every entry it loads.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string PrevSelectedLanguage
        {
            get { return this._prevSelectedLanguage; }
            set { this._prevSelectedLanguage = value.Trim().Length > 0 ? value.Trim() : NOT_ASSIGNED; }
        }

        /// <summary>
        /// Read-only view of the last status probe; it is left out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime LastStatusCheckTime
        {
            get { return this._connectionStatus.LastStatusCheckTime; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool CheckStatusSuccess
        {
            get { return this._connectionStatus.CheckStatusSuccess; }
        }

        /// <summary>
        /// Saved and restored through the inner status object, together with the three port flags
        /// below. The success flags are not saved, so after loading they read false until a probe
        /// runs.
        /// </summary>
        public DateTime LastAllPortsCheckTime
        {
            get { return this._connectionStatus.LastAllPortsCheckTime; }
            set { this._connectionStatus.LastAllPortsCheckTime = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool CheckAllPortsSuccess
        {
            get { return this._connectionStatus.CheckAllPortsSuccess; }
        }

        public bool ControlPortConnected
        {
            get { return this._connectionStatus.ControlPortConnected; }
            set { this._connectionStatus.ControlPortConnected = value; }
        }

        public bool UpdatePortConnected
        {
            get { return this._connectionStatus.UpdatePortConnected; }
            set { this._connectionStatus.UpdatePortConnected = value; }
        }

        public bool HTTPPortConnected
        {
            get { return this._connectionStatus.HTTPPortConnected; }
            set { this._connectionStatus.HTTPPortConnected = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool TooManyConnectedClients
        {
            get { return this._connectionStatus.TooManyConnectedClients; }
        }

        #endregion

        #region Methods

        public CylavelInstrument()
        {
            this.ID = -1;
            this.Name = "";
            this.IP = "0.0.0.0";
            this.URL = NOT_ASSIGNED;
            this.Family = NOT_ASSIGNED;
            this.Model = NOT_ASSIGNED;
            this.Serial = NOT_ASSIGNED;
            this.Version = NOT_ASSIGNED;
            this._selectedLanguage = NOT_ASSIGNED;
            this._prevSelectedLanguage = NOT_ASSIGNED;
            this.HTTPPort = Constants.INSTRUMENT_HTTP_PORT;
            this.ControlPort = Constants.PROXY_CONTROL_CHANNEL_PORTNUMBER;
            this.UpdatePort = Constants.PROXY_UPDATE_CHANNEL_PORTNUMBER;

            // Created here so every instance, including one built by the serializer, has its
            // status and lock objects before any forwarding property setter runs.
            this._connectionStatus = new ConnectionStatus();
            this._communicationLock = new Mutex(false);
        }

        /// <summary>
        /// Builds a new instrument and takes the next ID from the static counter. Serial and
        /// Version keep NOT_ASSIGNED from the chained constructor. family, model and
        /// selectedLanguage must not be null.
        /// </summary>
        public CylavelInstrument(string name, bool useURL, string ip, string url, string family, string model, int httpPort, int controlPort, int updatePort, string selectedLanguage) : this()
        {
            this.ID = CylavelInstrument.nextID++;
            this.Name = name;
            this.UseURL = useURL;
            this.IP = ip;
            this.URL = url;
            this.Family = family;
            this.Model = model;
            this.HTTPPort = httpPort;
            this.ControlPort = controlPort;
            this.UpdatePort = updatePort;
            this.SelectedLanguage = selectedLanguage;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Writes the whole list as XML, overwriting fileName; only public read-write members not
        /// marked XmlIgnore are written.
        /// </summary>
        public static void Serialize(ref List<CylavelInstrument> instrumentList, string fileName)
        {
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(List<CylavelInstrument>));
            using (TextWriter textWriter = new StreamWriter(fileName))
            {
                x.Serialize(textWriter, instrumentList);
            }
        }

        public static void DeSerialize(ref List<CylavelInstrument> instrumentList, string fileName)
        {
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(List<CylavelInstrument>));
            using (TextReader textReader = new StreamReader(fileName))
            {
                instrumentList = x.Deserialize(textReader) as List<CylavelInstrument>;
            }

            // nextID is first raised past every loaded ID, so an unnumbered entry cannot take the ID
            // of a later entry.
            foreach (CylavelInstrument instrument in instrumentList)
            {
                if (instrument.ID >= CylavelInstrument.nextID)
                {
                    CylavelInstrument.nextID = instrument.ID + 1;
                }
            }

            // Assignment example: loaded IDs 3, -1, 5, -1 leave nextID at 6 after the first loop.
            // On this pass the first -1 becomes 6 and raises nextID to 7, the second becomes 7,
            // and nextID ends at 8.
            bool updateFields = false;
            foreach (CylavelInstrument instrument in instrumentList)
            {
                if (instrument.ID == -1)
                {
                    instrument.ID = CylavelInstrument.nextID;
                    updateFields = true;
                }

                if (instrument.Family == "")
                {
                    instrument.Family = NOT_ASSIGNED;
                    updateFields = true;
                }

                if (instrument.Model == "")
                {
                    instrument.Model = NOT_ASSIGNED;
                    updateFields = true;
                }

                if (instrument.Serial == "")
                {
                    instrument.Serial = NOT_ASSIGNED;
                    updateFields = true;
                }

                if (instrument.Version.Equals("0.0.0.0"))
                {
                    instrument.Version = NOT_ASSIGNED;
                    updateFields = true;
                }

                // Moves nextID above an ID just assigned on this pass, so the next unnumbered
                // entry gets a different one.
                if (instrument.ID >= CylavelInstrument.nextID)
                {
                    CylavelInstrument.nextID = instrument.ID + 1;
                }

                // This field is not stored in XML, so it is reset for each loaded entry.
                instrument._prevSelectedLanguage = NOT_ASSIGNED;
            }

            // Writing the repaired list back keeps the newly assigned IDs the same on the next
            // load.
            if (updateFields)
            {
                CylavelInstrument.Serialize(ref instrumentList, fileName);
            }
        }

        #endregion

        #region Thread Methods

        /// <summary>
        /// The signature matches WaitCallback and TimerCallback; state is not read. Probes the HTTP
        /// port of the URL when UseURL is set, otherwise of the IP, between the started and
        /// finished status events.
        /// </summary>
        internal void CheckStatus(Object state)
        {
            this.raiseEventStartedCheckStatus(new CylavelInstrumentEventArgs(this.ID));

            bool startStatus = this._connectionStatus.CheckStatusSuccess;
            bool resultStatus = false;

            try
            {
                // Held for the whole network probe, so a status check, an all-ports check and a
                // pre-launch check on the same instrument run one after another.
                Monitor.Enter(this._communicationLock);
                resultStatus = this._connectionStatus.CheckStatus(this._useURL ? this._url : this._ip, this._httpPort);
            }
            finally
            {
                // Exit in finally releases the lock even when the probe throws; in that case the
                // exception propagates and the finished event is not raised.
                Monitor.Exit(this._communicationLock);
            }

            this.raiseEventFinishedCheckStatus(new CylavelInstrumentEventArgs(this.ID));
        }

        /// <summary>
        /// Runs the three-port probe, then raises both the finished status and the finished
        /// all-ports events with the same args, since the probe also refreshes the status fields.
        /// </summary>
        internal void CheckAllPorts(Object state)
        {
            CylavelInstrumentEventArgs args = new CylavelInstrumentEventArgs(this.ID);

            this.raiseEventStartedCheckAllPorts(args);

            bool startStatus = this._connectionStatus.CheckAllPortsSuccess;
            bool resultStatus = false;

            try
            {
                Monitor.Enter(this._communicationLock);
                resultStatus = this._connectionStatus.CheckAllPorts(this._useURL ? this._url : this._ip, this._httpPort, this._controlPort, this._updatePort);
            }
            finally
            {
                Monitor.Exit(this._communicationLock);
            }

            this.raiseEventFinishedCheckStatus(args);
            this.raiseEventFinishedCheckAllPorts(args);
        }

        /// <summary>
        /// Reads all three ports and the too-many-clients flag through PreLaunchCheck and stores
        /// them with Set. The overall success flag is true only when all three ports are up,
        /// whatever the client-count flag says. The finished event carries the same readings.
        /// </summary>
        internal void performPreLaunchTask(Object state)
        {
            raiseEventStartedPreLaunchCheck(null);

            bool controlPortConn, updatePortConn, httpPortConn, tooManyConns;
            // now lets get readings on all the ports
            DateTime checkTime = DateTime.Now;
            try
            {
                Monitor.Enter(this._communicationLock);

                Utility.Network.PreLaunchCheck(this.UseURL ? this.URL : this.IP, this.HTTPPort, this.ControlPort, this.UpdatePort, out controlPortConn, out updatePortConn, out httpPortConn, out tooManyConns);
                // Example: HTTP and control up but update down gives CheckAllPortsSuccess false,
                // while HTTPPortConnected and CheckStatusSuccess are true.
                this._connectionStatus.Set(checkTime, (httpPortConn && (controlPortConn && updatePortConn)), controlPortConn, updatePortConn, httpPortConn, tooManyConns);
            }
            finally
            {
                Monitor.Exit(this._communicationLock);
            }

            // The out values are certain to be assigned here because PreLaunchCheck returned
            // normally; if it throws, no finished event is raised.
            this.raiseEventFinishedPreLaunchCheck(new PreLaunchEventArgs(this.ID, checkTime, controlPortConn, updatePortConn, httpPortConn, tooManyConns));
        }

        #endregion

        #region Event Raising Functions

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed on another thread between
        /// the null check and the call cannot lead to a null invocation; the other raise methods
        /// follow the same pattern.
        /// </summary>
        protected virtual void raiseEventStartedCheckStatus(CylavelInstrumentEventArgs e)
        {
            EventHandler<CylavelInstrumentEventArgs> handler = onStartedCheckingStatus;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void raiseEventFinishedCheckStatus(CylavelInstrumentEventArgs e)
        {
            EventHandler<CylavelInstrumentEventArgs> handler = onFinishedCheckingStatus;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void raiseEventStartedCheckAllPorts(CylavelInstrumentEventArgs e)
        {
            EventHandler<CylavelInstrumentEventArgs> handler = onStartedCheckingAllPorts;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void raiseEventFinishedCheckAllPorts(CylavelInstrumentEventArgs e)
        {
            EventHandler<CylavelInstrumentEventArgs> handler = onFinishedCheckingAllPorts;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void raiseEventStartedPreLaunchCheck(PreLaunchEventArgs e)
        {
            EventHandler<PreLaunchEventArgs> handler = onStartedPreLaunchCheck;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void raiseEventFinishedPreLaunchCheck(PreLaunchEventArgs e)
        {
            EventHandler<PreLaunchEventArgs> handler = onFinishedPreLaunchCheck;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion
    }
}
