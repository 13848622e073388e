/*
 * Parses an Intel Hex firmware image into a 32 KB memory image and writes it to a USB device
 * through vendor control requests passed to the driver with DeviceIoControl. DownloadFirmware runs
 * the whole sequence in order: LoadHexData fills pszCodeBuffer and iCodeBytes, then the device
 * gets a start request, an init request, erases of all 256 flash pages, page programming in 8-byte
 * chunks and a reset, and finally the three pipes are reset. Each request opens and closes its own
 * handle on the control path, so no handle outlives a call. An optional IProgressHandler receives
 * percentages from 2 to 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.USBClassBase
{
    internal class NYFirmwareDownloader
    {
        /// <summary>
        /// 256 pages of 128 bytes give exactly FlashTotalSize (256 × 128 = 32768), which is the
        /// page count DownloadFirmware erases.
        /// </summary>
        private const int FlashPageSize = 128;
        private const int FlashTotalSize = 32 * 1024;

        private byte[] pszCodeBuffer;
        private byte[] pszCmpBuffer;
        /// <summary>
        /// One past the highest byte address written by any data record, so the number of bytes
        /// counted from address 0 that need programming.
        /// </summary>
        private int iCodeBytes = 0;

        public NYFirmwareDownloader(string controlPath)
        {
            Path_Control = controlPath;
        }

        /// <summary>
        /// Each pipe path below is this control path with a backslash and a pipe suffix appended.
        /// </summary>
        public string Path_Control { get; set; }
        public string Path_BulkWrite
        {
            get { return Path_Control + "\\PIPE01"; }
        }

        public string Path_BulkRead
        {
            get { return Path_Control + "\\PIPE00"; }
        }

        public string Path_Interrupt
        {
            get { return Path_Control + "\\PIPE02"; }
        }
        /// <summary>
        /// 下载固件
        /// </summary>
        /// <param name="FirmWare">固件文件，内容为文本格式的Intel Hex文件</param>
        /// <returns>成功返回True</returns>
        public bool DownloadFirmware(byte[] FirmWare, IProgressHandler handle = null)
        {
            // Null or empty input fails before any USB traffic takes place.
            if (FirmWare == null || FirmWare.Length == 0) { return false; }
            LoadHexData(FirmWare);
            handle?.ProgressChange(2);
            handle?.ProgressChange(4);
            handle?.ProgressChange(6);
            // Each device step returns false on its first failure and nothing is retried, so a
            // failed run can leave flash partly erased or programmed.
            if (!USB_Start()) { return false; }
            handle?.ProgressChange(8);
            if (!USB_Init()) { return false; }
            handle?.ProgressChange(10);
            int pages = 256;

            // Erasing covers the whole 32 KB regardless of image size, and progress moves from 10
            // to 50 as it goes.
            for (int i = 0; i < pages; i++)
            {
                if (!USB_ErasePage((ushort)(i * FlashPageSize))) { return false; }
                handle?.ProgressChange((40 * i / pages) + 10);
            }
            handle?.ProgressChange(50);
            int datapages;
            // Rounds up by whole pages, capped at 256 so reads stay inside the buffer. Example:
            // iCodeBytes 300 gives 300 / 128 + 1 = 3 pages (bytes 0–383); iCodeBytes 32768 gives
            // 257, capped to 256.
            datapages = Math.Min((int)(iCodeBytes / FlashPageSize + 1), pages);
            {
                for (int j = 0; j < datapages; j++)
                {
                    byte[] tempbuff = new byte[FlashPageSize];
                    for (int k = 0; k < FlashPageSize; k++)
                    {
                        // Bytes past the end of the image are still zero from LoadHexData, so the
                        // last page is padded with zeros.
                        tempbuff[k] = pszCodeBuffer[j * FlashPageSize + k];
                    }
                    if (!USB_Program((ushort)(j * FlashPageSize), tempbuff, FlashPageSize)) { return false; }
                    handle?.ProgressChange((48 * j / datapages) + 50);
                }
            }
            handle?.ProgressChange(98);
            if (!USB_Reset()) { return false; }
            if (!ResetAllPipe()) { return false; }
            handle?.ProgressChange(100);
            return true;
        }

        private void LoadHexData(byte[] data)
        {
            pszCodeBuffer = new byte[FlashTotalSize];
            pszCmpBuffer = new byte[FlashTotalSize];
            for (int i = 0; i < FlashTotalSize; i++)
            {
                pszCodeBuffer[i] = 0;
                pszCmpBuffer[i] = 0;
            }
            List<byte[]> oStrs = new List<byte[]>();
            List<byte> oList = new List<byte>();
            for (int i = 0; i < data.Length; i++)
            {
                // Lines are split on CR LF pairs or a lone LF, and an empty line yields an
                // empty array.
                if ((data[i] == 0x0d && i + 1 < data.Length && data[i + 1] == 0x0a) || data[i] == 0x0a)
                {
                    // Skips the LF of a CR LF pair so it does not end a second, empty line.
                    if (data[i] == 0x0d) { i++; }
                    oStrs.Add(oList.ToArray());
                    oList.Clear();
                }
                else
                {
                    oList.Add(data[i]);
                }
            }
            // Keeps a last line that has no line terminator.
            if (oList.Count > 0)
            {
                oStrs.Add(oList.ToArray());
            }
            foreach (byte[] one in oStrs)
            {
                // Only data records (type 00) starting with ':' are read. The address is the
                // 16-bit field only, and each data record's bytes are written to that address.
                if (one.Length > 8 && one[0] == 0x3a && one[7] == 0x30 && one[8] == 0x30)
                {
                    // Non-hex characters make Int32.Parse throw, and a line shorter than its byte
                    // count, or an address plus count beyond 32768, throws an index error.
                    int curCnt = Int32.Parse(new string(new char[] { (char)one[1], (char)one[2] }), System.Globalization.NumberStyles.HexNumber);
                    int curAddr = Int32.Parse(new string(new char[] { (char)one[3], (char)one[4], (char)one[5], (char)one[6] }), System.Globalization.NumberStyles.HexNumber);
                    for (int i = 0; i < curCnt; i++)
                    {
                        byte b = (byte)Int32.Parse(new string(new char[] { (char)one[9 + i * 2], (char)one[9 + i * 2 + 1] }), System.Globalization.NumberStyles.HexNumber);
                        pszCodeBuffer[curAddr + i] = b;
                    }
                    if (curAddr + curCnt > iCodeBytes) { iCodeBytes = curAddr + curCnt; }
                }
            }
        }

        private bool USB_Start()
        {
            uint BytesReturn = 0;
            byte[] data = new byte[1];
            // Every request here uses bmRequestType 0x41, which by the USB standard is a
            // host-to-device vendor request to an interface, and sends one zero data byte.
            return IUSB_SystemRequestType((byte)0x41, (byte)0xA5, 0x00, 0x00, 1, ref data, ref BytesReturn);
        }
        private bool USB_Init()
        {
            uint BytesReturn = 0;
            byte[] data = new byte[1];
            return IUSB_SystemRequestType((byte)0x41, (byte)0xAA, 0x00, 0x00, 1, ref data, ref BytesReturn);
        }
        private bool USB_ErasePage(ushort pageaddr)
        {
            uint BytesReturn = 0;
            byte[] data = new byte[1];
            // The page's byte address goes in wValue. Example: page 2 sends 256.
            return IUSB_SystemRequestType((byte)0x41, (byte)0xA7, pageaddr, 0x00, 1, ref data, ref BytesReturn);
        }
        private bool USB_Program(ushort addr, byte[] pb, ushort bytes)
        {
            bool bReturn = false;
            uint ReturnBytes = 0;
            // For the usual 128 bytes this sends 16 requests at addr, addr+8 … addr+120; the chunk
            // at 120 has exactly 8 bytes left and goes through the else branch, still sending 8
            // bytes.
            for (int i = 0; i < bytes; i += 8)
            {
                if (bytes - i > 8)
                {
                    byte[] data = new byte[8];
                    for (int j = 0; j < 8; j++)
                    {
                        data[j] = pb[i + j];
                    }
                    // The chunk length is sent in both wIndex and wLength, and the target address
                    // advances by i.
                    bReturn = this.IUSB_SystemRequestType((byte)0x41, (byte)0xA8, (ushort)(addr + i), 8, 8, ref data, ref ReturnBytes);
                }
                else
                {
                    int needtoget = bytes - i;
                    byte[] data = new byte[bytes];
                    for (int j = 0; j < needtoget; j++)
                    {
                        data[j] = pb[i + j];
                    }
                    bReturn = this.IUSB_SystemRequestType((byte)0x41, (byte)0xA8, (ushort)(addr + i), (ushort)needtoget, (ushort)needtoget, ref data, ref ReturnBytes);
                }
                if (!bReturn)
                {
                    return false;
                }
            }
            return bReturn;
        }
        private bool USB_Reset()
        {
            uint BytesReturn = 0;
            byte[] data = new byte[1];
            return IUSB_SystemRequestType((byte)0x41, (byte)0xA9, 0x00, 0x00, 1, ref data, ref BytesReturn);
        }
        /// <summary>
        /// 复位管道
        /// </summary>
        private bool ResetAllPipe()
        {
            // Stops at the first pipe that fails to reset, so the later pipes are left untouched.
            return ResetPipe(Path_BulkWrite) && ResetPipe(Path_BulkRead) && ResetPipe(Path_Interrupt);

        }
        private bool ResetPipe(string path)
        {
            bool bReturn = false;
            IntPtr pipeHandle = USBKernel.CreateFile(path, true);
            // A handle that fails to open makes the reset report false without calling the driver.
            if (pipeHandle != IntPtr.Zero)
            {
                int bytesReturned = 0;
                bReturn = WIN32API.DeviceIoControl(pipeHandle, (int)Constants.IOCTL_INTUSB_RESET_PIPE, IntPtr.Zero, 0, IntPtr.Zero, 0, out bytesReturned, IntPtr.Zero);
                WIN32API.CloseHandle(pipeHandle);
            }
            return bReturn;
        }

        private unsafe bool IUSB_SystemRequestType(byte bmRequestType, byte bRequest, ushort wValue, ushort wIndex, ushort wLength, ref byte[] pcBuffer, ref uint pdwBytes)
        {
            bool bReturn = false;
            IntPtr controlHandle = USBKernel.CreateFile(Path_Control, true);
            if (controlHandle != IntPtr.Zero)
            {
                // The driver gets an 8-byte setup packet followed by wLength data bytes. Example:
                // a 1-byte request is sent as 9 bytes, from a 42-byte buffer.
                uint length = (ushort)(wLength + 8);
                byte[] tempBuffer = new byte[length + 33];
                for (int i = 0; i < tempBuffer.Length; i++)
                {
                    tempBuffer[i] = 0;
                }
                tempBuffer[0] = bmRequestType;
                tempBuffer[1] = bRequest;
                // wValue, wIndex and wLength are stored low byte first, as the USB setup packet
                // lays them out.
                tempBuffer[2] = (byte)(wValue & 0xFF);
                tempBuffer[3] = (byte)((wValue >> 8) & 0xFF);
                tempBuffer[4] = (byte)(wIndex & 0xFF);
                tempBuffer[5] = (byte)((wIndex >> 8) & 0xFF);
                tempBuffer[6] = (byte)(wLength & 0xFF);
                tempBuffer[7] = (byte)((wLength >> 8) & 0xFF);
                for (int i = 0; i < wLength; i++)
                {
                    tempBuffer[8 + i] = pcBuffer[i];
                }

                // Pinning keeps the array from moving while the driver reads it and writes back
                // into the same buffer, which serves as both input and output.
                fixed (byte* bpr = tempBuffer)
                {
                    IntPtr requestBuffer = new IntPtr(bpr);
                    int bytesReturned = 0;
                    bReturn = WIN32API.DeviceIoControl(
                            controlHandle,
                            (int)Constants.IOCTL_INTUSB_STD_REQUEST,
                            requestBuffer,
                            (int)length,
                            requestBuffer,
                            (int)length,
                            out bytesReturned,
                            IntPtr.Zero);
                }
                WIN32API.CloseHandle(controlHandle);
            }
            return bReturn;
        }

    }
}
