/*
 * Reads and writes string values in the Windows registry under LocalMachine and CurrentUser.
 * Readers return an empty string when the subkey or value is missing; writers open the subkey for
 * writing, create it if absent, set the value and close it. The ToolName and RegKey overloads turn
 * their enum values into a subkey path and a value name through the index tables in RegFactory and
 * RegKeyFactory before calling the string overloads.
 */
using Microsoft.Win32;

namespace Quaneno.QCode.Utils
{
    public class RegestryClass_temp
    {
        public static string GetLocalMachineRegistryValue(string registry, string key)
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(registry);
            if (regKey == null)
            {
                return string.Empty;
            }
            // The cast throws an InvalidCastException if the stored value is not a string, for
            // example a DWORD.
            string r = (string)regKey.GetValue(key);

            if (r == null)
            {
                return string.Empty;
            }

            return r;
        }
        public static void CreateLocalMachineRegistryValue(string registry, string key, string Value)
        {
            // Opening with write access lets SetValue succeed; CreateSubKey also opens the key for
            // writing and builds any missing parents.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(registry, true);
            if (regKey == null)
            {
                regKey = Registry.LocalMachine.CreateSubKey(registry);
            }
            regKey.SetValue(key, Value);
            regKey.Close();
        }
        public static void CreateCurrentUserRegistryValue(string registry, string key, string Value)
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(registry, true);
            if (regKey == null)
            {
                regKey = Registry.CurrentUser.CreateSubKey(registry);
            }
            regKey.SetValue(key, Value);
            regKey.Close();
        }
        public static void CreateCurrentUserRegistryValue(ToolName Name, RegKey Key, string Value)
        {
            CreateCurrentUserRegistryValue(RegFactory.GetString(Name), RegKeyFactory.GetString(Key), Value);
        }
        public static string GetLocalMachineRegistryValue(ToolName Name, RegKey Key)
        {
            return GetLocalMachineRegistryValue(RegFactory.GetString(Name), RegKeyFactory.GetString(Key));
        }
    }
    public class RegFactory
    {
        /// <summary>
        /// Lookups index this array by the enum's numeric value, so entry order must match
        /// ToolName, and a value outside 0 to 4 throws IndexOutOfRangeException.
        /// </summary>
        static string[] Tab = {@"Software\Quaneno\Q-Writer",
                                @"Software\Quaneno\Quick-Melody",
                                @"Software\Quaneno\Q-Studio",
                                @"Software\Quaneno\Quick_IO",
                                @"Software\Quaneno\Q-Code2"
                            };
        public static string GetString(ToolName name)
        {
            return Tab[(int)name];
        }
    }
    public class RegKeyFactory
    {
        /// <summary>
        /// Entry order must match RegKey in the same way; only values 0 to 2 are valid.
        /// </summary>
        static string[] Tab = {@"InstallDir",
                                @"Version",
                                @"filename"
                            };
        public static string GetString(RegKey key)
        {
            return Tab[(int)key];
        }
    }
}
