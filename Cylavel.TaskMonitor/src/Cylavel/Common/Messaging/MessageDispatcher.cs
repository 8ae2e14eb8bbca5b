using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Cylavel.Common.Messaging
{
    /// <summary>
    /// Matches incoming frames to the registered templates by message id and delivers them in
    /// order on its own message thread, so a handler that blocks does not stop the receiving.
    /// </summary>
    public class MessageDispatcher : IDisposable
    {
        private readonly Dictionary<byte, ICylavelMessage> templates = new Dictionary<byte, ICylavelMessage>();
        private readonly BlockingCollection<RawMessage> queue = new BlockingCollection<RawMessage>();
        private readonly ILogger log;

        public MessageDispatcher(ILogger log)
        {
            this.log = log;
            Thread thread = new Thread(deliver);
            thread.IsBackground = true;
            thread.Start();
        }

        public void AddSupportedMessage(ICylavelMessage template)
        {
            lock (templates)
                templates[template.Id] = template;
        }

        public void Dispatch(RawMessage raw)
        {
            try
            {
                queue.Add(raw);
            }
            catch (InvalidOperationException)
            {
                // disposed: frames arriving while closing are dropped
            }
        }

        public void Dispose()
        {
            queue.CompleteAdding();
        }

        private void deliver()
        {
            foreach (RawMessage raw in queue.GetConsumingEnumerable())
            {
                ICylavelMessage template;
                lock (templates)
                    templates.TryGetValue(raw.Id, out template);
                try
                {
                    if (template != null)
                        template.Receive(raw);
                    else
                        log.Debug(string.Format("Unsupported message {0} from {1}", raw.Id, raw.Source));
                }
                catch (Exception e)
                {
                    log.Error(string.Format("Message {0} from {1} failed: {2}", raw.Id, raw.Source, e.Message));
                }
            }
        }
    }
}
