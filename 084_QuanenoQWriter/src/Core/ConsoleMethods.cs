/*
 * Win32 imports that attach or release a console for the process. Each returns nonzero on success.
 */
using System.Runtime.InteropServices;

namespace Quaneno.QWriter.Core
{
    public static class ConsoleMethods
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int AllocConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int FreeConsole();
    }
}
