/*
 * Managed layouts of Windows SetupAPI structures for enumerating device interfaces, identifying
 * device instances, reading install parameters and inspecting driver entries. The native functions
 * check the leading cbSize of each struct, so it must hold Marshal.SizeOf of the struct before the
 * call. Structs declared with CharSet.Auto marshal strings as wide characters, which matches the W
 * entry points.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;

namespace Quaneno.USBClassLibrary.USBClassBase
{
    /// <summary>
    /// Describes one device interface. Flags holds the interface state bits, and RESERVED is
    /// pointer-sized to match ULONG_PTR.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SP_DEVICE_INTERFACE_DATA
    {
        public int cbSize;
        public Guid InterfaceClassGuid;
        public int Flags;
        public IntPtr RESERVED;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SP_DEVINFO_DATA
    {
        public uint cbSize;
        public Guid ClassGuid;
        /// <summary>
        /// DevInst is the device instance handle used with configuration manager calls.
        /// </summary>
        public uint DevInst;
        public IntPtr Reserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct SP_DEVINSTALL_PARAMS
    {
        public int cbSize;
        public int Flags;
        public int FlagsEx;
        public IntPtr hwndParent;
        public IntPtr InstallMsgHandler;
        public IntPtr InstallMsgHandlerContext;
        public IntPtr FileQueue;
        public IntPtr ClassInstallReserved;
        public int Reserved;
        /// <summary>
        /// 260 characters matches the Windows MAX_PATH buffer, and the terminator counts toward it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string DriverPath;
    }

    /// <summary>
    /// Pack = 1 removes padding between fields, so Marshal.SizeOf gives the packed size, and cbSize
    /// follows that.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    internal struct SP_DRVINFO_DATA
    {
        public int cbSize;
        public int DriverType;
        public IntPtr Reserved;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Description;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string MfgName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string ProviderName;
        /// <summary>
        /// DriverDate is the 8-byte FILETIME and DriverVersion is the 64-bit packed version.
        /// </summary>
        public long DriverDate;
        public ulong DriverVersion;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    internal struct SP_DRVINFO_DETAIL_DATA
    {
        public int cbSize;
        public long InfDate;
        public int CompatIDsOffset;
        public int CompatIDsLength;
        public int Reserved;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string SectionName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string InfFileName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DrvDescription;
        /// <summary>
        /// A one-character slot where the native struct begins its variable-length ID list.
        /// CompatIDsOffset and CompatIDsLength index into that list.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        public string HardwareID;
    }
}
