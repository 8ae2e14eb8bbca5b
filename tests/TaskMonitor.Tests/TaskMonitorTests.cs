using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Cylavel.Common;
using Cylavel.TaskMonitor;
using TaskMonitorExample;
using Xunit;
using State = Cylavel.TaskMonitor.CylavelTaskInfo.RuntimeState;

namespace TaskMonitor.Tests
{
    /// <summary>
    /// The monitor with real worker processes (the example in worker mode): ExecutionEngine and
    /// DataLogger enabled, Alarms disabled.
    /// </summary>
    public class TaskMonitorControllerTests : IDisposable
    {
        const int CommandPort = 3334;
        readonly List<CylavelTaskInfo> list = new List<CylavelTaskInfo>();
        readonly List<State> changes = new List<State>();
        readonly TaskMonitorController monitor;

        public TaskMonitorControllerTests()
        {
            Configuration.FilePath = Path.Combine(Path.GetTempPath(), "TaskMonitor.Tests.cylavel.xml");
            File.WriteAllText(Configuration.FilePath,
                "<Configuration><StartStop CommandPort=\"" + CommandPort + "\" CommandGroup=\"224.0.0.1\" /></Configuration>");
            string worker = typeof(Program).Assembly.Location;
            list.Add(new CylavelTaskInfo(DefaultTaskId.ExecutionEngine, "ExecutionEngine", worker, string.Empty));
            list.Add(new CylavelTaskInfo(DefaultTaskId.DataLogger, "DataLogger", worker, string.Empty));
            list.Add(new CylavelTaskInfo(DefaultTaskId.Alarms, "Alarms", worker, string.Empty) { Enabled = false });
            monitor = new TaskMonitorController(new ConsoleService("monitor"));
            monitor.OnSystemStateChange += (s, e) => changes.Add(monitor.SystemState);
        }

        public void Dispose()
        {
            try
            {
                foreach (var task in list)
                {
                    Process p = monitor[task.Id].Process;
                    if (p != null && !p.HasExited)
                        p.Kill();
                }
            }
            finally
            {
                monitor.Dispose();
            }
        }

        [Fact]
        public void StartsWorkersToRunningAndClosesThemToClosed()
        {
            start();
            pollUntil(State.Running);
            // the disabled task, still Unknown, does not take the running system down
            Assert.True(monitor.EvaluateTasks());
            Assert.Equal(State.Running, monitor.SystemState);

            monitor.CloseSystem();
            pollUntil(State.Closed);
            Assert.Equal(new[] { State.Initialized, State.Running, State.Closing, State.Closed }, changes.ToArray());
            Assert.True(monitor[DefaultTaskId.ExecutionEngine].Process.WaitForExit(5000));
            Assert.True(monitor[DefaultTaskId.DataLogger].Process.WaitForExit(5000));
        }

        [Fact]
        public void SystemStateFollowsTheLowestStateOfTheEnabledTasks()
        {
            list[1].Debug = true;
            using (var client = new TaskMonitorClient(new ConsoleService("debug worker"), DefaultTaskId.DataLogger))
            {
                client.OnTaskStartLoading += (s, e) => client.ReportTaskIsLoaded();
                client.OnTaskStartInitialization += (s, e) => client.ReportTaskIsInitialized();
                client.ReportTaskIsStarted();
                start();
                Assert.True(monitor.EvaluateTasks());
                Assert.Equal(State.Initialized, monitor.SystemState);
                client.ReportTaskIsRunning();
                pollUntil(State.Running);

                monitor.CloseSystem();
                waitFor(() => monitor[DefaultTaskId.ExecutionEngine].State == State.Closed
                    && monitor[DefaultTaskId.DataLogger].State == State.Closing);
                Assert.True(monitor.EvaluateTasks());
                Assert.Equal(State.Closing, monitor.SystemState);
                client.ReportTaskIsShutDown();
                pollUntil(State.Closed);
            }
        }

        [Fact]
        public void ATaskLeavingRunningShutsTheOtherTasksDown()
        {
            list[1].Debug = true;
            using (var client = new TaskMonitorClient(new ConsoleService("debug worker"), DefaultTaskId.DataLogger))
            {
                client.OnTaskStartLoading += (s, e) => client.ReportTaskIsLoaded();
                client.OnTaskStartInitialization += (s, e) => client.ReportTaskIsInitialized();
                client.OnTaskStartRunning += (s, e) => client.ReportTaskIsRunning();
                client.OnTaskStartShutdown += (s, e) => client.ReportTaskIsShutDown();
                client.ReportTaskIsStarted();
                start();
                pollUntil(State.Running);

                client.ReportTaskFailed();
                waitFor(() => monitor[DefaultTaskId.DataLogger].State == State.Failed);
                pollUntil(State.Closing);
                Assert.True(monitor[DefaultTaskId.ExecutionEngine].Process.WaitForExit(5000));
                pollUntil(State.Closed);
            }
        }

        [Fact]
        public void UdpCommandsStopAndStartATaskAndDropMalformedText()
        {
            start();
            pollUntil(State.Running);
            Process first = monitor[DefaultTaskId.DataLogger].Process;
            send("STOP|3");
            waitFor(() => first.HasExited);
            Assert.True(monitor.EvaluateTasks());
            Assert.Equal(State.Running, monitor.SystemState);

            send("START|x");
            send("START");
            send("START|3");
            var task = monitor[DefaultTaskId.DataLogger];
            waitFor(() => task.Process != first && task.State == State.Running);
            Assert.False(task.Process.HasExited);
            Assert.True(monitor.EvaluateTasks());
            Assert.Equal(State.Running, monitor.SystemState);
        }

        void start()
        {
            string file = Path.Combine(Path.GetTempPath(), "TaskMonitor.Tests.tasks.xml");
            TaskLoader.WriteListToXml(list, file);
            monitor.StartCylavelTasks(file, 0);
        }

        void pollUntil(State state)
        {
            for (int i = 0; i < 100 && monitor.SystemState != state; i++)
            {
                Assert.True(monitor.EvaluateTasks());
                Thread.Sleep(100);
            }
            Assert.Equal(state, monitor.SystemState);
        }

        static void waitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done());
        }

        static void send(string command)
        {
            using (var udp = new UdpClient())
                udp.Send(Encoding.ASCII.GetBytes(command), command.Length, "127.0.0.1", CommandPort);
        }
    }

    public class TaskLoaderTests
    {
        [Fact]
        public void WrittenListReadsBackWithoutRuntimeState()
        {
            string file = Path.GetTempFileName();
            var task = new CylavelTaskInfo(7, "ThingStack", "/opt/thing.exe", "-v") { Enabled = false, Debug = true, State = State.Running };
            TaskLoader.WriteListToXml(new List<CylavelTaskInfo> { task }, file);
            var read = TaskLoader.ReadListFromXml(file);
            File.Delete(file);
            Assert.Equal(new object[] { 1, (byte)7, false, true, "ThingStack", "/opt/thing.exe", "-v", State.Unknown },
                new object[] { read.Count, read[0].Id, read[0].Enabled, read[0].Debug, read[0].Name, read[0].Path, read[0].Args, read[0].State });
        }
    }
}
