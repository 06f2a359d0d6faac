/*
 * Tests the service end to end under Mono. Each test gets a fresh temporary directory that holds
 * the local event log and the MXSP_STATE file. One test runs a copied service under mono-service
 * with two configured ports, then checks the logged entries and the saved state. The other checks
 * that uninstalling removes both event sources and can be repeated.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace SerialInterfaceService.Tests
{
    public class ServiceTests
    {
        private const string Log = "Selmeria Serial Interface", Source = "Selmeria Serial Interface Service";
        /// <summary>
        /// xUnit creates one instance per test, so each test gets its own GUID-named directory and
        /// tests share no logs or state.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public ServiceTests()
        {
            // These are set in the constructor so they are in place before any EventLog call, and
            // the mono-service process started below inherits them.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
            Environment.SetEnvironmentVariable("MXSP_STATE", Path.Combine(dir, "mxsp.state"));
        }

        // Mono's installutil /u raises AfterUninstall through OnAfterUninstall, as this does.
        private class Uninstaller : ProjectInstaller
        {
            public void Uninstall()
            {
                OnAfterUninstall(null);
            }
        }

        [Fact]
        public void StartSetsConfiguredModesAndLogsWhatItDid()
        {
            string exe = Path.Combine(dir, "SerialInterfaceService.exe");
            // The service reads app settings from the executable's .config file, so the assembly
            // is copied next to the config written below.
            File.Copy(typeof(SerialInterfaceService).Assembly.Location, exe);
            // Port1 gets mode 3, and Port2 gets 9, which the device rejects. Ports 3 and 4 have no
            // setting.
            File.WriteAllText(exe + ".config", "<configuration><appSettings><add key='Port1' value='3'/><add key='Port2' value='9'/></appSettings></configuration>");
            using (Process service = Process.Start(new ProcessStartInfo("mono-service", "--debug -l:" + dir + "/lock " + exe) { UseShellExecute = false }))
            {
                string logDir = Path.Combine(dir, Log);
                // Polls every 100 ms for up to 300 rounds, about 30 seconds, until the log
                // directory holds six files: the model line, the Port 2 error and four mode lines.
                for (int i = 0; i < 300 && !(Directory.Exists(logDir) && Directory.GetFiles(logDir).Length >= 6); i++)
                {
                    Thread.Sleep(100);
                }
                service.Kill();
            }

            string[] entries = new EventLog(Log).Entries.Cast<EventLogEntry>().Select(e => e.EntryType + ": " + e.Message).ToArray();
            Assert.Equal(new[]
            {
                "Information: Model: Stand-in device, serial number: STAND-IN-0001, ports: 4",
                "Error: Port 2: setting mode 9 failed, error 22",
                "Information: Port 1 mode: 3",
                "Information: Port 2 mode: 0",
                "Information: Port 3 mode: 0",
                "Information: Port 4 mode: 0",
            }, entries);
            // Only Port 1 succeeded, so only it has a registry value, which equals its mode.
            Assert.Contains("port 1 mode 3 registry 3", File.ReadAllText(Path.Combine(dir, "mxsp.state")));
        }

        [Fact]
        public void UninstallDeletesBothEventSourcesAndPassesWhenTheyAreGone()
        {
            // Constructing the service registers Source under Log, which gives the uninstaller
            // something to delete.
            new SerialInterfaceService();
            Assert.True(EventLog.SourceExists(Source));
            new Uninstaller().Uninstall();
            Assert.False(EventLog.SourceExists(Log));
            Assert.False(EventLog.SourceExists(Source));
            // Both sources are already gone, so this second call must not throw.
            new Uninstaller().Uninstall();
        }
    }
}
