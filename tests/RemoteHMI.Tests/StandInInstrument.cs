using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RemoteHMI.Tests
{
    /// <summary>
    /// Runs the stand-in instrument (stubs/Instrument) on 127.0.0.1 for one test.
    /// </summary>
    public sealed class StandInInstrument : IDisposable
    {
        public readonly int HttpPort, ControlPort, UpdatePort;
        public readonly string HardDisk = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Process process;

        public StandInInstrument(bool withCylavelXml = true, int httpPort = 0, int controlPort = 0, int updatePort = 0)
        {
            HttpPort = httpPort != 0 ? httpPort : FreePort();
            ControlPort = controlPort != 0 ? controlPort : FreePort();
            UpdatePort = updatePort != 0 ? updatePort : FreePort();
            Directory.CreateDirectory(HardDisk);
            string here = AppDomain.CurrentDomain.BaseDirectory;
            if (withCylavelXml)
                File.Copy(Path.Combine(here, "HardDisk", "cylavel.xml"), Path.Combine(HardDisk, "cylavel.xml"));
            process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" 127.0.0.1 {1} {2} {3} \"{4}\"",
                Path.Combine(here, "Instrument.exe"), HttpPort, ControlPort, UpdatePort, HardDisk)) { UseShellExecute = false });
            for (int i = 0; i < 100 && !Listening(HttpPort); i++)
                Thread.Sleep(100);
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static bool Listening(int port)
        {
            try
            {
                using (TcpClient c = new TcpClient())
                    c.Connect(IPAddress.Loopback, port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit(5000);
            Directory.Delete(HardDisk, true);
        }
    }
}
