// Stand-in for the instrument (a device that cannot be had here). It serves a folder that stands
// for the instrument's "\Hard Disk" over HTTP, by any host name that reaches its port, and runs
// the tag servers on the control and update ports in the protocol of
// Cylavel.Tags.Remoting.RemoteTagClient: a greeting line (OK, or REFUSED past MaxClients, or
// MaxClientsPerIp from one address), "TAGS [VALUES]" answered on the control channel, and value
// changes pushed on the update channel. INSTRUMENT_TIME is set from the clock every second; the
// other tags come from a file of "name=value" lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Instrument
{
    public class Program
    {
        const int MaxClients = 20;
        const int MaxClientsPerIp = 10;

        static readonly Dictionary<string, string> tags = new Dictionary<string, string>();
        static readonly List<StreamWriter> subscribers = new List<StreamWriter>();

        /// <summary>
        /// Instrument.exe address httpPort controlPort updatePort [hardDiskFolder] [tagsFile]
        /// </summary>
        public static void Main(string[] args)
        {
            IPAddress address = IPAddress.Parse(args[0]);
            string here = AppDomain.CurrentDomain.BaseDirectory;
            string folder = args.Length > 4 ? args[4] : Path.Combine(here, "HardDisk");
            string tagsFile = args.Length > 5 ? args[5] : Path.Combine(here, "tags.txt");

            tags["INSTRUMENT_TIME"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (string line in File.ReadAllLines(tagsFile).Where(l => l.Contains("=")))
                tags[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();

            Serve(address, int.Parse(args[2]), Control);
            Serve(address, int.Parse(args[3]), Update);
            new Thread(() => Http(int.Parse(args[1]), folder)) { IsBackground = true }.Start();
            Console.WriteLine("Instrument on {0}: http {1}, control {2}, update {3}", args[0], args[1], args[2], args[3]);

            while (true)
            {
                Thread.Sleep(1000);
                Set("INSTRUMENT_TIME", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
        }

        static void Set(string name, string value)
        {
            string line = Uri.EscapeDataString(name) + "\t" + Uri.EscapeDataString(value);
            lock (tags)
            {
                tags[name] = value;
                foreach (StreamWriter subscriber in subscribers.ToArray())
                {
                    try { subscriber.WriteLine(line); }
                    catch (Exception) { subscribers.Remove(subscriber); }
                }
            }
        }

        /// <summary>
        /// Accepts clients on a tag server port, refusing those past the limits.
        /// </summary>
        static void Serve(IPAddress address, int port, Action<TcpClient, StreamWriter> channel)
        {
            TcpListener listener = new TcpListener(address, port);
            listener.Start();
            List<TcpClient> clients = new List<TcpClient>();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    IPAddress from = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
                    StreamWriter writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    lock (clients)
                    {
                        clients.RemoveAll(c => !c.Connected || c.Client.Poll(0, SelectMode.SelectRead) && c.Available == 0);
                        if (clients.Count >= MaxClients || clients.Count(c => ((IPEndPoint)c.Client.RemoteEndPoint).Address.Equals(from)) >= MaxClientsPerIp)
                        {
                            writer.WriteLine("REFUSED too many clients");
                            client.Close();
                            continue;
                        }
                        clients.Add(client);
                    }
                    writer.WriteLine("OK");
                    new Thread(() => channel(client, writer)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Control(TcpClient client, StreamWriter writer)
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string request;
                while ((request = reader.ReadLine()) != null)
                {
                    lock (tags)
                    {
                        foreach (KeyValuePair<string, string> tag in tags)
                            writer.WriteLine(Uri.EscapeDataString(tag.Key) + (request == "TAGS VALUES" ? "\t" + Uri.EscapeDataString(tag.Value) : ""));
                    }
                    writer.WriteLine("END");
                }
            }
            catch (IOException) { }
            client.Close();
        }

        static void Update(TcpClient client, StreamWriter writer)
        {
            lock (tags)
                subscribers.Add(writer);
        }

        /// <summary>
        /// Serves the folder on the port by whatever host name a request is addressed to, as the
        /// instrument does; the tag servers keep the given address.
        /// </summary>
        static void Http(int port, string folder)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://*:{0}/", port));
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                byte[] body = null;
                if (path == "/")
                    body = Encoding.UTF8.GetBytes("<html><body>Instrument</body></html>");
                else if (path.StartsWith("/Hard Disk/") && File.Exists(Path.Combine(folder, path.Substring(11))))
                    body = File.ReadAllBytes(Path.Combine(folder, path.Substring(11)));
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null)
                    context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
