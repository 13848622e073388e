/*
 * Small helpers: one measures the pixel width of text in a font, and two read an InstallDir value
 * from a subkey under HKEY_LOCAL_MACHINE, either to test that it exists or to build an executable
 * path from it.
 */
using Microsoft.Win32;
using Quaneno.NorriTec.Core.Data;
using Quaneno.NorriTec.Gui.TabManagerWindow;
using Quaneno.Tools;
using System.Drawing;
using System.Windows.Forms;


namespace Quaneno.NorriTec.Core
{
    public static class Util
    {
        public static int GetStringWidth(string targetString, Font font)
        {
            // A temporary control supplies a Graphics to measure with, and both are disposed
            // before returning. The width is truncated, so 42.7 becomes 42.
            Control whatever = new Control();
            Graphics graphics = whatever.CreateGraphics();
            SizeF size = graphics.MeasureString(targetString, font);
            graphics.Dispose();
            whatever.Dispose();
            return (int)size.Width;
        }
        /// <summary>
        /// True only when the subkey exists and has an InstallDir value; a missing key or a missing
        /// value gives false.
        /// </summary>
        public static bool HasRegistryPath(string registryPath)
        {
            RegistryKey sourceRootLocalmachine = Registry.LocalMachine;
            RegistryKey regLocalmachine = sourceRootLocalmachine.OpenSubKey(registryPath);
            if (regLocalmachine != null)
            {
                string path = (string)regLocalmachine.GetValue("InstallDir");
                if (path != null)
                {
                    regLocalmachine.Close();
                    return true;
                }
                regLocalmachine.Close();
            }
            return false;
        }
        /// <summary>
        /// Appends exeName to InstallDir with no separator added in between, so "C:\Tools\" and
        /// "app.exe" give "C:\Tools\app.exe". A directory value without a trailing backslash runs
        /// the two parts together. Returns an empty string when the key or the value is missing.
        /// </summary>
        public static string GetRegistryKey(string registryPath, string exeName)
        {
            RegistryKey sourceRootLocalmachine = Registry.LocalMachine;
            RegistryKey regLocalmachine = sourceRootLocalmachine.OpenSubKey(registryPath);
            if (regLocalmachine != null)
            {
                string path = (string)regLocalmachine.GetValue("InstallDir");
                if (path != null)
                {
                    regLocalmachine.Close();
                    return path + exeName;
                }
                regLocalmachine.Close();
            }
            return string.Empty;
        }
    }
}
