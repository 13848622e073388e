/*
 * Holds the command opcodes, sub-codes, reply codes and chip-type numbers that the FDB command
 * classes place in their six-byte frames. The constants are declared int but fit in a byte, which
 * lets them appear in byte array initializers; a value above 0xFF would no longer compile there.
 */
namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    class CSIFDBConstants
    {

        public const int READ = 0x00;

        public const int WRITE = 0x01;
        public const int READ_ACK = 0x02;
        public const int ERASE_MSG = 0x03;
        public const int SECT_ERASE = 0x04;
        public const int READ_FLASH = 0x05;
        public const int CHIP_ID = 0x06;
        public const int LED = 0x07;
        public const int RESET = 0x08;
        public const int UPDATE_FIRMWARE = 0x09;
        public const int ERASE_SECTOR = 0x0a;
        public const int FLASH_MARK = 0x0b;

        /// <summary>
        /// Filler value for unused frame bytes; the command classes write the same 0xff as a
        /// literal.
        /// </summary>
        public const int DONT_CARE = 0xff;//任意
        public const int DONT_CARE_REVERSE = 0x00;
        public const int SERIAL_FLASH_ERASE = 0x0c;     //串口擦除FLASH
        public const int PROGRAM_SPI_DATA = 0x0d;
        public const int READ_SPI_DATA = 0x0e;
        public const int SPI_SECTOR_ERASE = 0x11;       //SPI FLASH 扇区擦除
        public const int READ_SPI_ID = 0x13;
        public const int SPI_QE_MODE = 0X31;

        public const int NX1_PROGRAM_SPI_DATA = 0x16;
        public const int NX1_READ_SPI_DATA = 0x17;
        public const int NX1_SPI_ERASE = 0x18;
        public const int NX1_READ_SPI_ID = 0x14;
        public const int NX1_RESET_EV_CHIP = 0x19;


        public const int LED_OFF = 0x01;
        public const int LED_ON = 0x02;

        public const int LED_CLEAN = 0x05;
        public const byte SET_ENABLE = 0x01;
        public const byte SET_DISABLE = 0x00;
        /// <summary>
        /// Reply byte that EraseAll treats as failure.
        /// </summary>
        public const int ERROR_CHIP = 0x55;

        //芯片ID
        public const int NY7P0 = 0x71;

        public const int NY5P0 = 0x50;
        public const int NY5P1 = 0x51;

        public const int NY4P0 = 0x40;
        public const int NY4P1 = 0x41;
        public const int NY4P2 = 0x11;
        /// <summary>
        /// NY4P3 and NY2P1 share 0x10, as do NY3P1 and NY1P0 at 0x12, so one switch cannot use both
        /// names of a pair as case labels.
        /// </summary>
        public const int NY4P3 = 0x10;

        public const int NY3P0 = 0x30;
        public const int NY3P1 = 0x12;

        public const int NY2P0 = 0x20;
        public const int NY2P1 = 0x10;

        public const int NY1P0 = 0x12;
    }
}
