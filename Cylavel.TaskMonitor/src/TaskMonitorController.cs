/*
 * Starts the worker tasks listed in XML as processes and drives each one through start, load,
 * initialize and run. It sends commands through TaskMonitorServer and polls the task states that
 * server events write into the shared dictionary. StartCylavelTasks does this startup on the
 * caller's thread, runs the execution engine before broadcasting run to all, and then opens a UDP
 * multicast listener whose thread starts or stops single tasks on request. After startup,
 * EvaluateTasks advances the system state one step per call from Initialized to Running, then
 * Closing, then Closed, and CloseSystem requests that shutdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;

using Cylavel.Common;
using Cylavel.Common.Messaging;
using System.Net.Sockets;
using System.Net;
namespace Cylavel.TaskMonitor
{
    public class TaskMonitorController : DisposableBase
    {
        /// <summary>
        /// Carries the affected task and a message, which is the exception message for failures and
        /// empty for OnTaskStarted.
        /// </summary>
        public class TaskEventArgs : EventArgs
        {
            public readonly CylavelTaskInfo Task;
            public readonly string Message;

            public TaskEventArgs(CylavelTaskInfo task, string message) : base()
            {
                Task = task;
                Message = message;
            }
        }

        private ICylavelService service;
        private ILogger log;
        private TaskMonitorServer server;

        /// <summary>
        /// Null until StartCylavelTasks runs; state events arriving earlier block in
        /// server_OnTaskStateChanged until it is filled.
        /// </summary>
        Dictionary<byte, CylavelTaskInfo> tasks;
        /// <summary>
        /// EvaluateTasks switches on this field; StartCylavelTasks moves it from Unknown to
        /// Initialized, and CloseSystem writes it directly, bypassing the change event.
        /// </summary>
        CylavelTaskInfo.RuntimeState systemState = CylavelTaskInfo.RuntimeState.Unknown;
        /// <summary>
        /// Reference time for the run and close timeouts in EvaluateTasks; it is reset on each
        /// system state change there and on request.
        /// </summary>
        DateTime startState;
        /// <summary>
        /// Set by CloseSystem; it makes any pending waitForTaskState throw and selects the shutdown
        /// branch in EvaluateTasks.
        /// </summary>
        bool isShutdown = false;
        /// <summary>
        /// UDP command socket; CleanUp sets it to null before closing it, which is how the listener
        /// thread knows to stop.
        /// </summary>
        Socket _mcastSocket;

        // Start/Stop related UDP enums and members
        enum COMMAND
        { 
            /// <summary>
            /// Parsed from UDP datagrams; NONE is kept when a datagram does not split into exactly
            /// two parts.
            /// </summary>
            NONE, 
            START, 
            STOP
        }


        #region Events
        public event EventHandler OnSystemStateChange = null;
        public event EventHandler<TaskEventArgs> OnTaskRuntimeFailure = null;
        public event EventHandler<TaskEventArgs> OnTaskStarted = null;
        #endregion

        /// <summary>
        /// Limits in seconds for each wait; TaskRunTimeoutSec and TaskCloseTimeoutSec also bound
        /// the Initialized and Closing steps of EvaluateTasks.
        /// </summary>
        private readonly int TaskStartTimeoutSec = 60;
        private readonly int TaskLoadTimeoutSec = 60;
        private readonly int TaskInitTimeoutSec = 60;
        private readonly int TaskRunTimeoutSec = 60;
        private readonly int TaskCloseTimeoutSec = 60;

        public TaskMonitorController(ICylavelService service) : base()
        {
            this.service = service;
            this.log = service.Logger;

            server = new TaskMonitorServer(service);
            server.OnTaskStateChanged += server_OnTaskStateChanged;
        }

        public CylavelTaskInfo.RuntimeState SystemState
        {
            get { return this.systemState; }
            private set
            {
                // Raises OnSystemStateChange only on an actual change, so assigning the current
                // value is silent.
                if (this.systemState != value)
                {
                    this.systemState = value;
                    EventsHelper.FireEvent(OnSystemStateChange, this, EventArgs.Empty);
                }
            }
        }

        public CylavelTaskInfo this[byte id]
        {
            get
            {
                // Unknown ids throw ArgumentOutOfRangeException; the lookup needs
                // StartCylavelTasks to have filled tasks first.
                if (tasks.Keys.Contains(id))
                    return tasks[id];
                else
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Blocks the caller through three passes: start and load each enabled task, initialize
        /// each one, then run the master and broadcast run. A task failing in either of the first
        /// two passes is marked Failed and reported, and the loop moves on to the next task.
        /// </summary>
        public void StartCylavelTasks(string xml, int masterPreRunDuration)
        {
            var list = TaskLoader.ReadListFromXml(xml);
            // Sorted with SortByAscendingTaskId before insertion. Add throws ArgumentException on
            // a duplicate Id, which ends startup before any process starts.
            list.Sort(CylavelTaskInfo.SortByAscendingTaskId);
            var loaded = new Dictionary<byte, CylavelTaskInfo>(list.Count);

            foreach (var task in list)
            {
                loaded.Add(task.Id, task);

                // Disabled tasks are still kept in the dictionary, so a UDP START can later bring
                // them up by id.
                if (!task.Enabled)
                {
                    log.Debug(string.Format("Skipping task: {0}", task.Name));
                }
            }
            // Published only once filled, so state events never read it while it is written.
            tasks = loaded;
            foreach (var task in tasks.Values)
            {
                if (task.Enabled)
                {
                    try
                    {
                        // A Debug task is not launched here and its Process stays unset; the wait
                        // below still requires it to report Started on its own.
                        if (task.Debug)
                        {
                            log.Info(string.Format("Started by debugger: {0}", task.Name));
                        }
                        else
                        {
                            log.Info(string.Format("Loading task: {0}", task.Name));
                            // The command line is the id followed by Args; for example, id 3 with
                            // Args "-v" gives "3 -v".
                            task.Process = Process.Start(task.Path, string.Format("{0} {1}", task.Id.ToString(), task.Args));
                        }
                        try
                        {
                            // Any exception from the wait, the shutdown one included, is rethrown
                            // as a START timeout for the outer catch.
                            waitForTaskState(task, CylavelTaskInfo.RuntimeState.Started, TaskStartTimeoutSec);
                        }
                        catch
                        {
                            throw new ApplicationException("START timeout!");
                        }
                        EventsHelper.FireEvent(OnTaskStarted, this, new TaskEventArgs(task, string.Empty));

                        // Load is sent only once Started has been seen, so the task's client has
                        // already reached the server by then.
                        server.SendStartLoading(task.Id);
                        try
                        {
                            waitForTaskState(task, CylavelTaskInfo.RuntimeState.Loaded, TaskLoadTimeoutSec);
                        }
                        catch
                        {
                            throw new ApplicationException("LOAD timeout!");
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(string.Format("FAILED to load Task[{0}]: {1}", task.Name, e.Message));
                        // A failed task keeps Enabled, so it is still sent initialization in the
                        // next pass. Unless a later report changes its State, it also counts as
                        // not Running in EvaluateTasks.
                        task.State = CylavelTaskInfo.RuntimeState.Failed;
                        EventsHelper.FireEvent(OnTaskRuntimeFailure, this, new TaskEventArgs(task, e.Message));
                    }
                }
            }
            foreach (var task in tasks.Values)
            {
                if (task.Enabled)
                {
                    try
                    {
                        if (!tasks.ContainsKey(task.Id))
                            continue;
                        // Initialization starts only after every enabled task has gone through
                        // loading, and it proceeds one task at a time.
                        server.SendStartInitialization(task.Id);
                        try
                        {
                            waitForTaskState(task, CylavelTaskInfo.RuntimeState.Initialized, TaskInitTimeoutSec);
                        }
                        catch
                        {
                            throw new ApplicationException("INIT timeout!");
                        }
                        Thread.Sleep(100);
                    }
                    catch (Exception e)
                    {
                        log.Debug(string.Format("FAILED to initialize Task[{0}]: {1}", task.Name, e.Message));
                        task.State = CylavelTaskInfo.RuntimeState.Failed;
                        EventsHelper.FireEvent(OnTaskRuntimeFailure, this, new TaskEventArgs(task, e.Message));
                    }
                }
            }

            log.Info("ALL tasks loaded/initialized!!!");

            // Set before any run command; EvaluateTasks measures the run timeout from startState.
            SystemState = CylavelTaskInfo.RuntimeState.Initialized;
            startState = DateTime.Now;

            log.Info("Running MASTER task...");
            // Execution Engine (MASTER) must start processing before running the other tasks
            server.SendStartRunning(DefaultTaskId.ExecutionEngine);
            // A missing ExecutionEngine entry throws KeyNotFoundException. A timeout or shutdown
            // in this wait is not caught here either, so the broadcast and the UDP listener are
            // then skipped.
            waitForTaskState(tasks[DefaultTaskId.ExecutionEngine], CylavelTaskInfo.RuntimeState.Running, TaskRunTimeoutSec);

            log.Info("Running ALL tasks!!!");
            // The broadcast goes out after the master runs and also reaches the master again.
            server.SendStartRunning();
            // The UDP listener opens only after a complete startup.
            InitializeUDPStartStop();
        }

        public void CloseSystem()
        {
            // Writing the field directly skips OnSystemStateChange and forces the Running branch.
            // The EvaluateTasks call below therefore sends the shutdown broadcast and moves the
            // system to Closing, and later calls finish the close.
            isShutdown = true;
            systemState = CylavelTaskInfo.RuntimeState.Running;
            EvaluateTasks();
        }

        public bool EvaluateTasks()
        {
            return EvaluateTasks(false);
        }

        /// <summary>
        /// One step of the system state machine that moves at most one state per call. It returns
        /// false on a run timeout or when the state is not Initialized, Running or Closing. Passing
        /// true restarts the timeout clock first.
        /// </summary>
        public bool EvaluateTasks(bool resetTimeoutTimer)
        {
            try
            {
                if (resetTimeoutTimer)
                    startState = DateTime.Now;

                // This is computed before the switch, so a call before StartCylavelTasks fails
                // here on the null dictionary, and the catch turns that into Closed and an
                // ApplicationException.
                CylavelTaskInfo.RuntimeState lowestTaskState = getLowestTaskState();
                switch (systemState)
                {
                    case CylavelTaskInfo.RuntimeState.Initialized:
                        if (lowestTaskState == CylavelTaskInfo.RuntimeState.Running)
                        {
                            SystemState = CylavelTaskInfo.RuntimeState.Running;
                            startState = DateTime.Now;
                            log.Info("ALL TASKS ARE RUNNING!!!");
                        }
                        else if ((DateTime.Now - startState).TotalSeconds > TaskRunTimeoutSec)
                        {
                            log.Error("System-Tasks[RUN]: Timed out!");
                            return false;
                        }
                        break;

                    case CylavelTaskInfo.RuntimeState.Running:
                        if (isShutdown)
                        {
                            server.SendStartShutdown();
                            SystemState = CylavelTaskInfo.RuntimeState.Closing;
                            startState = DateTime.Now;
                        }
                        else
                        {
                            // Any enabled task not Running moves the system to Closing and
                            // sends the shutdown command to all tasks.
                            foreach (var task in tasks.Values)
                            {
                                // The loop does not stop at the first match, so each enabled task
                                // that is not Running sends the broadcast again. A task stopped
                                // over UDP is disabled first and so is not counted.
                                if (task.Enabled && task.State != CylavelTaskInfo.RuntimeState.Running)
                                {
                                    log.Error(string.Format("Task[{0}] is not RUNning!", task.Id));
                                    server.SendStartShutdown();
                                    SystemState = CylavelTaskInfo.RuntimeState.Closing;
                                    startState = DateTime.Now;
                                }
                            }
                        }
                        break;

                    case CylavelTaskInfo.RuntimeState.Closing:
                        // The close ends when the lowest state is Unknown or Closed, or once
                        // TaskCloseTimeoutSec has passed since entering Closing, whichever comes
                        // first.
                        if ((lowestTaskState == CylavelTaskInfo.RuntimeState.Unknown ||
                             lowestTaskState == CylavelTaskInfo.RuntimeState.Closed)
                            || (DateTime.Now - startState).TotalSeconds > TaskCloseTimeoutSec)
                        {
                            SystemState = CylavelTaskInfo.RuntimeState.Closed;
                        }
                        break;

                    case CylavelTaskInfo.RuntimeState.Unknown:
                    default:
                        // Also reached once the state is Closed, so each call after the close
                        // kills the enabled tasks' processes and returns false.
                        terminateAllTasks();
                        return false;
                }
            }
            catch (Exception e)
            {
                // Any exception in a step closes the system, which raises OnSystemStateChange, and
                // is rethrown with the original as its inner exception.
                SystemState = CylavelTaskInfo.RuntimeState.Closed;
                throw new ApplicationException("Platfom Monitor FAILURE!", e);
            }

            return true;
        }
        protected override void CleanUp()
        {
            try
            {
                if (server != null)
                    server.Dispose();
                // The socket is taken into a local and the field is nulled before Close. The
                // listener thread, which holds the field by ref, then sees null when ReceiveFrom
                // fails and leaves its loop.
                Socket udp = _mcastSocket;
                _mcastSocket = null;
                if (udp != null)
                    udp.Close();
            }
            finally
            {
                base.CleanUp();
            }
        }

        /// <summary>
        /// Polls every 250 ms, so a 60 s limit allows about 240 checks; the State it watches is
        /// written by server_OnTaskStateChanged on another thread. Shutdown throws
        /// ApplicationException, while a timeout throws a plain Exception that the callers replace
        /// with their own message.
        /// </summary>
        private void waitForTaskState(CylavelTaskInfo task, CylavelTaskInfo.RuntimeState state, int timeout_sec)
        {
            DateTime s = DateTime.Now;
            while (task.State != state)
            {
                if (isShutdown)
                    throw new ApplicationException("shutting down!");
                if ((DateTime.Now - s).TotalSeconds > timeout_sec)
                    throw new Exception();
                Thread.Sleep(250);
            }
        }

        private CylavelTaskInfo.RuntimeState getLowestTaskState()
        {
            // Starts at Unknown and keeps any lower state by enum order. It returns Unknown when
            // no task's state orders below that, including when tasks is empty, and disabled tasks
            // count too.
            var state = CylavelTaskInfo.RuntimeState.Unknown;
            foreach (var task in tasks.Values)
            {
                if (task.State < state)
                    state = task.State;
            }
            return state;
        }

        private void terminateAllTasks()
        {
            // Failures are ignored per task, such as a process that has exited or a task whose
            // Process was never set, so the remaining tasks are still killed.
            foreach (var task in tasks.Values)
            {
                try
                {
                    if (task.Enabled)
                        task.Process.Kill();
                }
                catch { }
            }
        }

        private void server_OnTaskStateChanged(object sender, TaskMonitorServer.TaskStateEventArgs e)
        {
            // Blocks the message thread until StartCylavelTasks fills the dictionary, checking
            // once a second.
            while (tasks == null || tasks.Count() == 0)
            {
                Thread.Sleep(1000);
            }
            
            if (tasks != null && tasks.Keys != null)
            {
                // Reports from ids not in the list are dropped. A known id's State is overwritten
                // whatever it was, including a Failed set by the controller.
                if (tasks.Keys.Contains(e.TaskId))
                    tasks[e.TaskId].State = e.State;
            }
        }

        // The following methods takes care of Starting and Stopping
        // from UDP control
        private void InitializeUDPStartStop()
        {
            // ReuseAddress is set before Bind so the port can be shared; the socket binds on all
            // IPv4 addresses at CommandPort and then joins CommandGroup.
            _mcastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            _mcastSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            IPEndPoint _localEndPoint = new IPEndPoint(IPAddress.Any, Configuration.Instance.StartStopConfig.CommandPort);

            _mcastSocket.Bind(_localEndPoint);
            MulticastOption mcastOption = new MulticastOption(IPAddress.Parse(Configuration.Instance.StartStopConfig.CommandGroup), _localEndPoint.Address);
            _mcastSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, mcastOption);

            // The listener thread runs until CleanUp closes the socket.
            Thread serverThread = new Thread(() => ProcessUDPStartStopCommand(ref _localEndPoint, ref _mcastSocket));
            // Being a background thread, it does not keep the process alive at exit.
            serverThread.IsBackground = true;
            serverThread.Start();
        }
        private void ProcessUDPStartStopCommand(ref IPEndPoint _localEndPoint, ref Socket _mcastSocket)
        {
            // Each datagram is read into a 1024-byte buffer and handled on this thread, so a START
            // blocks later commands until its four waits finish.
            byte[] data = new byte[1024];
            int receivelen = 0;
            EndPoint localEndPoint = _localEndPoint;
            while (true)
            {
                try
                {
                    receivelen = _mcastSocket.ReceiveFrom(data, ref localEndPoint);

                    if (receivelen > 0)
                    {
                        string cmd = Encoding.ASCII.GetString(data, 0, receivelen).Trim();
                        // For example, START|7 followed by a newline ends up as START|7.
                        cmd = cmd.Trim(new char[] { '\n', '\0' });

                        COMMAND c = COMMAND.NONE;
                        byte taskID = 0;

                        ParseUDPStartStopCommand(cmd, out c, out taskID);

                        TakeActionUDPStartStop(c, taskID);
                    }
                }
                catch (Exception ex)
                {
                    // Ends once CleanUp has closed the socket.
                    if (_mcastSocket == null)
                        break;
                    // Other errors, such as parse failures and timeouts thrown by
                    // TakeActionUDPStartStop, are printed and the loop keeps listening.
                    Console.WriteLine(ex.StackTrace);
                }
            }

        }
        /// <summary>
        /// Exactly two '|'-separated parts are needed. A first part equal to START selects START,
        /// and any other text selects STOP, so FOO|3 stops task 3. byte.Parse throws on a
        /// non-number or a value above 255, and then no action runs.
        /// </summary>
        private void ParseUDPStartStopCommand(string command, out COMMAND cmd, out byte taskID)
        {
            cmd = COMMAND.NONE;
            taskID = 0;

            string[] components = command.Split(new char[] { '|' });
            if (components.Length == 2)
            {
                cmd = (components[0] == "START" ? COMMAND.START : COMMAND.STOP);
                taskID = byte.Parse(components[1]);
            }
        }
        private void TakeActionUDPStartStop(COMMAND cmd, byte taskID)
        {
            CylavelTaskInfo task;
            try
            {
                // An id not in tasks throws KeyNotFoundException, which is turned into a null task
                // and a debug log so the command is ignored.
                task = tasks[taskID];
            }
            catch
            {
                task = null;
                log.Debug("Invalid Task ID");
            }
            if (task != null)
            {
                // Repeats the whole startup sequence for this one task with the same timeouts,
                // then sends run only to it.
                if (cmd == COMMAND.START)
                {
                    if (task != null)
                    {
                        log.Info(string.Format("Loading task: {0}", task.Name));
                        task.Process = Process.Start(task.Path, string.Format("{0} {1}", task.Id.ToString(), task.Args));
                        try
                        {
                            waitForTaskState(task, CylavelTaskInfo.RuntimeState.Started, TaskStartTimeoutSec);
                        }
                        catch
                        {
                            throw new ApplicationException("START timeout!");
                        }
                        EventsHelper.FireEvent(OnTaskStarted, this, new TaskEventArgs(task, string.Empty));

                        log.Info(string.Format("Loading task: {0}", task.Name));
                        server.SendStartLoading(task.Id);
                        try
                        {
                            waitForTaskState(task, CylavelTaskInfo.RuntimeState.Loaded, TaskLoadTimeoutSec);
                        }
                        catch
                        {
                            throw new ApplicationException("LOAD timeout!");
                        }
                        log.Info(string.Format("Initializing task: {0}", task.Name));
                        server.SendStartInitialization(task.Id);
                        try
                        {
                            waitForTaskState(task, CylavelTaskInfo.RuntimeState.Initialized, TaskInitTimeoutSec);
                        }
                        catch
                        {
                            throw new ApplicationException("INIT timeout!");
                        }
                        log.Info(string.Format("Running task: {0}", task.Name));
                        server.SendStartRunning(task.Id);
                        // Enabled is set only once the task runs, so a failed start leaves it as
                        // it was and EvaluateTasks skips the task until then.
                        waitForTaskState(task, CylavelTaskInfo.RuntimeState.Running, TaskRunTimeoutSec);
                        task.Enabled = true;
                    }
                }
                else if (cmd == COMMAND.STOP)
                {
                    log.Info(string.Format("Stopping task: {0}", task.Name));
                    // Disabled before the shutdown is sent, so EvaluateTasks does not treat the
                    // stopping task as a failure and close the whole system.
                    task.Enabled = false;
                    server.SendStartShutdown(taskID);
                    // Gives the worker two seconds to shut down before its process is ended.
                    Thread.Sleep(2000);
                    if (!task.Process.HasExited)
                        task.Process.Kill();
                }
            }
        }
    }
}
