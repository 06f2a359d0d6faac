/*
 * Declares static entry points into two native libraries: mxsp.dll for reading and setting a
 * port's UART mode, counting UARTs and writing a port's registry value, and readConfig.dll for the
 * model details. The class holds no state.
 */
using System.Text;

namespace SerialInterfaceService
{
    public class MxspLibrary
    {
        #region -- extern library call --
        /// <summary>
        /// SetLastError lets a caller read the native error code with Marshal.GetLastWin32Error
        /// right after a call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("mxsp.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int GetUartMode(int port);

        [System.Runtime.InteropServices.DllImport("mxsp.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int SetUartMode(int port, int mode);

        [System.Runtime.InteropServices.DllImport("mxsp.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern int GetUartCount();

        /// <summary>
        /// Unlike the mxsp.dll imports this uses Cdecl. Both StringBuilder arguments are marshaled
        /// as writable ANSI buffers, so the caller must size their capacity first.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("readConfig.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GetModelInfo(System.Text.StringBuilder modelName, System.Text.StringBuilder serialNumber);

        // SetSerialPortRegistryValue(uint port, uint mode)
        [System.Runtime.InteropServices.DllImport("mxsp.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern void SetSerialPortRegistryValue(uint port, uint mode);
        #endregion -- extern library call --
    }
}
