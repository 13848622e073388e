using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Holds the boot header of the serial flash and the layout derived from it: boot code at 0,
    /// execute-in-place block after the boot area, data after that, code at the top of the flash.
    /// </summary>
    class SPIFlashInfo
    {
        public const int ID = 0x4953A26C;
        public const int CODE_SIZE = 0x00020000;
        public const int BOOT_SIZE = 0x00000400;
        /// <summary>
        /// The header fields sit in the last bytes of the BOOT_SIZE area, each stored as a
        /// little-endian 32-bit value.
        /// </summary>
        public const int OFFSET_OF_XIP_START_ADDRESS = 1012;
        public const int OFFSET_OF_XIP_LENGTH = 1008;
        public const int OFFSET_OF_DATA_START_ADDRESS = 1020;
        public const int OFFSET_OF_DATA_LENGTH = 1016;
        public const int OFFSET_OF_CODE_START_ADDRESS = 1004;
        public const int OFFSET_OF_CODE_LENGTH = 1000;
        public const int OFFSET_OF_ID = 996;
        public const int OFFSET_OF_SPI_DATA_FEATURE = 991;
        public const int OFFSET_OF_XIP_FEATURE = 988;

        public const int ALIGNMENT = 4096;

        /// <summary>
        /// SPI Flash Size
        /// </summary>
        public int Size { get; private set; }

        /// <summary>
        /// Quaneno Format Or Not
        /// </summary>
        public bool IsQuanenoFormat { get; private set; }

        /// <summary>
        /// Erase Size
        /// </summary>
        public int EraseSize
        {
            get { return 0x00010000; }
        }

        public int Alignment { get { return ALIGNMENT; } }

        /// <summary>
        /// Code Address = Size - CODE_SIZE
        /// </summary>
        public int Code_Address
        {
            // The code block takes the last CODE_SIZE bytes of the flash, e.g. a 0x100000 flash
            // gives 0x000E0000.
            get { return Size - CODE_SIZE; }
        }

        /// <summary>
        /// Code Length
        /// </summary>
        public int Code_Length { get; private set; }
        /// <summary>
        /// Boot Code Address
        /// </summary>
        public int Boot_Code_Address
        {
            get { return 0x00000000; }
        }
        /// <summary>
        /// XIP Address Padding
        /// </summary>
        public int XIP_Address
        {
            // The execute-in-place block starts right after the boot area, at 0x400.
            get { return BOOT_SIZE; }
        }
        /// <summary>
        /// XIP Length
        /// </summary>
        public int XIP_Length { get; private set; }
        /// <summary>
        /// Data Length
        /// </summary>
        public int Data_Length { get; private set; }

        /// <summary>
        /// Boot Code
        /// </summary>
        public byte[] Boot { get; set; }

        /// <summary>
        /// XIP Speed
        /// </summary>
        /// <param name="boot"></param>
        /// <returns></returns>
        public static int XIPFeature(byte[] boot)
        {
            // Reads three bytes, so the top byte of the result is always zero.
            return ConvertSubArrayToInt(boot, OFFSET_OF_XIP_FEATURE, 3);
        }

        /// <summary>
        /// SPI Data Speed
        /// </summary>
        /// <param name="boot"></param>
        /// <returns></returns>
        public static int SPIDataFeature(byte[] boot)
        {
            return ConvertSubArrayToInt(boot, OFFSET_OF_SPI_DATA_FEATURE, 3);
        }

        public static int ConvertSubArrayToInt(byte[] data, int index, int length)
        {
            // invalid;
            if (data != null && data.Length < (index + length)) return -1;

            // The buffer is at least four bytes so ToInt32 always has enough input; bytes beyond
            // length stay zero.
            var newArray = new byte[Math.Max(length, sizeof(int))];
            Array.Copy(data, index, newArray, 0, length);

            return BitConverter.ToInt32(newArray, 0);
        }

        /// <summary>
        /// 総ROM容量の空き容量を超えるか
        /// </summary>
        /// <param name="xipLength"></param>
        /// <param name="dataLength"></param>
        /// <returns></returns>
        public bool IsOverRomSize(int xipLength, int dataLength)
        {
            // The execute-in-place length is rounded up to 4 KB before data is placed after it,
            // e.g. 5000 becomes 8192, and adding 0x400 puts data at 0x2400.
            var xipLengthWithPadding = XIP_Address + GetAlignment(xipLength);
            // Equality with Code_Address already counts as over, so data may not end exactly where
            // the code block begins.
            return (xipLengthWithPadding + dataLength) >= Code_Address;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="boot"></param>
        /// <param name="size"></param>
        public void InitializeInfo(byte[] boot, int size)
        {
            Size = size;
            // Needs at least OFFSET_OF_ID + 4 bytes in boot, or ToInt32 throws.
            var id = BitConverter.ToInt32(boot, OFFSET_OF_ID);
            IsQuanenoFormat = ID == id;

            if (IsQuanenoFormat)
            {
                // Keeps the caller's array itself, so the Set_ methods below write into that same
                // buffer.
                Boot = boot;
                Code_Length = BitConverter.ToInt32(boot, OFFSET_OF_CODE_LENGTH);
                XIP_Length = BitConverter.ToInt32(boot, OFFSET_OF_XIP_LENGTH);
                Data_Length = BitConverter.ToInt32(boot, OFFSET_OF_DATA_LENGTH);
                Data_Address = BitConverter.ToInt32(boot, OFFSET_OF_DATA_START_ADDRESS);
            }
            else
            {
                // XIPを配置しないので、Dataの位置はBOOTサイズ
                // DATAが存在していてもアドレス及び長さは無視する
                Boot = new byte[0];
                Code_Length = 0;
                XIP_Length = 0;
                Data_Length = 0;
                // Set_ methods need a full header; after this branch Boot is empty and SetInfo
                // would throw.
                Data_Address = BOOT_SIZE;
            }
        }

        /// <summary>
        /// 再配置
        /// </summary>
        public void ReLocate(int xipLengt)
        {
            // Checks the stored XIP_Length but uses the argument for the size; with a length of
            // 5000 data moves to GetAlignment(6024) = 8192.
            Data_Address = (XIP_Length > 0) ? GetAlignment(xipLengt + XIP_Address) : BOOT_SIZE;
        }

        /// <summary>
        /// Set Code Length
        /// </summary>
        public void Set_CodeLength(int value)
        {
            SetInfo(value, OFFSET_OF_CODE_LENGTH);
        }

        /// <summary>
        /// Set Code Start Address
        /// </summary>
        public void Set_Code_Address()
        {
            SetInfo(Code_Address, OFFSET_OF_CODE_START_ADDRESS);
        }

        /// <summary>
        /// Set XIP Start Address
        /// </summary>
        public void Set_XIP_Address()
        {
            // An address of 0 marks that there is no execute-in-place block.
            int address = (XIP_Length > 0) ? XIP_Address : 0;
            SetInfo(address, OFFSET_OF_XIP_START_ADDRESS);
        }

        /// <summary>
        /// Set XIP Length
        /// </summary>
        /// <param name="value"></param>
        public void Set_XIP_Length(int value)
        {
            SetInfo(value, OFFSET_OF_XIP_LENGTH);
        }

        /// <summary>
        /// Set Data Length
        /// </summary>
        /// <param name="value"></param>
        public void Set_Data_Length(int value)
        {
            SetInfo(value, OFFSET_OF_DATA_LENGTH);
        }

        /// <summary>
        /// Set Data Start Address
        /// </summary>
        public void Set_Data_Address()
        {
            SetInfo(Data_Address, OFFSET_OF_DATA_START_ADDRESS);
        }

        /// <summary>
        /// Set Quaneno ID
        /// </summary>
        public void Set_ID()
        {
            SetInfo(ID, OFFSET_OF_ID);
        }

        /// <summary>
        /// Set Info
        /// </summary>
        /// <param name="value"></param>
        /// <param name="offset"></param>
        public void SetInfo(int value, int offset)
        {
            // Stored little-endian to match how InitializeInfo reads fields with
            // BitConverter.ToInt32.
            Boot[offset] = (byte)(value & 0xFF);
            Boot[offset + 1] = (byte)((value >> 8) & 0xFF);
            Boot[offset + 2] = (byte)((value >> 16) & 0xFF);
            Boot[offset + 3] = (byte)((value >> 24) & 0xFF);
        }

        /// <summary>
        /// Get Alignment
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int GetAlignment(int value)
        {
            // Rounds up to the next multiple of 4096: 0 stays 0, 4096 stays 4096, 4097 becomes
            // 8192.
            return (value / ALIGNMENT + ((value % ALIGNMENT > 0) ? 1 : 0)) * ALIGNMENT;
        }

        /// <summary>
        /// With XIP Address Padding
        /// </summary>
        public int Data_Address { get; private set; } = BOOT_SIZE;
    }
}
