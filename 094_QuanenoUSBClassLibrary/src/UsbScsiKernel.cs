/*
 * Finds the removable drives that belong to a USB device whose WMI description equals
 * DeviceSystemName, opens a raw handle to each one, and exchanges fixed 262-byte blocks with the
 * device through DeviceIoControl. The constructor runs OpenDevice, which calls DeviceDiskDrive.
 * DeviceDiskDrive uses GetDeviceInfo to list the matching drive letters, and GetDeviceInfo uses
 * GetPhysicalDriveNumber to map a letter to its physical drive number. Handles are kept per letter
 * in MassStorageList, and DeviceRead_BULK and DeviceWrite_BULK use the handle in Mass_Storage.
 * Each transfer packs a Mass_Storge_WR into unmanaged memory and sends that block as both the
 * input and the output buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Linq;
using Quaneno.USBClassLibrary.USBClassBase;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// USB通讯相关底层类
    /// </summary>
    internal class UsbScsiKernel : IUsbKernal
    {
        

        /// <summary>
        /// 设备扇区标识
        /// </summary>
        internal const int FILE_FLAG_NO_BUFFERING = 0x20000000;

        /// <summary>
        /// Control code passed to DeviceIoControl by both DeviceRead_BULK and DeviceWrite_BULK.
        /// </summary>
        internal const int Parameter = 0x04D004;

        /// <summary>
        /// Named values for eFAT.DataDirect. The transfer methods write the literals 1 (read) and 0
        /// (write) directly.
        /// </summary>
        internal const byte Data_OUT = 0;

        internal const byte Data_IN = 1;

        /// <summary>
        /// Number of DeviceIoControl attempts per transfer, made 10 ms apart, before a read or
        /// write returns false.
        /// </summary>
        private const int RepeatCounts = 3;

        /// <summary>
        /// 获取设备编号，通过该接口可以区分出设备插入了几个usb口
        /// </summary>
        internal const int IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x002D1080;

        /// <summary>
        /// Request header. With default sequential layout it marshals to 56 bytes in a 64-bit
        /// process and 44 in a 32-bit one, because TransferOffset is pointer-sized. The transfer
        /// methods write that size into Length.
        /// </summary>
        internal struct Mass_Storge_Ram_Disk
        {
            public ushort Length;

            public byte Status;

            public byte USBP;

            public byte USBT;

            public byte UnitNumber;

            public byte HandleLength;

            public byte SenseLength;

            public byte DataDirect;

            public uint TransferLength;

            public uint TimeOut;

            public IntPtr TransferOffset;

            public uint SenseOffset;

            /// <summary>
            /// The 16-byte command block. The transfer methods set HandleLength to 16 to match it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.I1)]
            public byte[] Handle;
        }

        /// <summary>
        /// The header, then a 4-byte Filler, then the 262-byte data area, all sent as one block.
        /// TransferOffset is set to the position of Buffer inside this structure.
        /// </summary>
        internal struct Mass_Storge_WR
        {
            public Mass_Storge_Ram_Disk eFAT;

            public uint Filler;

            /// <summary>
            /// 262 equals 0x106, the TransferLength every request sets, so each successful read
            /// yields exactly this many bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 262, ArraySubType = UnmanagedType.I1)]
            public byte[] Buffer;
        }


        /// <summary>
        /// Output of IOCTL_STORAGE_GET_DEVICE_NUMBER. Only DeviceNumber is read, and it is used as
        /// the physical drive number.
        /// </summary>
        internal struct STORAGE_DEVICE_NUMBER
        {
            public int DeviceType;
            public int DeviceNumber;
            public int PartitionNumber;
        }

        private UsbScsiMode ScsiMode
        {
            get;
        }
        internal string DeviceSystemName
        {
            get;
        }

        /// <summary>
        /// The first five bytes of every command block, in both directions.
        /// </summary>
        internal byte[] MassStorageCommand = new byte[] { 0x09, 0xE5, 0x71, 0xC6, 0x83 };

        /// <summary>
        /// Handle used by the transfer methods, where -1 means not opened. DeviceDiskDrive
        /// overwrites it on each open attempt, so it holds the last handle tried.
        /// </summary>
        internal IntPtr Mass_Storage = new IntPtr(-1);

        /// <summary>
        /// Open handles keyed by a single drive letter such as "E". Letters already present are not
        /// opened again.
        /// </summary>
        internal Dictionary<string, IntPtr> MassStorageList
        {
            get;
            private set;
        } = new Dictionary<string, IntPtr>();

        /// <summary>
        /// Opening runs immediately and its true/false result is discarded. A failed open therefore
        /// shows up only when a later transfer returns false.
        /// </summary>
        internal UsbScsiKernel(UsbScsiMode scsiMode, string deviceSystemName)
        {
            ScsiMode = scsiMode;
            DeviceSystemName = deviceSystemName;
            OpenDevice();
        }

        public USBDeviceInfo Info { get; set; }

        /// <summary>
        /// Any exception from WMI, drive enumeration or CreateFile becomes false.
        /// </summary>
        internal bool OpenDevice()
        {
            try
            {
                return DeviceDiskDrive(ScsiMode);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取和设备识别名称相同的盘符列表；
        /// 获取和设备识别名称相同的USBMass设备
        /// 再从USBMass设备中获取设备的盘符列表
        /// 匹配USBMass设备的名称规则，每种模式下有几个USBMass设备和盘符即为可使用设备数量
        /// win10系统下：部分系统无法直接通过设备名称、Caption名称获取到驱动器名称，只能获取
        /// 到PHYSICALDRIVE数字
        /// </summary>
        /// <returns></returns>
        internal List<string> GetDeviceInfo()
        {
            List<string> selectedMassDeviceList = new List<string>();
            Dictionary<int, string> deviceNumberDic = new Dictionary<int, string>();
            // First pass: collect the physical drive number of every Win32_DiskDrive whose
            // description equals DeviceSystemName.
            ManagementClass c_DiskDrive = new ManagementClass("win32_DiskDrive");
            string deviceNumberStr;
            ManagementObjectCollection moc_DiskDrive = c_DiskDrive.GetInstances();
            try
            {
                foreach (ManagementObject mo in moc_DiskDrive)
                {
                    string deviceDiskDriveDescription = string.Empty;
                    List<string> driveList = new List<string>
                    {
                        "Model",
                        "Caption",
                        "Device_Description",
                        "Device_Name",
                    };
                    // Takes the first of the four properties that can be read and converted. A
                    // missing property or a null value throws, and the next property is tried.
                    foreach (string item in driveList)
                    {
                        try
                        {
                            deviceDiskDriveDescription = mo[item ?? ""].ToString().Trim();
                            break;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Exact, case-sensitive comparison after trimming.
                    if (deviceDiskDriveDescription == DeviceSystemName)
                    {
                        // All digits after "PHYSICALDRIVE" are kept, up to the closing quote. A
                        // duplicate number makes Add throw, and the outer catch ends the whole WMI scan.
                        deviceNumberStr = new string(mo.ToString().Trim().Replace("PHYSICALDRIVE", "$").Split('$')[1].TakeWhile(char.IsDigit).ToArray());
                        // For an object path ending in PHYSICALDRIVE12 followed by a quote,
                        // deviceNumberStr is "12", and key 12 maps to DeviceSystemName.
                        deviceNumberDic.Add(Convert.ToInt32(deviceNumberStr), DeviceSystemName);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Second pass: walk the removable drives and keep the letters that belong to the
            // device.
            foreach (DriveInfo item in DriveInfo.GetDrives())
            {
                if (item.DriveType == DriveType.Removable)
                {
                    // ready starts as true so that, if IsReady itself throws, the drive still
                    // passes the check below because isVolumeLabel stays false.
                    bool ready = true;
                    bool isVolumeLabel = false;
                    try
                    {
                        ready = item.IsReady;
                        string label = item.VolumeLabel;
                        isVolumeLabel = true;
                    }
                    catch (Exception)
                    {
                        isVolumeLabel = false;
                    }

                    // A drive that is ready and whose volume label can be read is skipped. Only
                    // drives that are not ready, or whose label read throws, are considered.
                    if (!(ready && isVolumeLabel))
                    {
                        string disk = item.Name;
                        // Keeps only the letter, so "E:\" becomes "E".
                        disk = disk.Substring(0, 1);
                        // A letter that already has an open handle is kept without the
                        // physical-drive lookup. That lookup opens the volume itself.
                        if (MassStorageList.ContainsKey(disk))
                        {
                            selectedMassDeviceList.Add(disk);
                        }
                        else
                        {
                            Tuple<bool, int> tuple = GetPhysicalDriveNumber(disk);
                            // A letter is kept only when the number lookup succeeded and that
                            // number was found in the first pass. The Contains check stops the
                            // same letter from being added twice.
                            if (tuple.Item1 && deviceNumberDic.ContainsKey(tuple.Item2) && deviceNumberDic[tuple.Item2] == DeviceSystemName && selectedMassDeviceList.Contains(disk) == false)
                            {
                                selectedMassDeviceList.Add(disk);
                            }
                        }
                    }
                }
            }
            return selectedMassDeviceList;
        }

        /// <summary>
        /// 打开U盘模拟设备
        /// </summary>
        /// <param name="scsiMode"></param>
        /// <returns></returns>
        private bool DeviceDiskDrive(UsbScsiMode scsiMode)
        {
            // Refreshes MassStorageList against the current letters. Entries whose letter is still
            // listed keep their handle, the rest are removed, and then each newly listed letter is
            // opened.
            List<string> massDevices = GetDeviceInfo();
            Dictionary<string, IntPtr> tempMassDevices = new Dictionary<string, IntPtr>();
            foreach (string massDevice in massDevices)
            {
                if (MassStorageList.ContainsKey(massDevice))
                {
                    tempMassDevices.Add(massDevice, MassStorageList[massDevice]);
                }
            }
            MassStorageList.Clear();
            MassStorageList = tempMassDevices;
            foreach (string massDevice in massDevices)
            {
                if (!MassStorageList.ContainsKey(massDevice))
                {
                    //读写模式
                    if (scsiMode == UsbScsiMode.Normalmode)
                    {
                        // In Normalmode the drive letter is opened as a volume. Otherwise the
                        // letter's physical drive number is looked up and that PhysicalDrive is
                        // opened. The share mode of 0 asks for exclusive access.
                        Mass_Storage = WIN32API.CreateFile(@"\\.\" + massDevice + ":", WIN32API.GENERIC_READ | WIN32API.GENERIC_WRITE,
                              0, IntPtr.Zero, WIN32API.OPEN_EXISTING, FILE_FLAG_NO_BUFFERING, IntPtr.Zero);
                    }
                    else
                    {
                        Tuple<bool, int> driveNumber = GetPhysicalDriveNumber(massDevice);
                        Mass_Storage = driveNumber.Item1
                            ? WIN32API.CreateFile(@"\\.\PhysicalDrive" + driveNumber.Item2, WIN32API.GENERIC_READ | WIN32API.GENERIC_WRITE,
                                0, IntPtr.Zero, WIN32API.OPEN_EXISTING, FILE_FLAG_NO_BUFFERING, IntPtr.Zero)
                            : new IntPtr(-1);
                    }
                    // Only valid handles are stored. After a -1 the letter stays absent, so the
                    // next call tries it again.
                    if (Mass_Storage.ToInt32() != -1)
                    {
                        MassStorageList.Add(massDevice, Mass_Storage);
                    }
                }
            }
            // The result reflects Mass_Storage after the loop: the last handle tried, or the
            // earlier value if no new letter was opened.
            return !(Mass_Storage.ToInt32() == -1);
        }


        /// <summary>
        /// U盘读取socket数据
        /// 初始化SCSI命令配置，发送数据至设备
        /// </summary>
        /// <param name="readCount"></param>
        /// <param name="data"></param>
        /// <param name="timeout"></param>
        /// <param name="checkLength"></param>
        /// <param name="extraInfo"></param>
        /// <returns></returns>
        public bool DeviceRead_BULK(uint readCount, out byte[] data, int timeout = -1, bool checkLength = true, byte[] extraInfo = null)
        {
            try
            {
                data = new byte[0];
                // Without extraInfo no request is sent.
                if (extraInfo == null || extraInfo.Length == 0)
                {
                    return false;
                }
                // Bytes 0-1 of extraInfo become command block bytes 6-7, and the remaining bytes
                // (up to 8) become bytes 8-15; bytes that are not supplied stay zero.
                byte[] length = new byte[2];
                byte[] orderInfo = new byte[8];
                Buffer.BlockCopy(extraInfo, 0, length, 0, 2);
                // An extraInfo of 1 byte, or of more than 10 bytes, makes this copy throw, and the
                // outer catch then returns an empty array and false.
                Buffer.BlockCopy(extraInfo, 2, orderInfo, 0, extraInfo.Length - 2);
                // Pointer size selects the layout. In a 64-bit process TransferOffset is 328 - 268
                // = 60; in a 32-bit process it is 312 - 264 = 48. Both values are the offset of
                // Buffer within Mass_Storge_WR.
                int magnification = IntPtr.Size;
                // DataDirect 1 requests a device-to-host transfer of TransferLength 262 bytes into
                // Buffer. Buffer is left unset in the request.
                Mass_Storge_WR scsi = new Mass_Storge_WR
                {
                    eFAT =
                    {
                        Length = (ushort)Marshal.SizeOf(typeof(Mass_Storge_Ram_Disk)),
                        HandleLength = 16,
                        DataDirect = 1,
                        TransferLength = 0x106,
                        TimeOut = 600,
                        TransferOffset = magnification == 8
                            ? new IntPtr(Marshal.SizeOf(typeof(Mass_Storge_WR)) - (262 + 6))
                            : new IntPtr(Marshal.SizeOf(typeof(Mass_Storge_WR)) - (262 + 6 - 4)),
                        Handle = new byte[]
                        {
                           MassStorageCommand[0],MassStorageCommand[1],MassStorageCommand[2],MassStorageCommand[3],MassStorageCommand[4],
                           0x00,length[0],length[1], orderInfo[0],orderInfo[1],orderInfo[2],orderInfo[3],orderInfo[4],orderInfo[5],orderInfo[6],orderInfo[7]
                        }
                    }
                };
                IntPtr inpBuffer = IntPtr.Zero;
                int size = Marshal.SizeOf(typeof(Mass_Storge_WR));
                // Freed in the finally block on every path, including an early return from inside
                // the retry loop.
                inpBuffer = Marshal.AllocHGlobal(size);
                try
                {
                    // fDeleteOld is false because the block is newly allocated and holds no
                    // earlier structure.
                    Marshal.StructureToPtr(scsi, inpBuffer, false);
                    for (int i = 0; i < RepeatCounts; i++)
                    {
                        // One block serves as both input and output, so the device's reply
                        // overwrites the request in place.
                        bool blSuccess = WIN32API.DeviceIoControl(Mass_Storage, Parameter, inpBuffer,
                           size, inpBuffer, size, out var count, IntPtr.Zero);
                        // A call that succeeds but reports zero bytes counts as a failed attempt.
                        if (blSuccess && count > 0)
                        {
                            // Buffer always marshals back as 262 bytes, so data is always 262
                            // bytes long.
                            Mass_Storge_WR structRam = (Mass_Storge_WR)Marshal.PtrToStructure(inpBuffer, typeof(Mass_Storge_WR));
                            int length_temp = structRam.Buffer.Length;
                            data = new byte[length_temp];
                            Buffer.BlockCopy(structRam.Buffer, 0, data, 0, length_temp);
                            return true;
                        }
                        Thread.Sleep(10);
                    }
                    return false;
                }
                finally
                {
                    Marshal.FreeHGlobal(inpBuffer);
                }
            }
            catch (Exception)
            {
                data = new byte[0];
                return false;
            }
        }

        /// <summary>
        /// U盘读取socket数据
        /// </summary>
        /// <param name="readCount"></param>
        /// <param name="data"></param>
        /// <param name="timeout"></param>
        /// <param name="checkLength"></param>
        /// <param name="extraInfo"></param>
        /// <returns></returns>
        public bool DeviceRead_BULK_Ex(uint readCount, out byte[] data, int timeout = 6000, bool checkLength = true, byte[] extraInfo = null)
        {
            data = new byte[0];
            return false;
        }
        /// <summary>
        /// U盘写入数据至设备
        /// </summary>
        /// <param name="writebuffer"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool DeviceWrite_BULK(byte[] writebuffer, int timeout = 5000)
        {
            try
            {
                // writebuffer[0..1] become command block bytes 6-7, writebuffer[2..5] become bytes
                // 8-11, and bytes 12-15 stay zero. A writebuffer shorter than 6 bytes throws here,
                // and the method returns false.
                byte[] orderInfo = new byte[4];
                Buffer.BlockCopy(writebuffer, 2, orderInfo, 0, orderInfo.Length);
                // TransferOffset is computed the same way as in DeviceRead_BULK: 60 in a 64-bit
                // process and 48 in a 32-bit one.
                int magnification = IntPtr.Size;
                // DataDirect 0 marks a host-to-device transfer of the full 262-byte data area.
                Mass_Storge_WR scsiCmd = new Mass_Storge_WR
                {
                    eFAT =
                    {
                        Length = (ushort)Marshal.SizeOf(typeof(Mass_Storge_Ram_Disk)),
                        HandleLength = 16,
                        DataDirect = 0,
                        TransferLength = 0x106,
                        TimeOut = 600,
                        TransferOffset = magnification == 8
                            ? new IntPtr(Marshal.SizeOf(typeof(Mass_Storge_WR)) - (262 + 6))
                            : new IntPtr(Marshal.SizeOf(typeof(Mass_Storge_WR)) - (262 + 6 - 4)),
                        Handle = new byte[]
                        {
                           MassStorageCommand[0],MassStorageCommand[1],MassStorageCommand[2],MassStorageCommand[3],MassStorageCommand[4],
                           0x00,writebuffer[0],writebuffer[1], orderInfo[0],orderInfo[1],orderInfo[2],orderInfo[3],0x00,0x00,0x00,0x00
                        }
                    }
                };
                // The caller's bytes come first and the rest stays 0xFF, so a 10-byte writebuffer
                // leaves bytes 10-261 as 0xFF. A writebuffer longer than 262 bytes makes the copy
                // throw, and the method returns false.
                byte[] data = Enumerable.Repeat((byte)0xFF, 262).ToArray();
                Buffer.BlockCopy(writebuffer, 0, data, 0, writebuffer.Length);
                scsiCmd.Buffer = data;
                IntPtr inpBuffer = IntPtr.Zero;
                int size = Marshal.SizeOf(typeof(Mass_Storge_WR));
                inpBuffer = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.StructureToPtr(scsiCmd, inpBuffer, false);
                    for (int i = 0; i < RepeatCounts; i++)
                    {
                        // Only success and a nonzero byte count are checked. The block returned by
                        // the device is not read back.
                        bool blSuccess = WIN32API.DeviceIoControl(Mass_Storage, Parameter,
                            inpBuffer, size, inpBuffer, size, out var count, IntPtr.Zero);
                        if (blSuccess && count > 0)
                        {
                            return true;
                        }
                        Thread.Sleep(10);
                    }
                    return false;
                }
                finally
                {
                    Marshal.FreeHGlobal(inpBuffer);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断设备处于下载小机芯固件模式
        /// </summary>
        /// <returns></returns>
        public bool Setup_Download_Flag()
        {
            return true;
        }

        /// <summary>
        /// 退出下载小机芯固件模式
        /// </summary>
        /// <returns></returns>
        public bool Cancel_Download_Flag()
        {
            return true;
        }


        /// <summary>
        /// 获取设备固件的版本号
        /// </summary>
        /// <returns></returns>
        public int GetFirmwareVersion()
        {
            return -1;
        }

        private unsafe Tuple<bool, int> GetPhysicalDriveNumber(string disk)
        {
            // sdn lives on the stack, so its address can be passed as the output buffer without
            // pinning.
            STORAGE_DEVICE_NUMBER sdn;
            // Opens the letter's volume with share mode 0, so this open can fail while another
            // handle to the same volume is open.
            IntPtr drive = WIN32API.CreateFile(@"\\.\" + disk + ":", WIN32API.GENERIC_READ | WIN32API.GENERIC_WRITE,
                 0, IntPtr.Zero, WIN32API.OPEN_EXISTING, FILE_FLAG_NO_BUFFERING, IntPtr.Zero);
            // On a failed open the tuple is (false, 0), and callers check Item1 before they use
            // the number.
            if (drive.ToInt32() == -1)
            {
                WIN32API.CloseHandle(drive);
                return Tuple.Create<bool, int>(false, 0);
            }
            IntPtr inBuffer = new IntPtr(&sdn);
            int bytesReturned = Marshal.SizeOf(typeof(STORAGE_DEVICE_NUMBER));
            int numBytesReturned;
            bool result = WIN32API.DeviceIoControl(drive, IOCTL_STORAGE_GET_DEVICE_NUMBER, IntPtr.Zero, 0, inBuffer,
                bytesReturned, out numBytesReturned, IntPtr.Zero);
            WIN32API.CloseHandle(drive);
            // If DeviceIoControl fails, Item1 is false and the returned number is not meaningful.
            return Tuple.Create<bool, int>(result, sdn.DeviceNumber);
        }

    }
}
