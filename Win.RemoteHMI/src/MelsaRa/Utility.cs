using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace MelsaRa
{
    /// <summary>
    /// Paths, names and network access to an instrument.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The user's application data folder joined with APP_DATA_FOLDER.
        /// </summary>
        public static string GetApplicationDataFilesPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Constants.APP_DATA_FOLDER.Replace('\\', Path.DirectorySeparatorChar));
        }

        public static string GetApplicationName()
        {
            return String.Format("{0} {1}", Constants.FAMILY_NAME, Constants.SOFTWARE_NAME);
        }

        /// <summary>
        /// The host of a URL, or the text itself when it is an address or a bare host name.
        /// </summary>
        private static string HostOf(string IPorURL)
        {
            Uri uri;
            return Uri.TryCreate(IPorURL, UriKind.Absolute, out uri) && uri.Host != "" ? uri.Host : IPorURL;
        }

        /// <summary>
        /// Asks the instrument's web server for a page, giving up after the idle timeout.
        /// </summary>
        private static WebResponse Get(Uri uri)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Timeout = request.ReadWriteTimeout = Constants.CONNECTION_IDLE_TIMEOUT_SEC * 1000;
            return request.GetResponse();
        }

        /// <summary>
        /// One file in an instrument folder and the local folder it is copied to.
        /// </summary>
        public class InstrumentFile
        {
            public readonly string FileName;
            public readonly string InstrumentFolder;
            public readonly string LocalFolder;
            public readonly bool Overwrite;

            public InstrumentFile(string fileName, string instrumentFolder, string localFolder, bool overwrite)
            {
                FileName = fileName;
                InstrumentFolder = instrumentFolder;
                LocalFolder = localFolder;
                Overwrite = overwrite;
            }

            /// <summary>
            /// Downloads the file from the instrument's web server in chunks; throws on any failure.
            /// </summary>
            public static void ReadFromInstrument(string IPorURL, int httpPort, InstrumentFile file)
            {
                string localPath = Path.Combine(file.LocalFolder, file.FileName);
                if (!file.Overwrite && File.Exists(localPath))
                    return;

                Uri uri = new UriBuilder(Uri.UriSchemeHttp, HostOf(IPorURL), httpPort,
                    (file.InstrumentFolder + "\\" + file.FileName).Replace('\\', '/')).Uri;
                Directory.CreateDirectory(file.LocalFolder);
                using (WebResponse response = Get(uri))
                using (Stream input = response.GetResponseStream())
                using (Stream output = File.Create(localPath))
                {
                    byte[] chunk = new byte[Constants.DOWNLOAD_CHUNK_SIZE];
                    int read;
                    while ((read = input.Read(chunk, 0, chunk.Length)) > 0)
                        output.Write(chunk, 0, read);
                }
            }
        }

        public static class Network
        {
            /// <summary>
            /// Resolves the host of a URL to an IPv4 address literal.
            /// </summary>
            public static string ConvertToIP(string url)
            {
                string host = HostOf(url);
                IPAddress address;
                if (!IPAddress.TryParse(host, out address))
                    address = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
                return address.ToString();
            }

            /// <summary>
            /// Asks the instrument's web server for its start page.
            /// </summary>
            public static bool CheckStatus(string IPorURL, int httpPort, out string webPage)
            {
                webPage = "";
                try
                {
                    using (WebResponse response = Get(new UriBuilder(Uri.UriSchemeHttp, HostOf(IPorURL), httpPort).Uri))
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        webPage = reader.ReadToEnd();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            public static bool CheckAllPorts(string IPorURL, int httpPort, int controlPort, int updatePort,
                out bool controlPortConn, out bool updatePortConn, out bool httpPortConn, out string webPage)
            {
                bool refused;
                httpPortConn = CheckStatus(IPorURL, httpPort, out webPage);
                controlPortConn = CheckTagServer(IPorURL, controlPort, out refused);
                updatePortConn = CheckTagServer(IPorURL, updatePort, out refused);
                return httpPortConn && controlPortConn && updatePortConn;
            }

            /// <summary>
            /// The all-ports check, also telling whether the tag server refuses another client.
            /// </summary>
            public static bool PreLaunchCheck(string IPorURL, int httpPort, int controlPort, int updatePort,
                out bool controlPortConn, out bool updatePortConn, out bool httpPortConn, out bool tooManyConns)
            {
                string webPage;
                bool updateRefused;
                httpPortConn = CheckStatus(IPorURL, httpPort, out webPage);
                controlPortConn = CheckTagServer(IPorURL, controlPort, out tooManyConns);
                updatePortConn = CheckTagServer(IPorURL, updatePort, out updateRefused);
                tooManyConns = tooManyConns || updateRefused;
                return httpPortConn && controlPortConn && updatePortConn && !tooManyConns;
            }

            /// <summary>
            /// Opens a connection to a tag server port and reads its greeting: OK, or REFUSED when
            /// it has too many clients.
            /// </summary>
            private static bool CheckTagServer(string IPorURL, int port, out bool refused)
            {
                refused = false;
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        if (!client.ConnectAsync(HostOf(IPorURL), port).Wait(Constants.CONNECTION_IDLE_TIMEOUT_SEC * 1000))
                            return false;
                        client.ReceiveTimeout = Constants.CONNECTION_IDLE_TIMEOUT_SEC * 1000;
                        string greeting = new StreamReader(client.GetStream()).ReadLine();
                        refused = greeting != null && greeting.StartsWith("REFUSED");
                        return greeting != null;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
