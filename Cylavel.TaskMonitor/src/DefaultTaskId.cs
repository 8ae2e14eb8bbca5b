/*
 * Fixed byte identifiers for the monitored tasks. The controller looks up ExecutionEngine here to
 * run it before the rest, and a client reports its state under the id it was created with.
 */
using Cylavel.Common.Messaging;

namespace Cylavel.TaskMonitor
{
    public static class DefaultTaskId
    {
        /// <summary>
        /// These two take their values from RawMessage constants, so they follow the messaging
        /// layer rather than this table.
        /// </summary>
        public static readonly byte NullTask = RawMessage.UnknownId;
        public static readonly byte PlatformMonitor = RawMessage.ServerSource;

        public static readonly byte ExecutionEngine = 1;
        public static readonly byte HMI = 2;
        public static readonly byte DataLogger = 3;
        public static readonly byte AutoCal = 4;
        public static readonly byte Alarms = 5;
        public static readonly byte Modbus = 6;
        public static readonly byte ThingStack = 7;
        public static readonly byte DigitalOutput = 8;
        public static readonly byte AnalogOutput = 9;
        public static readonly byte Httpd = 10;
        public static readonly byte Opc = 11;
        public static readonly byte RemoteUpdater = 12;

        public static readonly byte TemplateTask = 250;
    }
}
