using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Cylavel.Common;
using Cylavel.TaskMonitor;

namespace TaskMonitorExample
{
    /// <summary>
    /// With no arguments: a monitor that runs this program as two workers, brings the system to
    /// Running and closes it. With a task id: a worker that answers the monitor's commands.
    /// </summary>
    public class Program
    {
        static readonly Dictionary<byte, CylavelTaskInfo.RuntimeState> seen = new Dictionary<byte, CylavelTaskInfo.RuntimeState>();

        public static int Main(string[] args)
        {
            if (args.Length > 0)
                return RunWorker(byte.Parse(args[0]));
            return RunMonitor() ? 0 : 1;
        }

        static bool RunMonitor()
        {
            string dir = Path.GetTempPath();
            Configuration.FilePath = Path.Combine(dir, "TaskMonitorExample.cylavel.xml");
            File.WriteAllText(Configuration.FilePath,
                "<Configuration><StartStop CommandPort=\"3334\" CommandGroup=\"224.0.0.1\" /></Configuration>");

            string self = typeof(Program).Assembly.Location;
            var list = new List<CylavelTaskInfo>();
            list.Add(new CylavelTaskInfo(DefaultTaskId.ExecutionEngine, "ExecutionEngine", self, string.Empty));
            list.Add(new CylavelTaskInfo(DefaultTaskId.DataLogger, "DataLogger", self, string.Empty));
            list.Add(new CylavelTaskInfo(DefaultTaskId.Alarms, "Alarms", self, string.Empty));
            list[2].Enabled = false;
            string tasksFile = Path.Combine(dir, "TaskMonitorExample.tasks.xml");
            TaskLoader.WriteListToXml(list, tasksFile);

            using (var monitor = new TaskMonitorController(new ConsoleService("monitor")))
            {
                monitor.OnSystemStateChange += (s, e) => Console.WriteLine("System is {0}", monitor.SystemState);
                monitor.StartCylavelTasks(tasksFile, 0);
                if (!poll(monitor, list, () => monitor.SystemState == CylavelTaskInfo.RuntimeState.Running))
                    return false;

                // Tasks can be stopped and started by UDP until Enter (or the end of input).
                Console.WriteLine("Press Enter to close the system");
                var enter = new ManualResetEvent(false);
                new Thread(() => { Console.ReadLine(); enter.Set(); }) { IsBackground = true }.Start();
                if (!poll(monitor, list, () => enter.WaitOne(0)))
                    return false;
                monitor.CloseSystem();
                return poll(monitor, list, () => monitor.SystemState == CylavelTaskInfo.RuntimeState.Closed);
            }
        }

        /// <summary>
        /// Polls EvaluateTasks every 100 ms, printing each task's state changes, until done; false if
        /// the monitor reports a failure.
        /// </summary>
        static bool poll(TaskMonitorController monitor, List<CylavelTaskInfo> list, Func<bool> done)
        {
            while (!done())
            {
                if (!monitor.EvaluateTasks())
                    return false;
                foreach (var task in list)
                {
                    var now = monitor[task.Id].State;
                    if (!seen.ContainsKey(task.Id) || seen[task.Id] != now)
                        Console.WriteLine("Task {0} {1} is {2}", task.Id, task.Name, now);
                    seen[task.Id] = now;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        static int RunWorker(byte id)
        {
            var closed = new ManualResetEvent(false);
            using (var client = new TaskMonitorClient(new ConsoleService("worker " + id), id))
            {
                client.OnTaskStartLoading += (s, e) => client.ReportTaskIsLoaded();
                client.OnTaskStartInitialization += (s, e) => client.ReportTaskIsInitialized();
                client.OnTaskStartRunning += (s, e) => client.ReportTaskIsRunning();
                client.OnTaskStartShutdown += (s, e) =>
                {
                    client.ReportTaskIsShutDown();
                    closed.Set();
                };
                client.ReportTaskIsStarted();
                closed.WaitOne();
            }
            return 0;
        }
    }

    /// <summary>
    /// The host's services: a logger that writes to the console.
    /// </summary>
    public class ConsoleService : ICylavelService, ILogger
    {
        private readonly string name;

        public ConsoleService(string name)
        {
            this.name = name;
        }

        public ILogger Logger
        {
            get { return this; }
        }

        public void Debug(string message)
        {
            Console.WriteLine("[{0}] {1}", name, message);
        }

        public void Info(string message)
        {
            Console.WriteLine("[{0}] {1}", name, message);
        }

        public void Error(string message)
        {
            Console.WriteLine("[{0}] ERROR {1}", name, message);
        }
    }
}
