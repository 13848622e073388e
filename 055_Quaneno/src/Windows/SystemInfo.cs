using System;
using System.Globalization;
using System.IO;
using System.Security.Principal;

namespace Quaneno.Windows
{
    /// <summary>
    /// Facts about the system and the user that the tools need.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// The culture used to parse and format numbers the same way everywhere.
        /// </summary>
        public static readonly CultureInfo ENGLISH_CULTUREINFO = new CultureInfo("en-US");

        /// <summary>
        /// Whether the current user is an administrator.
        /// </summary>
        public static bool IsUserAdministrator
        {
            get
            {
                try
                {
                    using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                    {
                        return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Whether the access rules of the path (or, for a path that does not exist yet, of the
        /// nearest existing folder above it) are protected from inheritance. False when the system
        /// keeps no such rules.
        /// </summary>
        public static bool AreAccessRulesProtected(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    return File.GetAccessControl(path).AreAccessRulesProtected;
                }
                string directory = Directory.Exists(path) ? path : Path.GetDirectoryName(Path.GetFullPath(path));
                while (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    directory = Path.GetDirectoryName(directory);
                }
                return !string.IsNullOrEmpty(directory) && Directory.GetAccessControl(directory).AreAccessRulesProtected;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
