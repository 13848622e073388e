/*
 * Looks up an application's install folder from its Uninstall registry entry under the local
 * machine hive. It returns the folder only if that directory exists, and returns an empty string
 * when the value is missing, empty or not a string.
 */
using Quaneno.Windows;
using System.IO;

namespace Quaneno.USBClassLibrary
{
    class UninstalQuery
    {
        const string UninstallReg = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
        const string InstallLocationKey = "InstallLocation";

        public static string Query(string appName)
        {
            string regPath = string.Format("{0}{1}", UninstallReg, appName);
            string installLocation = Quaneno.Windows.Registry.GetValue(RegistryLocation.LOCAL_MACHINE, regPath, InstallLocationKey) as string;

            if (string.IsNullOrEmpty(installLocation)) return string.Empty;

            if (Directory.Exists(installLocation))
            {
                return installLocation;
            }

            return string.Empty;
        }
    }
}
