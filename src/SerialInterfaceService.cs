/*
 * Runs as a service that, on start, reads the device model and port count through MxspLibrary,
 * applies each configured port mode and records the results in its own event log.
 * InitializeComponent must run first in the constructor, because it creates eventLog1 and sets the
 * Source and Log that the source check uses.
 */
using System.Configuration;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;

namespace SerialInterfaceService
{
    public class SerialInterfaceService : ServiceBase
    {
        private EventLog eventLog1;

        public SerialInterfaceService()
        {
            InitializeComponent();

            // The source is registered only when absent, because CreateEventSource throws if the
            // source already exists.
            if (!EventLog.SourceExists(this.eventLog1.Source))
            {
                EventLog.CreateEventSource(this.eventLog1.Source, this.eventLog1.Log);
            }
        }

        protected override void OnStart(string[] args)
        {
            StringBuilder modelName = new StringBuilder(256);
            StringBuilder serialNumber = new StringBuilder(256);
            MxspLibrary.GetModelInfo(modelName, serialNumber);
            int count = MxspLibrary.GetUartCount();
            eventLog1.WriteEntry("Model: " + modelName + ", serial number: " + serialNumber + ", ports: " + count);

            // Ports are numbered 1 to count. A port with no PortN setting is skipped, so with
            // count 4 and only Port1 set, ports 2 to 4 stay as they are.
            for (int port = 1; port <= count; port++)
            {
                string mode = ConfigurationManager.AppSettings["Port" + port];
                if (mode == null)
                {
                    continue;
                }
                // A negative result means failure, and the registry value is written only after
                // success. int.Parse throws on a non-numeric setting, which ends OnStart.
                if (MxspLibrary.SetUartMode(port, int.Parse(mode)) < 0)
                {
                    eventLog1.WriteEntry("Port " + port + ": setting mode " + mode + " failed, error " + Marshal.GetLastWin32Error(), EventLogEntryType.Error);
                }
                else
                {
                    MxspLibrary.SetSerialPortRegistryValue((uint)port, uint.Parse(mode));
                }
            }

            for (int port = 1; port <= count; port++)
            {
                // The final pass logs every port, so skipped and failed ports also show the mode
                // the device reports.
                eventLog1.WriteEntry("Port " + port + " mode: " + MxspLibrary.GetUartMode(port));
            }
        }

        private void InitializeComponent()
        {
            this.eventLog1 = new EventLog();
            //
            // eventLog1
            //
            this.eventLog1.Source = "Selmeria Serial Interface Service";
            this.eventLog1.Log = "Selmeria Serial Interface";
            //
            // SerialInterfaceService
            //
            this.ServiceName = "SerialInterfaceService";
        }
    }
}
