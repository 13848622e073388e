using System;
using System.Globalization;
using Microsoft.Win32;

namespace AutoUpdate.Model
{
    /// <summary>
    /// Looks up an installed application in the uninstall entries of the registry.
    /// </summary>
    internal static class RegistryFinder
    {
        private const string UNINSTALL_KEY = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// The install date (InstallDate, yyyyMMdd) of the entry whose DisplayName starts with the
        /// application name; false when there is none.
        /// </summary>
        public static bool GetInstalledDate(string appName, out DateTime date)
        {
            date = DateTime.MinValue;
            foreach (var root in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                try
                {
                    using (var uninstall = root.OpenSubKey(UNINSTALL_KEY))
                    {
                        if (uninstall == null) continue;
                        foreach (var name in uninstall.GetSubKeyNames())
                        {
                            using (var entry = uninstall.OpenSubKey(name))
                            {
                                var displayName = entry?.GetValue("DisplayName") as string;
                                if (displayName == null || !displayName.StartsWith(appName, StringComparison.OrdinalIgnoreCase)) continue;
                                if (DateTime.TryParseExact(entry.GetValue("InstallDate") as string, "yyyyMMdd",
                                    CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }
    }
}
