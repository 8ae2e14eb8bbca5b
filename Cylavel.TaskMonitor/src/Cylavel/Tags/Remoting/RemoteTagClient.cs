using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Cylavel.Tags.Remoting
{
    /// <summary>
    /// Client of an instrument's tag servers. The control channel gives the tag list (and values),
    /// the update channel pushes value changes. Both speak UTF-8 lines: the server greets with OK
    /// or REFUSED, the control channel answers "TAGS [VALUES]" with one "name[TAB value]" line per
    /// tag and END, and the update channel sends "name TAB value" lines. Names and values are
    /// URI-escaped.
    /// </summary>
    public class RemoteTagClient
    {
        public const int TimeoutMs = 5000;

        private readonly IPAddress address;
        private readonly int controlPort;
        private readonly int updatePort;
        private TcpClient control;
        private TcpClient update;
        private TagsManager tags;

        public RemoteTagClient(IPAddress address, int controlPort, int updatePort)
        {
            this.address = address;
            this.controlPort = controlPort;
            this.updatePort = updatePort;
        }

        public TagsManager Tags
        {
            get { return tags; }
        }

        /// <summary>
        /// Returns when the tag list is complete; throws when a server cannot be reached, refuses
        /// the client or does not answer in time.
        /// </summary>
        public void Connect(bool getValues)
        {
            StreamReader updates;
            StreamReader reader;
            update = open(updatePort, out updates);
            control = open(controlPort, out reader);
            byte[] request = Encoding.UTF8.GetBytes(getValues ? "TAGS VALUES\n" : "TAGS\n");
            control.GetStream().Write(request, 0, request.Length);

            List<Tag> list = new List<Tag>();
            Dictionary<string, Tag> byName = new Dictionary<string, Tag>();
            string line;
            while ((line = readLine(reader)) != "END")
            {
                string[] parts = line.Split('\t');
                TagString tag = new TagString(Uri.UnescapeDataString(parts[0]));
                if (parts.Length > 1)
                    tag.Value = Uri.UnescapeDataString(parts[1]);
                list.Add(tag);
                byName[tag.Name] = tag;
            }
            tags = new TagsManager(list.ToArray());

            Thread thread = new Thread(() => receiveUpdates(update, updates, byName));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Closes both channels; does nothing for a channel never opened.
        /// </summary>
        public void Close()
        {
            if (control != null)
                control.Close();
            if (update != null)
                update.Close();
        }

        private TcpClient open(int port, out StreamReader reader)
        {
            TcpClient client = new TcpClient();
            if (!client.ConnectAsync(address, port).Wait(TimeoutMs))
            {
                client.Close();
                throw new TimeoutException(string.Format("{0}:{1} did not answer", address, port));
            }
            client.ReceiveTimeout = TimeoutMs;
            reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            string greeting = readLine(reader);
            if (greeting != "OK")
            {
                client.Close();
                throw new IOException(string.Format("{0}:{1} {2}", address, port, greeting));
            }
            return client;
        }

        private static string readLine(StreamReader reader)
        {
            string line = reader.ReadLine();
            if (line == null)
                throw new IOException("The tag server closed the connection");
            return line;
        }

        private static void receiveUpdates(TcpClient client, StreamReader reader, Dictionary<string, Tag> byName)
        {
            client.ReceiveTimeout = 0;
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split('\t');
                    Tag tag;
                    if (parts.Length == 2 && byName.TryGetValue(Uri.UnescapeDataString(parts[0]), out tag))
                        tag.Text = Uri.UnescapeDataString(parts[1]);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
