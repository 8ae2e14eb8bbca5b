using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Cylavel.Tags.Remoting;
using MelsaRa;
using Xunit;

namespace RemoteHMI.Tests
{
    public class CylavelInstrumentTests
    {
        [Fact]
        public void DeSerializeNumbersNewEntriesPastLaterIdsAndNormalisesTheFile()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<ArrayOfCylavelInstrument>" +
                "<CylavelInstrument><ID>-1</ID><Name>A</Name><Family> </Family><Version>0.0.0.0</Version></CylavelInstrument>" +
                "<CylavelInstrument><ID>1000000</ID><Name>B</Name></CylavelInstrument></ArrayOfCylavelInstrument>");
            List<CylavelInstrument> list = null;
            CylavelInstrument.DeSerialize(ref list, file);
            Assert.Equal(1000001, list[0].ID);
            Assert.Equal(1000000, list[1].ID);
            Assert.Equal("N/A", list[0].Family);
            Assert.Equal("N/A", list[0].Version);

            // The file was written back, so it loads unchanged.
            List<CylavelInstrument> again = null;
            CylavelInstrument.DeSerialize(ref again, file);
            Assert.Equal(new[] { 1000001, 1000000 }, again.ConvertAll(i => i.ID));
            Assert.Equal("N/A", again[0].Version);
            Assert.Equal(1000002, new CylavelInstrument("C", false, "127.0.0.1", "", "", "", 1, 2, 3, "en").ID);
            File.Delete(file);
        }

        [Fact]
        public void CheckAllPortsFindsEveryPortOfARunningInstrument()
        {
            using (StandInInstrument instrument = new StandInInstrument())
            {
                CylavelInstrument entry = Entry(instrument.HttpPort, instrument.ControlPort, instrument.UpdatePort);
                bool finished = false;
                entry.onFinishedCheckingAllPorts += (s, e) => finished = true;
                entry.CheckAllPorts(null);
                Assert.True(finished);
                Assert.True(entry.CheckAllPortsSuccess && entry.CheckStatusSuccess);
                Assert.True(entry.ControlPortConnected && entry.UpdatePortConnected && entry.HTTPPortConnected);
            }
        }

        [Fact]
        public void PreLaunchCheckReportsAPortThatIsDown()
        {
            using (StandInInstrument instrument = new StandInInstrument())
            {
                PreLaunchEventArgs result = PreLaunch(Entry(instrument.HttpPort, StandInInstrument.FreePort(), instrument.UpdatePort));
                Assert.True(result.HTTPPortUp && result.UpdatePortUp);
                Assert.False(result.ControlPortUp);
                Assert.False(result.TooManyConnectedClients);
            }
        }

        [Fact]
        public void PreLaunchCheckAndConnectSeeTheClientLimit()
        {
            using (StandInInstrument instrument = new StandInInstrument())
            {
                List<RemoteTagClient> clients = new List<RemoteTagClient>();
                for (int i = 0; i < Constants.MAX_CLIENTS_PER_IP; i++)
                {
                    clients.Add(new RemoteTagClient(IPAddress.Loopback, instrument.ControlPort, instrument.UpdatePort));
                    clients[i].Connect(false);
                }
                PreLaunchEventArgs result = PreLaunch(Entry(instrument.HttpPort, instrument.ControlPort, instrument.UpdatePort));
                Assert.True(result.TooManyConnectedClients);
                Assert.Throws<IOException>(() => new RemoteTagClient(IPAddress.Loopback, instrument.ControlPort, instrument.UpdatePort).Connect(false));
                clients.ForEach(c => c.Close());
            }
        }

        private static CylavelInstrument Entry(int httpPort, int controlPort, int updatePort)
        {
            return new CylavelInstrument("Bench", false, "127.0.0.1", "", "", "", httpPort, controlPort, updatePort, "en");
        }

        private static PreLaunchEventArgs PreLaunch(CylavelInstrument entry)
        {
            PreLaunchEventArgs result = null;
            entry.onFinishedPreLaunchCheck += (s, e) => result = e;
            entry.performPreLaunchTask(null);
            return result;
        }
    }
}
