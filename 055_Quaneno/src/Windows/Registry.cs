using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Quaneno.Windows
{
    /// <summary>
    /// Reads and writes values of the system registry by location, key path and value name
    /// (Mono keeps its own registry store on other systems).
    /// </summary>
    public static class Registry
    {
        /// <summary>
        /// The value, or null when the key or the value does not exist.
        /// </summary>
        public static object GetValue(RegistryLocation location, string keyName, string valueName)
        {
            using (RegistryKey key = OpenRoot(location).OpenSubKey(keyName, false))
            {
                return key?.GetValue(valueName);
            }
        }

        /// <summary>
        /// Every value of the key by name; empty when the key does not exist.
        /// </summary>
        public static Dictionary<string, object> GetValues(RegistryLocation location, string keyName)
        {
            var values = new Dictionary<string, object>();
            using (RegistryKey key = OpenRoot(location).OpenSubKey(keyName, false))
            {
                if (key != null)
                {
                    foreach (string name in key.GetValueNames())
                    {
                        values[name] = key.GetValue(name);
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Sets the value, creating the key when it does not exist.
        /// </summary>
        public static void SetValue(RegistryLocation location, string keyName, string valueName, object value)
        {
            using (RegistryKey key = OpenRoot(location).CreateSubKey(keyName))
            {
                key.SetValue(valueName, value);
            }
        }

        /// <summary>
        /// Deletes the value; nothing happens when the key or the value does not exist.
        /// </summary>
        public static void DeleteValue(RegistryLocation location, string keyName, string valueName)
        {
            using (RegistryKey key = OpenRoot(location).OpenSubKey(keyName, true))
            {
                key?.DeleteValue(valueName, false);
            }
        }

        public static bool CheckKeyExist(RegistryLocation location, string keyName)
        {
            using (RegistryKey key = OpenRoot(location).OpenSubKey(keyName, false))
            {
                return key != null;
            }
        }

        public static void CreateKey(RegistryLocation location, string keyName)
        {
            OpenRoot(location).CreateSubKey(keyName)?.Close();
        }

        private static RegistryKey OpenRoot(RegistryLocation location)
        {
            switch (location)
            {
                case RegistryLocation.LocalMachine:
                    return Microsoft.Win32.Registry.LocalMachine;
                case RegistryLocation.MachineX86:
                    return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                case RegistryLocation.Users:
                    return Microsoft.Win32.Registry.Users;
                case RegistryLocation.ClassRoot:
                    return Microsoft.Win32.Registry.ClassesRoot;
                default:
                    return Microsoft.Win32.Registry.CurrentUser;
            }
        }
    }
}
