/*
 * Wraps one Win32_PnPEntity read from WMI, and derives its device path, first hardware ID and a
 * hexadecimal firmware revision from the WMI properties together with the class GUID the caller
 * supplies.
 */
#region

using System;
using System.Management;

#endregion

namespace Quaneno.USBClassLibrary
{
    public class USBDeviceInfo
    {
        private const string REV = "REV_";

        public int FirmwareVersion { get; private set; } = -1;

        public USBDeviceInfo(ManagementBaseObject obj, Guid classID)
        {
            // Set before Initialize, so Driver is non-null even when reading the WMI properties
            // fails part way.
            Driver = new DriverInfo();
            ClassID = classID;
            Initialize(obj);
        }

        /// <summary>
        ///     Driver Inforation
        /// </summary>
        public DriverInfo Driver
        {
            get;
            private set;
        }

        private void Initialize(ManagementBaseObject obj)
        {
            try
            {
                DeviceID = (string)obj.GetPropertyValue("DeviceID");
                var idc = DeviceID.Split(new string[] { @"\", @"\\", @"\\\" }, StringSplitOptions.RemoveEmptyEntries);
                DevicePath = $@"\\?\{idc[0].ToLower()}#{idc[1].ToLower()}#{idc[2].ToLower()}#{{{ClassID.ToString()}}}";
                Description = (string)obj.GetPropertyValue("description");
                string[] tmp = (string[])obj.GetPropertyValue("HardwareID");
                if (tmp == null)
                {
                    return;
                }
                // Only the first hardware ID is kept; a missing array leaves HardwareID null and
                // FirmwareVersion at -1.
                HardwareID = tmp[0];
                if (HardwareID.Contains(REV))
                {
                    var c = HardwareID.IndexOf(REV) + REV.Length;
                    string cStr = HardwareID.Substring(c, HardwareID.Length - c);
                    // Everything after REV_ is read as hex, so REV_0102 gives 258. Trailing
                    // non-hex text makes the conversion throw, which is caught, so FirmwareVersion
                    // stays -1 while HardwareID is already set.
                    FirmwareVersion = Convert.ToInt32(cStr, 16);
                }
            }
            catch (Exception)
            { }
        }

        public string HardwareID
        {
            get;
            private set;
        }

        public string DeviceID
        {
            get;
            private set;
        }

        public string DevicePath
        {
            get;
            set;
        }

        public Guid ClassID
        {
            get;
        }

        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Orders by class GUID first, then by DeviceID using an ordinal, case-insensitive
        /// comparison, and returns the usual negative, zero or positive result.
        /// </summary>
        public int CompareTo(Guid classID, string deviceID)
        {
            int result;
            if ((result = ClassID.CompareTo(classID)) != 0)
            {
                return result;
            }
            return String.Compare(DeviceID, deviceID, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", Description, DeviceID, ClassID);
        }
    }
}
