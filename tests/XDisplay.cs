using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Quaneno.Tests
{
    /// <summary>
    /// Windows Forms under Mono opens an X display when its first control is made. Where the tests
    /// run with none (DISPLAY unset), one Xvfb is started for the run.
    /// </summary>
    internal static class XDisplay
    {
        internal static void Ensure()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                return;
            }
            var parent = Process.GetCurrentProcess().Id;
            var number = 90 + parent % 100;
            // The shell stops the server once this test run has ended.
            Process.Start(new ProcessStartInfo("sh", $"-c \"Xvfb :{number} -nolisten tcp 2>/dev/null & while kill -0 {parent} 2>/dev/null; do sleep 1; done; kill $!\"") { UseShellExecute = false });
            for (var i = 0; i < 100 && !File.Exists($"/tmp/.X11-unix/X{number}"); i++)
            {
                Thread.Sleep(100);
            }
            Environment.SetEnvironmentVariable("DISPLAY", $":{number}");
        }
    }
}
