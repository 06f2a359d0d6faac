/*
 * Registers the program as an automatically started LocalSystem service that depends on Winmgmt.
 * It starts the service right after installation and removes its event log sources after
 * uninstallation. The constructor builds the installers before it hooks the two after-events.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Diagnostics;

namespace SerialInterfaceService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        /// <summary>
        /// Never assigned in InitializeComponent, so Dispose skips it.
        /// </summary>
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

        public ProjectInstaller()
        {
            InitializeComponent();

            AfterInstall += new InstallEventHandler(ProjectInstaller_AfterInstall);
            AfterUninstall += new InstallEventHandler(AfterUninstallEventHandler);
        }

        private void ProjectInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            // This runs in AfterInstall because only then is the service registered under this
            // name.
            using (ServiceController controller = new ServiceController(this.serviceInstaller1.ServiceName))
            {
                controller.Start();
            }
        }

        private void AfterUninstallEventHandler(object sender, InstallEventArgs e)
        {
            // If event souce not exist, so don't need to delete it. Or call Delete instanceName will crash
            if (EventLog.SourceExists("Selmeria Serial Interface") == true)
            {
                // Both sources are deleted whenever the first one exists.
                EventLog.DeleteEventSource("Selmeria Serial Interface");
                EventLog.DeleteEventSource("Selmeria Serial Interface Service");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();
            //
            // serviceProcessInstaller1
            //
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            //
            // serviceInstaller1
            //
            this.serviceInstaller1.Description = "Selmeria Serial Interface";
            this.serviceInstaller1.DisplayName = "Selmeria Serial Interface";
            this.serviceInstaller1.ServiceName = "SerialInterfaceService";
            this.serviceInstaller1.ServicesDependedOn = new string[] { "Winmgmt" };
            this.serviceInstaller1.StartType = ServiceStartMode.Automatic;
            //
            // ProjectInstaller
            //
            this.Installers.AddRange(new Installer[] {
                this.serviceInstaller1,
                this.serviceProcessInstaller1});
        }
    }
}
