/*
 * Defines the messages of the monitor protocol and how each one is built for its sender. Each
 * message type passes its own MessageId through the generic base, so the dispatcher can pair an
 * incoming id with a registered template and raise that template's OnNewMessage. The server builds
 * command messages with itself as sender, and the client builds state reports under its task id.
 * The receiving side registers a parameterless instance of each type it handles. Only
 * TaskStateMessage overrides Content.
 */
using Cylavel.Common.Messaging;

namespace Cylavel.TaskMonitor
{
    /// <summary>
    /// Base for all monitor messages. The constructor used sets the source: server messages carry
    /// ServerSource, client messages the client's task id, and the parameterless forms serve as
    /// templates for the dispatcher.
    /// </summary>
    public abstract class MonitorMessageBase<T> : MessageBase<T> where T : ICylavelMessage, new()
    {
        private TaskMonitorServer server;
        private TaskMonitorClient client;

        /// <summary>
        /// Leaves both id and source unknown; no derived type here calls it, since each passes its
        /// own MessageId.
        /// </summary>
        public MonitorMessageBase() : base(RawMessage.UnknownId, RawMessage.UnknownSource)
        { }
        public MonitorMessageBase(byte id) : base(id, RawMessage.UnknownSource)
        { }

        public MonitorMessageBase(byte id, TaskMonitorServer server) : base(id, RawMessage.ServerSource)
        {
            this.server = server;
        }

        /// <summary>
        /// Reads client.Source once at construction, so the message keeps that value; a null client
        /// throws here.
        /// </summary>
        public MonitorMessageBase(byte id, TaskMonitorClient client) : base(id, client.Source)
        {
            this.client = client;
        }
    }

    /// <summary>
    /// Carries one byte, the state, so RuntimeState values must fit in a byte.
    /// </summary>
    public class TaskStateMessage : MonitorMessageBase<TaskStateMessage>
    {
        /// <summary>
        /// Message ids 1 to 7 must stay distinct, since the dispatcher matches incoming messages by
        /// them.
        /// </summary>
        public static byte MessageId = 1;

        private CylavelTaskInfo.RuntimeState state;

        public TaskStateMessage() : base(MessageId) { }
        public TaskStateMessage(TaskMonitorServer server) : base(MessageId, server) { }
        public TaskStateMessage(TaskMonitorClient client, CylavelTaskInfo.RuntimeState state) : base(MessageId, client)
        {
            State = state;
        }

        public CylavelTaskInfo.RuntimeState State
        {
            get { return state; }
            private set { state = value; }
        }

        protected override byte[] Content
        {
            get
            {
                // Sends the enum's numeric value as one byte, and the Content setter casts it
                // back, so both sides must share the same RuntimeState numbering.
                return new byte[] { (byte)State };
            }
            set
            {
                // Reads only the first byte; an empty content would throw.
                State = (CylavelTaskInfo.RuntimeState)value[0];
            }
        }
    }

    /// <summary>
    /// The server registers a handler for this that does nothing, so receiving one changes no task
    /// state.
    /// </summary>
    public class TaskIsAliveMessage : MonitorMessageBase<TaskIsAliveMessage>
    {
        public static byte MessageId = 6;

        public TaskIsAliveMessage() : base(MessageId) { }
        public TaskIsAliveMessage(TaskMonitorServer server) : base(MessageId, server) { }
        public TaskIsAliveMessage(TaskMonitorClient client) : base(MessageId, client) { }
    }

    /// <summary>
    /// Handled by the client, which answers with a TaskStateMessage.
    /// </summary>
    public class GetStateMessage : MonitorMessageBase<GetStateMessage>
    {
        public static byte MessageId = 7;

        public GetStateMessage() : base(MessageId) { }
        public GetStateMessage(TaskMonitorServer server) : base(MessageId, server) { }
        public GetStateMessage(TaskMonitorClient client) : base(MessageId, client) { }
    }

    /// <summary>
    /// Ids 2 to 5 are the phase commands. The client's handlers for load, init and closing first
    /// set Loading, Initializing or Closing and then raise their events, while the running command
    /// only raises its event.
    /// </summary>
    public class StateLoadMessage : MonitorMessageBase<StateLoadMessage>
    {
        public static byte MessageId = 2;

        public StateLoadMessage() : base(MessageId) { }
        public StateLoadMessage(TaskMonitorServer server) : base(MessageId, server) { }
        public StateLoadMessage(TaskMonitorClient client) : base(MessageId, client) { }
    }

    public class StateInitMessage : MonitorMessageBase<StateInitMessage>
    {
        public static byte MessageId = 3;

        public StateInitMessage() : base(MessageId) { }
        public StateInitMessage(TaskMonitorServer server) : base(MessageId, server) { }
        public StateInitMessage(TaskMonitorClient client) : base(MessageId, client) { }
    }

    public class StateRunningMessage : MonitorMessageBase<StateRunningMessage>
    {
        public static byte MessageId = 4;

        public StateRunningMessage() : base(MessageId) { }
        public StateRunningMessage(TaskMonitorServer server) : base(MessageId, server) { }
        public StateRunningMessage(TaskMonitorClient client) : base(MessageId, client) { }
    }

    public class StateClosingMessage : MonitorMessageBase<StateClosingMessage>
    {
        public static byte MessageId = 5;

        public StateClosingMessage() : base(MessageId) { }
        public StateClosingMessage(TaskMonitorServer server) : base(MessageId, server) { }
        public StateClosingMessage(TaskMonitorClient client) : base(MessageId, client) { }
    }

}
