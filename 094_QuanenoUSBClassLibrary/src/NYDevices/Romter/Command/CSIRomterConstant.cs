/*
 * Holds the protocol numbers that CSIRomterCommand puts into its headers: opcodes, the five-byte
 * header size, packet sizes of 4096 bytes for writes and 65536 for reads, and the chip codes sent
 * in the header's last byte.
 */
namespace Quaneno.USBClassLibrary.NYDevices.Romter.Command
{
    internal class CSIRomterConstant
    {
        public const int MAX_PACKAGE_SIZE_WRITE = 4096;
        public const int MAX_PACKAGE_SIZE_READ = 65536;

        public const int READ = 0;
        public const int WRITE = 1;
        public const int READ_ACK = 2;
        public const int ERASE = 3;
        public const int FT_MSG_SIZE = 5;

        public const int RESET = 9;
        public const int CHIP_ID = 10;
        public const int PLAY = 11;
        public const int FIRMWARE_VERSION = 12;
        public const int UPGRADE_FIRMWARE = 13;
        public const int USB_RESET = 14;
        public const int STOP_Cmd = 17;
        public const int RUN_Cmd = 18;

        public const int SPI_ID = 19;
        public const int SPI_ERASE = 20;
        public const int SPI_SECTOR_ERASE = 21;
        public const int SPI_WRITE_SPI = 22;
        public const int SPI_READ_SPI = 23;

        /// <summary>
        /// DONT_CARE fills header bytes that a command does not use.
        /// </summary>
        public const int DONT_CARE = 0xff;
        public const int SPI_DONT_CARE = 0xF1;

        public const int NY7P0 = 0x70;
        public const int NY6P0 = 0x61;
        public const int NY5P0 = 0x50;
        public const int NY4P0 = 0x40;
        public const int NY3P0 = 0x30;
        public const int NY3P1 = 0x31;
        public const int NY2P0 = 0x20;

        /// <summary>
        /// Marker for "no chip detected"; while _chipID holds it, Run, WriteData and VerifyData
        /// refuse to transfer.
        /// </summary>
        public const int ERROR_CHIP = 0x55;


    }

}
