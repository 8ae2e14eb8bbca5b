using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Cylavel.Common.Messaging
{
    /// <summary>
    /// Message server for the processes of one machine. It listens on loopback and publishes its
    /// port under its name, so clients find it by that name; each client registers under its id.
    /// </summary>
    public class BiDirectionalMessageServer : IDisposable
    {
        private readonly ILogger log;
        private readonly string portFile;
        private readonly TcpListener listener;
        private readonly Dictionary<byte, TcpClient> clients = new Dictionary<byte, TcpClient>();
        private readonly MessageDispatcher dispatcher;

        public BiDirectionalMessageServer(ICylavelService service, string name)
        {
            log = service.Logger;
            dispatcher = new MessageDispatcher(log);
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            portFile = PortFile(name);
            File.WriteAllText(portFile, ((IPEndPoint)listener.LocalEndpoint).Port.ToString());

            Thread thread = new Thread(accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public MessageDispatcher Dispatcher
        {
            get { return dispatcher; }
        }

        /// <summary>
        /// The file where the server named <paramref name="name"/> publishes its port.
        /// </summary>
        public static string PortFile(string name)
        {
            return Path.Combine(Path.GetTempPath(), "Cylavel." + name + ".port");
        }

        public void Send(byte clientId, ICylavelMessage msg)
        {
            TcpClient client;
            lock (clients)
            {
                if (!clients.TryGetValue(clientId, out client))
                    throw new InvalidOperationException(string.Format("No client {0} is connected", clientId));
            }
            send(client, msg.ToRawMessage());
        }

        public void Broadcast(ICylavelMessage msg)
        {
            RawMessage raw = msg.ToRawMessage();
            List<TcpClient> all;
            lock (clients)
                all = new List<TcpClient>(clients.Values);
            foreach (TcpClient client in all)
            {
                try
                {
                    send(client, raw);
                }
                catch (Exception e)
                {
                    log.Debug("Broadcast to a closed client: " + e.Message);
                }
            }
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient client in clients.Values)
                    client.Close();
                clients.Clear();
            }
            dispatcher.Dispose();
            try
            {
                File.Delete(portFile);
            }
            catch (IOException)
            {
            }
        }

        private static void send(TcpClient client, RawMessage raw)
        {
            lock (client)
                raw.Write(client.GetStream());
        }

        private void accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread thread = new Thread(() => receive(client));
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// The first frame names the client's id; every later frame goes to the dispatcher.
        /// </summary>
        private void receive(TcpClient client)
        {
            byte id = RawMessage.UnknownId;
            try
            {
                BinaryReader reader = new BinaryReader(client.GetStream());
                RawMessage hello = RawMessage.Read(reader);
                if (hello == null)
                    return;
                id = hello.Source;
                lock (clients)
                    clients[id] = client;
                log.Debug(string.Format("Client {0} connected", id));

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
            finally
            {
                lock (clients)
                {
                    TcpClient registered;
                    if (clients.TryGetValue(id, out registered) && registered == client)
                        clients.Remove(id);
                }
                client.Close();
            }
        }
    }
}
