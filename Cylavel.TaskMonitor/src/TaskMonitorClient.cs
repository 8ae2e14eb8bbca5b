/*
 * Runs inside a worker task and keeps that task's side of the monitoring link: it connects to the
 * server named TaskMonitorServer.Name under the task's id, answers the server's commands and
 * reports its own state back. The load, init and closing commands first set State, which sends a
 * TaskStateMessage, and then raise the matching event so the task can do the work. The running
 * command only raises its event. The task calls the matching Report method when a step is done,
 * and that report is what the controller's waits look for. GetStateMessage only resends the
 * current State.
 */
using System;
using Cylavel.Common;
using Cylavel.Common.Messaging;

namespace Cylavel.TaskMonitor
{
    public class TaskMonitorClient : DisposableBase
    {
        private ICylavelService service;
        private ILogger log;
        private BiDirectionalMessageClient client;

        private byte source;

        private CylavelTaskInfo.RuntimeState state = CylavelTaskInfo.RuntimeState.Unknown;

        public TaskMonitorClient(ICylavelService service, byte id) : base()
        {
            this.service = service;
            this.log = service.Logger;

            Source = id;
            client = new BiDirectionalMessageClient(service, TaskMonitorServer.Name, id);
            registerSupportedServerMessages(client.Dispatcher);
        }

        public byte Source
        {
            get { return source; }
            private set { source = value; }
        }

        #region Events
        public event EventHandler OnTaskStartLoading = null;
        public event EventHandler OnTaskStartInitialization = null;
        public event EventHandler OnTaskStartRunning = null;
        public event EventHandler OnTaskStartShutdown = null;
        #endregion

        public CylavelTaskInfo.RuntimeState State
        {
            get { return state; }
            // Every assignment sends a TaskStateMessage, even when the value is unchanged, so
            // calling a Report method twice reports twice.
            set 
            {
                state = value;
                client.Send(new TaskStateMessage(this, state));
                log.Debug(string.Format("STATE[{0}] = {1}", Source.ToString(), state.ToString()));
            }
        }
        public void ReportTaskIsStarted()
        {
            State = CylavelTaskInfo.RuntimeState.Started;
        }

        public void ReportTaskIsLoaded()
        {
            State = CylavelTaskInfo.RuntimeState.Loaded;
        }

        public void ReportTaskIsInitialized()
        {
            State = CylavelTaskInfo.RuntimeState.Initialized;
        }

        public void ReportTaskIsShutDown()
        {
            State = CylavelTaskInfo.RuntimeState.Closed;
        }

        public void ReportTaskIsRunning()
        {
            State = CylavelTaskInfo.RuntimeState.Running;
        }

        public void ReportTaskFailed()
        {
            State = CylavelTaskInfo.RuntimeState.Failed;
        }

        /// <summary>
        /// Disposes the message client before the base cleanup; the finally block makes
        /// base.CleanUp run even if Dispose throws.
        /// </summary>
        protected override void CleanUp()
        {
            try
            {
                if (client != null)
                    client.Dispose();
            }
            finally
            {
                base.CleanUp();
            }
        }

        /// <summary>
        /// Registers one prototype instance per server command, each with its own handler.
        /// </summary>
        private void registerSupportedServerMessages(MessageDispatcher d)
        {
            var getState = new GetStateMessage();
            getState.OnNewMessage += state_OnNewMessage;
            d.AddSupportedMessage(getState);

            var load = new StateLoadMessage();
            load.OnNewMessage += load_OnNewMessage;
            d.AddSupportedMessage(load);

            var init = new StateInitMessage();
            init.OnNewMessage += init_OnNewMessage;
            d.AddSupportedMessage(init);

            var running = new StateRunningMessage();
            running.OnNewMessage += running_OnNewMessage;
            d.AddSupportedMessage(running);

            var closing = new StateClosingMessage();
            closing.OnNewMessage += closing_OnNewMessage;
            d.AddSupportedMessage(closing);
        }

        /// <summary>
        /// State is set to Closing before the event fires, so the server sees Closing while the
        /// task shuts down; ReportTaskIsShutDown later reports Closed.
        /// </summary>
        void closing_OnNewMessage(StateClosingMessage msg)
        {
            State = CylavelTaskInfo.RuntimeState.Closing;
            EventsHelper.FireEvent(OnTaskStartShutdown, this, EventArgs.Empty);
        }

        /// <summary>
        /// State stays as it was until the task calls ReportTaskIsRunning, which is the only path
        /// to Running and the state the controller waits for.
        /// </summary>
        void running_OnNewMessage(StateRunningMessage msg)
        {
            EventsHelper.FireEvent(OnTaskStartRunning, this, EventArgs.Empty);
        }

        void init_OnNewMessage(StateInitMessage msg)
        {
            State = CylavelTaskInfo.RuntimeState.Initializing;
            EventsHelper.FireEvent(OnTaskStartInitialization, this, EventArgs.Empty);
        }

        void load_OnNewMessage(StateLoadMessage msg)
        {
            State = CylavelTaskInfo.RuntimeState.Loading;
            EventsHelper.FireEvent(OnTaskStartLoading, this, EventArgs.Empty);
        }

        /// <summary>
        /// Replies with the current State without changing it or raising an event.
        /// </summary>
        void state_OnNewMessage(GetStateMessage msg)
        {
            client.Send(new TaskStateMessage(this, State));
        }
    }
}
