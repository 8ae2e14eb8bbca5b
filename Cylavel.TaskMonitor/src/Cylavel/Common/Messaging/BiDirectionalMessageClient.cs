using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Cylavel.Common.Messaging
{
    /// <summary>
    /// Connects to the message server of the given name on this machine and registers under its
    /// id; it can send as soon as it is constructed.
    /// </summary>
    public class BiDirectionalMessageClient : IDisposable
    {
        private const int ConnectTimeoutMs = 10000;

        private readonly ILogger log;
        private readonly byte id;
        private readonly TcpClient client;
        private readonly MessageDispatcher dispatcher;

        public BiDirectionalMessageClient(ICylavelService service, string serverName, byte id)
        {
            this.log = service.Logger;
            this.id = id;
            dispatcher = new MessageDispatcher(log);
            client = connect(BiDirectionalMessageServer.PortFile(serverName));
            send(new RawMessage(RawMessage.UnknownId, id, new byte[0]));

            Thread thread = new Thread(receive);
            thread.IsBackground = true;
            thread.Start();
        }

        public MessageDispatcher Dispatcher
        {
            get { return dispatcher; }
        }

        public void Send(ICylavelMessage msg)
        {
            send(msg.ToRawMessage());
        }

        public void Dispose()
        {
            client.Close();
            dispatcher.Dispose();
        }

        /// <summary>
        /// Waits for the server to publish its port, retrying until the timeout.
        /// </summary>
        private static TcpClient connect(string portFile)
        {
            DateTime start = DateTime.Now;
            while (true)
            {
                try
                {
                    TcpClient c = new TcpClient();
                    c.Connect(IPAddress.Loopback, int.Parse(File.ReadAllText(portFile)));
                    return c;
                }
                catch (Exception e)
                {
                    if ((DateTime.Now - start).TotalMilliseconds > ConnectTimeoutMs)
                        throw new IOException("Message server not found: " + portFile, e);
                    Thread.Sleep(100);
                }
            }
        }

        private void send(RawMessage raw)
        {
            lock (client)
                raw.Write(client.GetStream());
        }

        private void receive()
        {
            try
            {
                BinaryReader reader = new BinaryReader(client.GetStream());
                RawMessage raw;
                while ((raw = RawMessage.Read(reader)) != null)
                    dispatcher.Dispatch(raw);
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            log.Debug(string.Format("Client {0} disconnected", id));
        }
    }
}
