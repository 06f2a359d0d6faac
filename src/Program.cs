/*
 * Entry point that runs SerialInterfaceService under the Windows service control manager.
 */
using System.ServiceProcess;

namespace SerialInterfaceService
{
    static class Program
    {
        static void Main()
        {
            // Blocks until the service stops.
            ServiceBase.Run(new SerialInterfaceService());
        }
    }
}
