using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Cylavel.HMI;
using Cylavel.Tags;
using Cylavel.Tags.Remoting;
using EvreRex.TouchList;
using MelsaRa;
using Win.RemoteHMI;
using Xunit;

namespace RemoteHMI.Tests
{
    public class ProgramTests : IDisposable
    {
        private readonly string dataHome = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ProgramTests()
        {
            // Utility.GetApplicationDataFilesPath lies under the XDG config folder on Mono.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dataHome);
            Directory.CreateDirectory(Utility.GetApplicationDataFilesPath());
        }

        public void Dispose()
        {
            Directory.Delete(dataHome, true);
        }

        [Fact]
        public void TagClientFindsInstrumentTimeAndSeesItChange()
        {
            using (StandInInstrument instrument = new StandInInstrument())
            {
                // As Program does: fetch cylavel.xml, then connect.
                Utility.InstrumentFile.ReadFromInstrument("127.0.0.1", instrument.HttpPort,
                    new Utility.InstrumentFile("cylavel.xml", "\\Hard Disk", Utility.GetApplicationDataFilesPath(), true));
                TagClient client = TagClient.GetInstance("127.0.0.1", instrument.ControlPort, instrument.UpdatePort);
                client.Connect(true);
                TagString time = client.TagsManager.FindByName("INSTRUMENT_TIME") as TagString;
                Assert.NotNull(time);
                Assert.NotEqual("", time.Value);

                ManualResetEvent changed = new ManualResetEvent(false);
                time.ValueChanged += (s, e) => changed.Set();
                Assert.True(changed.WaitOne(3000));
                client.Close();
            }
        }

        [Fact]
        public void StartWithoutInitFileReportsTheLocalReadError()
        {
            Assert.Equal(new[] { "File Read exception (local): init.txt" }, RunStart());
        }

        [Fact]
        public void StartTakesDefaultPortsAndStopsWhenTheInstrumentLacksCylavelXml()
        {
            string init = Path.Combine(Utility.GetApplicationDataFilesPath(), "init.txt");
            File.WriteAllLines(init, new[] { "Remote HMI", "Bench", "127.0.0.1" });
            using (new StandInInstrument(false, 8180, 4000, 5000))
            {
                Assert.Equal(new[] { "File Read exception (instrument): cylavel.xml" }, RunStart());
            }
            Assert.Equal(4000, Field("controlPort"));
            Assert.Equal(5000, Field("updatePort"));
            Assert.Equal(8180, Field("httpPort"));
            Assert.True(File.Exists(init));
        }

        [Fact]
        public void StartWithAUrlFetchesByHostNameAndShowsTheInstrumentsTags()
        {
            using (StandInInstrument instrument = new StandInInstrument())
            {
                File.WriteAllLines(Path.Combine(Utility.GetApplicationDataFilesPath(), "init.txt"), new[] { "Remote HMI", "Bench", "",
                    instrument.ControlPort.ToString(), instrument.UpdatePort.ToString(), instrument.HttpPort.ToString(), "1", "true", "http://localhost" });
                // A new session: not the tag client an earlier test connected.
                typeof(TagClient).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                List<string> shown = RunStart();
                File.Delete("InstRunning.txt");
                Assert.Equal(new[] { "HMI: INSTRUMENT_TIME,TANK_LEVEL,PUMP_STATE" }, shown);
            }
        }

        [Fact]
        public void RemoteTagClientThrowsWhenNoTagServerAnswersAndStillCloses()
        {
            RemoteTagClient client = new RemoteTagClient(IPAddress.Loopback, StandInInstrument.FreePort(), StandInInstrument.FreePort());
            Assert.ThrowsAny<Exception>(() => client.Connect(true));
            client.Close();
            Assert.Null(client.Tags);
        }

        [Fact]
        public void TagClientConnectThrowsWhenNoTagServerAnswers()
        {
            // As Program does after fetching cylavel.xml; a new session with nothing on its ports.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HardDisk", "cylavel.xml"),
                Path.Combine(Utility.GetApplicationDataFilesPath(), "cylavel.xml"));
            FieldInfo instance = typeof(TagClient).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            instance.SetValue(null, null);
            try
            {
                TagClient client = TagClient.GetInstance("127.0.0.1", StandInInstrument.FreePort(), StandInInstrument.FreePort());
                Assert.ThrowsAny<Exception>(() => client.Connect(true));
            }
            finally
            {
                instance.SetValue(null, null);
            }
        }

        private static object Field(string name)
        {
            return typeof(Program).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Program.GetInstance());
        }

        /// <summary>
        /// Runs Program.Start, closing each message box it shows, and the HMI form without its
        /// FormClosed handler (which ends the process); returns their texts and the listed tags.
        /// </summary>
        private static List<string> RunStart()
        {
            List<string> messages = new List<string>();
            using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                closer.Tick += (s, e) =>
                {
                    foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null && form.Visible)
                        {
                            messages.Add((string)text.GetValue(form));
                            form.Close();
                        }
                        else if (form is HmiForm && form.Visible)
                        {
                            TouchList list = form.Controls.OfType<TouchList>().Single();
                            list.Refresh();
                            messages.Add("HMI: " + string.Join(",", list.Rows.Take(list.AllRowsCount).Select(r => r.Items["Name"].Data)));
                            form.FormClosed -= (FormClosedEventHandler)Delegate.CreateDelegate(typeof(FormClosedEventHandler), Program.GetInstance(),
                                typeof(Program).GetMethod("OnHmiFormClosed", BindingFlags.NonPublic | BindingFlags.Instance));
                            form.Close();
                        }
                    }
                };
                closer.Start();
                typeof(Program).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Program.GetInstance(), null);
            }
            return messages;
        }
    }
}
