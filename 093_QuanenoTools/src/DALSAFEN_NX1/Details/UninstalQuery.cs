/*
 * Looks up an application's install directory from its Uninstall registry entry, reading the
 * InstallLocation value through the MachineX86 location. Returns an empty string, never null, when
 * the value is missing or empty or names no existing directory.
 */
using System.IO;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    class UninstalQuery
    {
        const string InstallLocationKey = "InstallLocation";
        const string UninstallReg = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        public static string Query(string appName)
        {
            string fullAppUninstallRoot = $@"{UninstallReg}{appName}";
            var result = Quaneno.Windows.Registry.GetValue(
                Quaneno.Windows.RegistryLocation.MachineX86,
                fullAppUninstallRoot,
                InstallLocationKey
                ) as string;

            if (string.IsNullOrEmpty(result)) { return ""; }
            if (!System.IO.Directory.Exists(result)) { return ""; }

            return result;
        }
    }
}
