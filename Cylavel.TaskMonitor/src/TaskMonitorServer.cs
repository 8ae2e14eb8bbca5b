/*
 * Server side of the monitoring link, hosted by the controller under the name in Name. It sends
 * commands to one task by id or broadcasts them. Each TaskStateMessage from a task becomes an
 * OnTaskStateChanged event that carries the message's Source as the task id and its reported
 * state.
 */
using System;
using Cylavel.Common;
using Cylavel.Common.Messaging;

namespace Cylavel.TaskMonitor
{
    public class TaskMonitorServer : DisposableBase
    {
        /// <summary>
        /// TaskMonitorClient connects using this same name, so both sides must agree on the string.
        /// </summary>
        public static readonly string Name = "Platform";

        public class TaskStateEventArgs : EventArgs
        {
            public readonly CylavelTaskInfo.RuntimeState State;
            public readonly byte TaskId;
            public TaskStateEventArgs(byte taskId, CylavelTaskInfo.RuntimeState state)
            {
                TaskId = taskId;
                State = state;
            }
        }

        private ICylavelService service;
        private ILogger log;
        private BiDirectionalMessageServer server;

        #region Events
        public event EventHandler<TaskStateEventArgs> OnTaskStateChanged = null;
        #endregion

        public TaskMonitorServer(ICylavelService service) : base()
        {
            this.service = service;
            log = service.Logger;
            server = new BiDirectionalMessageServer(service, Name);
            registerSupportedClientMessages(server.Dispatcher);
        }

        /// <summary>
        /// Load is sent per task only; initialization, running and closing also have broadcast
        /// overloads.
        /// </summary>
        public void SendStartLoading(byte id)
        {
            server.Send(id, new StateLoadMessage(this));
        }

        public void SendStartInitialization()
        {
            server.Broadcast(new StateInitMessage(this));
        }

        public void SendStartInitialization(byte id)
        {
            server.Send(id, new StateInitMessage(this));
        }

        public void SendStartRunning()
        {
            server.Broadcast(new StateRunningMessage(this));
        }

        public void SendStartRunning(byte id)
        {
            server.Send(id, new StateRunningMessage(this));
        }

        public void SendStartShutdown()
        {
            server.Broadcast(new StateClosingMessage(this));
        }

        public void SendStartShutdown(byte id)
        {
            server.Send(id, new StateClosingMessage(this));
        }

        protected override void CleanUp()
        {
            try
            {
                server.Dispose();
                // Cleared after Dispose, so any Send or Broadcast called after cleanup throws
                // NullReferenceException.
                server = null;
            }
            finally
            {
                base.CleanUp();
            }
        }

        private void registerSupportedClientMessages(MessageDispatcher d)
        {
            var state = new TaskStateMessage();
            state.OnNewMessage += state_OnNewMessage;
            d.AddSupportedMessage(state);

            var alive = new TaskIsAliveMessage();
            alive.OnNewMessage += alive_OnNewMessage;
            d.AddSupportedMessage(alive);
        }

        private void alive_OnNewMessage(TaskIsAliveMessage msg)
        {
        }

        /// <summary>
        /// Passes msg.Source through as the task id; the controller drops ids it does not know.
        /// </summary>
        private void state_OnNewMessage(TaskStateMessage msg)
        {
            EventsHelper.FireEvent(OnTaskStateChanged, this,
                new TaskStateEventArgs(msg.Source, msg.State));
        }
    }

}
