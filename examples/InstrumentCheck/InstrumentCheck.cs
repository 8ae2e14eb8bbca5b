using System;
using System.Collections.Generic;
using MelsaRa;

namespace InstrumentCheck
{
    /// <summary>
    /// Loads the instrument list given on the command line, runs the pre-launch check on each
    /// instrument, prints each result and saves the list back.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            List<CylavelInstrument> instruments = null;
            CylavelInstrument.DeSerialize(ref instruments, args[0]);
            foreach (CylavelInstrument instrument in instruments)
            {
                instrument.onFinishedPreLaunchCheck += (sender, e) =>
                    Console.WriteLine("{0} {1} ({2}): HTTP {3}, control {4}, update {5}{6}",
                        e.InstrumentID, instrument.Name, instrument.UseURL ? instrument.URL : instrument.IP,
                        upOrDown(e.HTTPPortUp), upOrDown(e.ControlPortUp), upOrDown(e.UpdatePortUp),
                        e.TooManyConnectedClients ? ", too many connected clients" : "");
                instrument.performPreLaunchTask(null);
            }
            CylavelInstrument.Serialize(ref instruments, args[0]);
        }

        private static string upOrDown(bool up)
        {
            return up ? "up" : "down";
        }
    }
}
