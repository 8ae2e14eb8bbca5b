/*
 * Starts a Windows Forms remote HMI client as a staged launcher: each stage runs only if every
 * earlier one succeeded, and a failed stage shows a message box and sets its own flag, which is
 * then ORed into errorOccurred. Settings parsed from init.txt feed both the HTTP fetch of
 * cylavel.xml and the TagClient connection. The TagClient's TagsManager is handed to the HmiForm,
 * and Application.Run blocks until that form closes. The close handlers then shut the tag client
 * down, remove the marker file and kill the process tree.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Cylavel.HMI;
using Cylavel.Tags;
using Cylavel.Platform;
using Cylavel.TaskMonitor;
using MelsaRa;
using Win.RemoteHMI.Properties;
using System.Diagnostics;
using System.Management;

namespace Win.RemoteHMI
{
    /// <summary>
    /// Launches a remote HMI session in order. It reads the local init file, fetches cylavel.xml from
    /// the instrument, connects to the tag servers, writes the running marker, deletes the init
    /// file and then shows the HMI form.
    /// </summary>
    public class Program
    {
        private static Program _instance = null;
        /// <summary>
        /// Cleared at the start of Start and set in OnHmiFormClosed just before the process is torn
        /// down.
        /// </summary>
        private static bool _exitApplication;

        /// <summary>
        /// Instance fields filled by the init.txt stage of Start, with per-line fallbacks when a
        /// value cannot be parsed.
        /// </summary>
        private bool instrumentUseURL;
        private string instrumentURL;
        private string instrumentIP;
        private string instrumentName;
        private int controlPort;
        private int updatePort;
        private int httpPort;
        private int id;
        private TagClient tagClient;

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // Any exception that escapes Start is reported only by its stack trace, after
                // which Main returns and the process ends.
                Program.GetInstance().Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        /// <summary>
        /// Lazily creates the single instance; the private constructor makes this the only way to
        /// obtain one.
        /// </summary>
        public static Program GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Program();
            }
            return _instance;
        }

        private Program() { }


        private void Start()
        {
            _exitApplication = false;

            // Kept outside the first stage so the delete stage can remove the same path later.
            string initFileName = "";
            bool errorOccurred = false;

            //
            // read local init file
            //
            if (!errorOccurred)
            {
                bool localErrorOccurred = false;
                initFileName = Path.Combine(Utility.GetApplicationDataFilesPath(), "init.txt");
                try
                {
                    // Expected line order is banner, name, IP, control port, update port, HTTP
                    // port, id, use-URL flag, and then the URL only when that flag is true.
                    using (TextReader initTxtFile = new StreamReader(initFileName))
                    {
                        // If any of the first three lines is missing, ReadLine returns null and
                        // Trim throws, so the outer catch fails the whole launch.
                        string line = initTxtFile.ReadLine().Trim(); //Banner
                        instrumentName = initTxtFile.ReadLine().Trim();
                        instrumentIP = initTxtFile.ReadLine().Trim();

                        // For a bad or missing port line, such as "abc" or end of file, the inner
                        // catch substitutes the constant default instead of failing.
                        try { controlPort = int.Parse(initTxtFile.ReadLine().Trim()); } catch { controlPort = Constants.PROXY_CONTROL_CHANNEL_PORTNUMBER; }
                        try { updatePort = int.Parse(initTxtFile.ReadLine().Trim()); } catch { updatePort = Constants.PROXY_UPDATE_CHANNEL_PORTNUMBER; }
                        try { httpPort = int.Parse(initTxtFile.ReadLine().Trim()); } catch { httpPort = Constants.INSTRUMENT_HTTP_PORT; }
                        try { id = int.Parse(initTxtFile.ReadLine().Trim()); }
                        catch { id = -1; }
                        try { instrumentUseURL = bool.Parse(initTxtFile.ReadLine().Trim()); } catch { instrumentUseURL = false; }
                        // When the flag is false, no ninth line is read, and a URL left in the
                        // file is ignored.
                        try { instrumentURL = (instrumentUseURL) ? initTxtFile.ReadLine().Trim() : ""; } catch { instrumentURL = ""; }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("File Read exception (local): init.txt", "Error");
                    localErrorOccurred = true;
                }

                errorOccurred = errorOccurred || localErrorOccurred;
            }

            //
            // read other files from instrument
            //
            if (!errorOccurred)
            {
                bool instErrorOccurred = false;

                try
                {
                    List<Utility.InstrumentFile> fileList = new List<Utility.InstrumentFile>();
                    // The list holds only cylavel.xml; any failure while reading it aborts every
                    // later stage.
                    fileList.Add(new Utility.InstrumentFile("cylavel.xml", "\\Hard Disk", Utility.GetApplicationDataFilesPath(), true));

                    foreach (Utility.InstrumentFile file in fileList)
                    {
                        // The file fetch uses the URL text directly when configured, while the tag
                        // connection below resolves it to an IP first.
                        Utility.InstrumentFile.ReadFromInstrument(instrumentUseURL ? instrumentURL : instrumentIP, httpPort, file);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("File Read exception (instrument): cylavel.xml", "Error");
                    instErrorOccurred = true;
                }

                errorOccurred = errorOccurred || instErrorOccurred;
            }

            //
            // connect to instrument
            //
            if (!errorOccurred)
            {
                bool connErrorOccured = false;

                try
                {
                    // The control and update ports come from init.txt or from their Constants
                    // defaults.
                    tagClient = TagClient.GetInstance(instrumentUseURL ? Utility.Network.ConvertToIP(instrumentURL) : instrumentIP, controlPort, updatePort);
                    tagClient.Connect(true);
                    // The presence of the INSTRUMENT_TIME string tag is the test for a working
                    // connection; a missing tag is turned into an exception so the same catch
                    // handles it.
                    TagString instTime = tagClient.TagsManager.FindByName("INSTRUMENT_TIME") as TagString;
                    if (instTime == null) throw new Exception("Could not connect to tag servers");
                }
                catch (Exception ex) //connection timed out
                {
                    MessageBox.Show("Could not connect to tag servers. Aborting...", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    connErrorOccured = true;
                }

                errorOccurred = errorOccurred || connErrorOccured;
            }

            //
            // write InstRunning.txt file
            //
            if (!errorOccurred)
            {
                bool fileWriteErrorOccured = false;

                try
                {
                    // The relative path puts the marker in the current working directory, and
                    // OnHmiFormClosed deletes it from that same path.
                    using (StreamWriter writer = new StreamWriter("InstRunning.txt", false))
                    {
                        writer.WriteLine(String.Format("Instrument Launched @ {0}", DateTime.Now));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not write Instrument Running file. Aborting...", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    fileWriteErrorOccured = true;
                }

                errorOccurred = errorOccurred || fileWriteErrorOccured;
            }

            //
            // delete init file
            //
            if (!errorOccurred)
            {
                bool deleteErrorOccured = false;

                try
                {
                    // The init file is removed only after the fetch, connection and marker stages
                    // have all succeeded, so a failed launch leaves init.txt in place.
                    if (File.Exists(initFileName))
                    {
                        File.Delete(initFileName);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not delete initialization fle. Aborting...", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    deleteErrorOccured = true;
                }

                errorOccurred = errorOccurred || deleteErrorOccured;
            }

            //
            // display HMI
            //
            if (!errorOccurred)
            {
                bool hmiErrorOccured = false;

                try
                {
                    // The form shows and edits tags through the connected client's TagsManager, so
                    // this stage depends on the connection stage having set tagClient.
                    HmiForm hmiForm = new HmiForm(null, DefaultTaskId.HMI, "REMOTE HMI", new Win32(), tagClient.TagsManager, true);
                    hmiForm.Icon = Resources.AppWinRemoteHMI;
                    hmiForm.MaximizeBox = false;
                    hmiForm.Text = String.Format("{0} - {1}", Utility.GetApplicationName(), instrumentName);
                    // Both handlers must be attached before Application.Run, because they own the
                    // shutdown of the tag client and of the process.
                    hmiForm.FormClosing += this.OnHMIFormClosing;
                    hmiForm.FormClosed += this.OnHmiFormClosed;
                    hmiForm.TopMost = false;

                    if (hmiForm != null)
                    {
                        // Blocks on the message loop until the form closes, and the closed handler
                        // normally ends the process before this call returns.
                        Application.Run(hmiForm);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.StackTrace);
                    MessageBox.Show(ex.Message);
                    hmiErrorOccured = true;
                }

                errorOccurred = errorOccurred || hmiErrorOccured;
            }
        }

        /// <summary>
        /// Runs before OnHmiFormClosed, so the tag client is closed while the reference is still
        /// set; a close failure is only reported and does not stop the form closing.
        /// </summary>
        private void OnHMIFormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (tagClient != null) tagClient.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Closing Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void OnHmiFormClosed(object sender, FormClosedEventArgs e)
        {
            // delete the RHMI Floater created file - this signifies that the instrument is running
            if (File.Exists("InstRunning.txt"))
            {
                // Removing the marker signals that this session is no longer running.
                File.Delete("InstRunning.txt");
            }

            _exitApplication = true;
            tagClient = null;
            if (_exitApplication)
            {
                try
                {
                    // Passing this process's own id kills its descendants first and then the
                    // process itself.
                    KillProcessAndChildren(Process.GetCurrentProcess().Id);
                    Application.Exit();
                    Environment.Exit(0);
                }
                catch
                {
                    // If killing the tree throws anything other than ArgumentException, the
                    // process still exits, with code -1.
                    Environment.Exit(-1);
                }
            }
        }


        /// <summary>
        /// Kills the given process together with all of its child processes.
        /// </summary>
        private static void KillProcessAndChildren(int pid)
        {
            // Uses a WMI query on Win32_Process to list the direct children of pid.
            ManagementObjectSearcher processSearcher = new ManagementObjectSearcher
                ("Select * From Win32_Process Where ParentProcessID=" + pid);
            ManagementObjectCollection processCollection = processSearcher.Get();

            // We must kill child processes first!
            foreach (ManagementObject mo in processCollection) KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));

            // Then kill parents.
            try
            {
                // GetProcessById throws ArgumentException when no process has that id, which
                // happens if it already exited; that case is ignored.
                Process proc = Process.GetProcessById(pid);
                proc.Kill();
            }
            catch (ArgumentException) // Process already exited.
            {
            }
        }
    }
}
