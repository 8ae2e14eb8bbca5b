using System;

namespace Cylavel.Common.Messaging
{
    /// <summary>
    /// A typed message. Registered with a dispatcher it serves as a template: each incoming frame
    /// of its id becomes a fresh T, raised through the template's OnNewMessage.
    /// </summary>
    public abstract class MessageBase<T> : ICylavelMessage where T : ICylavelMessage, new()
    {
        private byte id;
        private byte source;

        public event Action<T> OnNewMessage = null;

        protected MessageBase(byte id, byte source)
        {
            this.id = id;
            this.source = source;
        }

        public byte Id
        {
            get { return id; }
        }

        public byte Source
        {
            get { return source; }
        }

        protected virtual byte[] Content
        {
            get { return new byte[0]; }
            set { }
        }

        public RawMessage ToRawMessage()
        {
            return new RawMessage(id, source, Content);
        }

        public void Receive(RawMessage raw)
        {
            T msg = new T();
            MessageBase<T> m = msg as MessageBase<T>;
            m.id = raw.Id;
            m.source = raw.Source;
            m.Content = raw.Content;

            Action<T> handler = OnNewMessage;
            if (handler != null)
                handler(msg);
        }
    }
}
