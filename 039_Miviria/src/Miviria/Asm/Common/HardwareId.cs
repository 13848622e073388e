/*
 * Builds the machine identity strings that unlock keys are tied to. GetHardwareIdStr and
 * GetHardwareIdStr2 read WMI values (processor ID, board serial, BIOS serial, a network MAC) into
 * labeled lines. Those strings plus a date are what offline signatures are made over, so any
 * change to labels, order or line ends stops existing keys from verifying. GetUIDStr3 relies
 * instead on a random GUID that GenerateUid stores once under HKLM, and it calls GenerateUid first
 * so that the value exists.
 */
using System;
using System.Linq;
using System.Text;
using System.Management;
using Quaneno.Windows;
using GuidToken = System.Guid;

namespace Miviria.Asm.Common
{
    public class HardwareId
    {
        private const string HkeyMiviriaAsm = "Software\\Quaneno\\NYASM";

        /// <summary>
        /// Returns the uid-group 2 text: a marker line, then UID2 (board serial), UID3 (BIOS
        /// serial) and UID4 (MAC), each ending in a newline, so a date appended later sits on a
        /// line of its own.
        /// </summary>
        public static string GetHardwareIdStr2()
        {
            var sb = new StringBuilder();

            // AcceptSignatureRequest checks for this exact prefix to choose an Unlock Key2 line,
            // and TryIsUnlock rebuilds this string for any key digit other than 1.
            sb.AppendLine("uid-group: 2"); // for classic software

            {
                sb.Append("UID2: ");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard"))
                {
                    ManagementObjectCollection col = searcher.Get();
                    string uidstr = "";
                    // Only the first board is read; with no rows the line stays empty, and a null
                    // serial appends only the line end.
                    foreach (ManagementObject obj in col)
                    {
                        uidstr = (string)obj["SerialNumber"];
                        break;
                    }

                    sb.AppendLine(uidstr);
                }
            }

            {
                sb.Append("UID3: ");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BIOS"))
                {
                    ManagementObjectCollection col = searcher.Get();
                    string uidstr = "";
                    foreach (ManagementObject obj in col)
                    {
                        uidstr = (string)obj["SerialNumber"];
                        break;
                    }

                    sb.AppendLine(uidstr);
                }
            }

            {
                sb.Append("UID4: ");

                // The WHERE clause drops adapters with no MAC and those whose manufacturer is
                // Microsoft; the first remaining adapter in WMI's order supplies the MAC.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT MACAddress FROM Win32_NetworkAdapter WHERE ((MACAddress Is Not NULL) AND (Manufacturer <> 'Microsoft'))"))
                {
                    ManagementObjectCollection col = searcher.Get();
                    string uidstr = "";
                    foreach (ManagementObject obj in col)
                    {
                        uidstr = obj["MACAddress"].ToString();
                        break;
                    }

                    sb.AppendLine(uidstr);
                }
            }


            return sb.ToString();
        }

        /// <summary>
        /// Returns the uid-group 1 text: a UID1 line (processor ID) and a UID2 line (board serial),
        /// with no marker line.
        /// </summary>
        public static string GetHardwareIdStr()
        {; 
            var sb = new StringBuilder();
            {
                sb.Append("UID1: ");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select ProcessorID From Win32_processor"))
                {
                    ManagementObjectCollection col = searcher.Get();
                    string uidstr = "";
                    // There is no break here, so the ID of the last processor returned is kept.
                    foreach (ManagementObject obj in col)
                    {
                        uidstr = obj["ProcessorID"].ToString();
                    }

                    sb.AppendLine(uidstr);
                }
            }


            {
                sb.Append("UID2: ");

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard"))
                {
                    ManagementObjectCollection col = searcher.Get();
                    string uidstr = "";
                    foreach (ManagementObject obj in col)
                    {
                        uidstr = (string)obj["SerialNumber"];
                        break;
                    }

                    sb.AppendLine(uidstr);
                }
            }

            return sb.ToString();
        }


        /// <summary>
        /// Makes sure the NYASM key under HKLM has a UID value and writes a fresh GUID only when
        /// none exists, so the ID stays the same across calls. Every exception is swallowed, for
        /// example when the process may not write to HKLM.
        /// </summary>
        public static void GenerateUid()
        {
            try
            {
                if (!Quaneno.Windows.Registry.CheckKeyExist(RegistryLocation.HKEY_LOCAL_MACHINE, HkeyMiviriaAsm))
                {
                    Quaneno.Windows.Registry.CreateKey(RegistryLocation.HKEY_LOCAL_MACHINE, HkeyMiviriaAsm);
                }

                var obj = Quaneno.Windows.Registry.GetValue(RegistryLocation.HKEY_LOCAL_MACHINE, HkeyMiviriaAsm, "UID");
                if (obj == null)
                {
                    // create a new uid string
                    var str = GuidToken.NewGuid().ToString();

                    // set the value to registry
                    Quaneno.Windows.Registry.SetValue(RegistryLocation.HKEY_LOCAL_MACHINE, HkeyMiviriaAsm, "UID", str);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns "uid-group: 3, " plus the stored GUID; if the value could not be created and the
        /// read yields null, the concatenation leaves only the prefix.
        /// </summary>
        public static string GetUIDStr3()
        {
            // make sure uid exist
            GenerateUid();

            string uidstr = (string)Quaneno.Windows.Registry.GetValue(RegistryLocation.HKEY_LOCAL_MACHINE, HkeyMiviriaAsm, "UID");
            return "uid-group: 3, " + uidstr;
        }

    }
}
