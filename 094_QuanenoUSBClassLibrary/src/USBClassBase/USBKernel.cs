/*
 * Wraps one USB device known to the driver: bulk writes and reads go to pipe paths built from the
 * device path, and driver installs and restarts go through SetupAPI. Each bulk transfer first
 * checks that DeviceManager still lists the device. It then opens the pipe with CreateFile and
 * runs the blocking ReadFile or WriteFile on a worker task, so that a timeout can cancel it. The
 * handle is closed again afterwards. No handle is kept between calls, so the calls need no set
 * order. The download flag is the only shared state and is guarded by a lock.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Quaneno.USBClassLibrary.USBClassBase
{
    /// <summary>
    /// Talks to one writer through its USB driver: the device path is the control pipe, bulk data
    /// goes out on PIPE01 and comes in on PIPE00. Each transfer opens the pipe, moves the data and
    /// closes it again. The download flag marks the device as taken by one operation.
    /// </summary>
    internal class USBKernel : IUsbKernal
    {
        /// <summary>
        /// Guards downloadFlag, so that the test-and-set in Setup_Download_Flag is atomic across
        /// threads.
        /// </summary>
        private readonly object flagLock = new object();

        /// <summary>
        /// True while an operation holds the device; only Setup_Download_Flag sets it and only
        /// Cancel_Download_Flag clears it.
        /// </summary>
        private bool downloadFlag;

        internal USBKernel(USBDeviceInfo info)
        {
            this.Info = info;
        }

        public USBDeviceInfo Info { get; set; }

        /// <summary>
        /// Null when Info is null, which CreateFile turns into IntPtr.Zero without a system call.
        /// </summary>
        internal string Path_Control => this.Info?.DevicePath;

        /// <summary>
        /// The pipes are addressed as sub-paths of the device path: a device path P gives P\PIPE01
        /// for writes and P\PIPE00 for reads.
        /// </summary>
        internal string Path_BulkWrite => this.Path_Control + "\\PIPE01";

        internal string Path_BulkRead => this.Path_Control + "\\PIPE00";

        /// <summary>
        /// The firmware revision the device reports in its hardware ID (REV_xxxx), -1 when none.
        /// </summary>
        internal int Rev => this.Info?.FirmwareVersion ?? -1;

        /// <summary>
        /// Opens a device or pipe path; IntPtr.Zero when it cannot be opened.
        /// </summary>
        internal static IntPtr CreateFile(string path, bool readWrite)
        {
            // A null or empty path gives IntPtr.Zero without calling Windows.
            if (string.IsNullOrEmpty(path))
            {
                return IntPtr.Zero;
            }
            var access = readWrite ? WIN32API.GENERIC_READ | WIN32API.GENERIC_WRITE : WIN32API.GENERIC_READ;
            // Other handles may share the path for reading and writing; OPEN_EXISTING never
            // creates anything, so an absent device makes the call fail.
            var handle = WIN32API.CreateFile(path, access, WIN32API.FILE_SHARE_READ | WIN32API.FILE_SHARE_WRITE,
                IntPtr.Zero, WIN32API.OPEN_EXISTING, 0, IntPtr.Zero);
            // Failure is mapped to IntPtr.Zero, so callers only ever test against Zero and never
            // see INVALID_HANDLE_VALUE.
            return handle == WIN32API.INVALID_HANDLE_VALUE ? IntPtr.Zero : handle;
        }

        /// <summary>
        /// True when the control pipe of the device can be opened.
        /// </summary>
        internal bool OpenDevice()
        {
            // Only a probe: the handle is closed again at once and nothing stays open.
            var handle = CreateFile(this.Path_Control, true);
            if (handle == IntPtr.Zero)
            {
                return false;
            }
            WIN32API.CloseHandle(handle);
            return true;
        }

        public bool DeviceWrite_BULK(byte[] buffer, int timeout = 5000)
        {
            // A null buffer, or a device that is no longer listed, fails before any pipe is
            // opened.
            if (buffer == null || !this.Attached())
            {
                return false;
            }
            // Succeeds only when the whole buffer was accepted; a short write of, say, 60 of 64
            // bytes returns false.
            return this.Transfer(this.Path_BulkWrite, timeout, handle =>
                WIN32API.WriteFile(handle, buffer, buffer.Length, out int written, IntPtr.Zero) && written == buffer.Length);
        }

        public bool DeviceRead_BULK(uint readCount, out byte[] data, int timeout = -1, bool checkLength = true, byte[] extraInfo = null)
        {
            if (!this.Attached())
            {
                data = new byte[0];
                return false;
            }
            // Unlike a direct call to the Ex variant, a device that is no longer listed gives an
            // empty array and false without opening the pipe.
            return this.DeviceRead_BULK_Ex(readCount, out data, timeout, checkLength, extraInfo);
        }

        /// <summary>
        /// Reads without first checking that the device is still listed.
        /// </summary>
        public bool DeviceRead_BULK_Ex(uint readCount, out byte[] data, int timeout = -1, bool checkLength = true, byte[] extraInfo = null)
        {
            // The buffer is sized to the request, so readCount bounds what one call can return.
            var buffer = new byte[readCount];
            // Set by ReadFile through the closure; it stays 0 when the pipe cannot be opened.
            int read = 0;
            var ok = this.Transfer(this.Path_BulkRead, timeout, handle =>
                WIN32API.ReadFile(handle, buffer, buffer.Length, out read, IntPtr.Zero));
            // Only the bytes actually read are returned: asking for 64 and getting 10 gives a
            // 10-byte array.
            data = buffer.Take(read).ToArray();
            // With checkLength, the 10-of-64 case above returns false although data still holds
            // the 10 bytes; without checkLength, any successful read returns true.
            return ok && (!checkLength || read == readCount);
        }

        public bool Setup_Download_Flag()
        {
            lock (this.flagLock)
            {
                // A second taker fails at once instead of waiting, so callers must check the
                // result.
                if (this.downloadFlag)
                {
                    return false;
                }
                this.downloadFlag = true;
                return true;
            }
        }

        public bool Cancel_Download_Flag()
        {
            lock (this.flagLock)
            {
                // Clears the flag unconditionally and always returns true, whichever caller set
                // it.
                this.downloadFlag = false;
                return true;
            }
        }

        internal bool Get_Download_Flag()
        {
            lock (this.flagLock)
            {
                return this.downloadFlag;
            }
        }

        public int GetFirmwareVersion()
        {
            return this.Rev;
        }

        /// <summary>
        /// Installs the driver of the given INF file for this device.
        /// </summary>
        internal bool ChangeDriver(string inf)
        {
            if (this.Info?.HardwareID == null || string.IsNullOrEmpty(inf))
            {
                return false;
            }
            try
            {
                // INSTALLFLAG_FORCE installs the INF's driver even when the current one ranks as a
                // better match; the reboot-required result is discarded.
                return UpdateDriverForPlugAndPlayDevices(IntPtr.Zero, this.Info.HardwareID, inf, INSTALLFLAG_FORCE, out _);
            }
            catch (Exception)
            {
                // Any exception from the call, such as a failed DLL load, is reported as false.
                return false;
            }
        }

        /// <summary>
        /// Restarts the device, so it is enumerated again, e.g. with new firmware.
        /// </summary>
        internal bool ResetDevice()
        {
            if (this.Info?.DeviceID == null)
            {
                return false;
            }
            try
            {
                // Copied to a local because the class GUID is passed by ref, which a property
                // cannot be.
                var classId = this.Info.ClassID;
                // The set is limited to the device's setup class and must be destroyed, which the
                // finally block below does on every path.
                var set = SetupDiCreateDeviceInfoList(ref classId, IntPtr.Zero);
                if (set == WIN32API.INVALID_HANDLE_VALUE)
                {
                    return false;
                }
                try
                {
                    // cbSize must hold the struct size before the call, or SetupAPI rejects the
                    // data.
                    var data = new SP_DEVINFO_DATA { cbSize = (uint)Marshal.SizeOf(typeof(SP_DEVINFO_DATA)) };
                    if (!SetupDiOpenDeviceInfo(set, this.Info.DeviceID, IntPtr.Zero, 0, ref data))
                    {
                        return false;
                    }
                    // A property-change request for the current configuration (config-specific
                    // scope, HwProfile 0); the class installer then stops and restarts the device.
                    var parameters = new SP_PROPCHANGE_PARAMS
                    {
                        ClassInstallHeader = new SP_CLASSINSTALL_HEADER
                        {
                            cbSize = (uint)Marshal.SizeOf(typeof(SP_CLASSINSTALL_HEADER)),
                            InstallFunction = DIF_PROPERTYCHANGE,
                        },
                        StateChange = DICS_PROPCHANGE,
                        Scope = DICS_FLAG_CONFIGSPECIFIC,
                        HwProfile = 0,
                    };
                    // The parameters must be stored before the class installer is called; && skips
                    // that call when storing fails.
                    return SetupDiSetClassInstallParams(set, ref data, ref parameters, Marshal.SizeOf(typeof(SP_PROPCHANGE_PARAMS)))
                        && SetupDiCallClassInstaller(DIF_PROPERTYCHANGE, set, ref data);
                }
                finally
                {
                    SetupDiDestroyDeviceInfoList(set);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The device is still in the plug and play list.
        /// </summary>
        private bool Attached()
        {
            var info = this.Info;
            if (info == null)
            {
                return false;
            }
            var devices = DeviceManager.Devices;
            // Devices is looked up by class ID and then by device ID; a null DeviceID is searched
            // as an empty string.
            return devices != null && devices.TryGetValue(info.ClassID, out var list) && list.ContainsKey(info.DeviceID ?? string.Empty);
        }

        /// <summary>
        /// Opens the pipe, runs the transfer and closes the pipe; a transfer that takes longer than
        /// timeout milliseconds (when not negative) is cancelled and fails.
        /// </summary>
        private bool Transfer(string path, int timeout, Func<IntPtr, bool> transfer)
        {
            var handle = CreateFile(path, true);
            if (handle == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                // The blocking call runs on a pool thread so the caller can stop waiting for it.
                var task = Task.Run(() => transfer(handle));
                // A negative timeout waits without limit; the write default of 5000 waits five
                // seconds.
                if (timeout >= 0 && !task.Wait(timeout))
                {
                    // CancelIoEx aborts the pending I/O on this handle. The wait after it lets the
                    // task finish before finally closes the handle, so the task never touches a
                    // closed handle.
                    WIN32API.CancelIoEx(handle, IntPtr.Zero);
                    task.Wait();
                    return false;
                }
                // The transfer's own verdict; an exception inside the task surfaces here as an
                // AggregateException and is caught below.
                return task.Result;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                WIN32API.CloseHandle(handle);
            }
        }

        /// <summary>
        /// SetupAPI and newdev values, passed unchanged to the imports below.
        /// </summary>
        private const int INSTALLFLAG_FORCE = 0x00000001;
        private const uint DIF_PROPERTYCHANGE = 0x00000012;
        private const uint DICS_PROPCHANGE = 0x00000003;
        private const uint DICS_FLAG_CONFIGSPECIFIC = 0x00000002;

        /// <summary>
        /// Sequential layout keeps the native field order that the SetupAPI calls expect.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SP_CLASSINSTALL_HEADER
        {
            public uint cbSize;
            public uint InstallFunction;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_PROPCHANGE_PARAMS
        {
            /// <summary>
            /// The header must come first, because SetupAPI reads the start of the parameters to
            /// find the install function; the total size is passed separately.
            /// </summary>
            public SP_CLASSINSTALL_HEADER ClassInstallHeader;
            public uint StateChange;
            public uint Scope;
            public uint HwProfile;
        }

        [DllImport("newdev.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool UpdateDriverForPlugAndPlayDevices(IntPtr hwndParent, string hardwareId, string fullInfPath,
            int installFlags, out bool rebootRequired);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern IntPtr SetupDiCreateDeviceInfoList(ref Guid classGuid, IntPtr hwndParent);

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool SetupDiOpenDeviceInfo(IntPtr deviceInfoSet, string deviceInstanceId, IntPtr hwndParent,
            int openFlags, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiSetClassInstallParams(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData,
            ref SP_PROPCHANGE_PARAMS classInstallParams, int classInstallParamsSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiCallClassInstaller(uint installFunction, IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
    }
}
