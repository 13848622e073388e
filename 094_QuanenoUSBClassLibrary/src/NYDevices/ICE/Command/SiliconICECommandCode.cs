/*
 * Holds the numeric codes that the ICE command classes put into their bulk packets: opcodes such
 * as GET_OPCODE, READ and CHECK_FPGA_BUSY, plus a chip ID and a register-read code for each chip.
 * In the commands shown, an opcode fills the first byte and a chip or register code can follow in
 * the second; for example, UploadFpga sends READ's value and then ICE3_UPLOAD_FPGA. Every value
 * fits in one byte, so these int constants convert implicitly inside byte array initializers.
 * Several names share a value, so the packet layout, not the value alone, decides which command is
 * meant.
 */
namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    internal class SiliconICECommandCode
    {
        public const int ZERO = 0x00;
        public const int PAUSE = 0x01;
        /// <summary>
        /// The SPI_PAGE_WRITE_* names reuse 0x01 to 0x04, the same values as PAUSE, RUN, READ_REG
        /// and STEP_INTO.
        /// </summary>
        public const int SPI_PAGE_WRITE_INIT = 0x01;
        public const int RUN = 0x02;
        public const int SPI_PAGE_WRITE_CONT = 0x02;
        public const int READ_REG = 0x03;
        public const int SPI_PAGE_WRITE_START = 0X03;
        public const int STEP_INTO = 0x04;
        public const int SPI_PAGE_WRITE_DIRECT = 0x04;
        public const int IDLE_DEVICE = 0x05;
        public const int ENABLED_BREAK_POINT = 0x06;
        public const int DISABLED_BREAK_POINT = 0x07;
        public const int WRITE = 0x08;
        public const int READ = 0x09;
        public const int RESET = 0x0A;
        public const int WRITE_REG = 0x0C;
        public const int GET_CHIP_STATUS = 0x0D;
        public const int GET_OPCODE = 0x0E;
        public const int GET_FIRMWARE_VERSION = 0x11;
        public const int IS_CHIP_HALT = 0x12;
        public const int READ_ID = 0x14;
        public const int GET_CPLD_VER = 0x15;
        public const int DOWNLOAD_START = 0x18;
        public const int DOWNLOAD_PART = 0x19;
        public const int DOWNLOAD_END = 0x1A;
        public const int DETECT_RESET = 0x1B;
        public const int CHANGE_FIRMWARE = 0x1C;
        public const int CHECK_FPGA_BUSY = 0x20;
        public const int GET_FPGA_VERSION = 0x21;
        public const int READ_NY9T_SENSOR_4BYTE = 0x22;
        public const int READ_NY9T_SENSOR_64BYTE = 0x23;
        public const int USB_RESET = 0x5E;

        /// <summary>
        /// DEVICE_ID and READ_REG_BYTES are both 0x60. ICE3_FPGA_UPDATE_ID, WRITE_REG_BYTES and
        /// CHIP_ID_NY6 are all 0x61. The NY9U class sends DEVICE_ID for firmware transfers and
        /// ICE3_FPGA_UPDATE_ID for FPGA transfers.
        /// </summary>
        public const int DEVICE_ID = 0x60;
        public const int READ_REG_BYTES = 0x60;
        public const int ICE3_FPGA_UPDATE_ID = 0x61;
        public const int WRITE_REG_BYTES = 0x61;

        /// <summary>
        /// Each chip has a CHIP_ID value and a REG value one higher (0x41/0x42 up to 0x93/0x94);
        /// its command class passes the REG value when it reads registers.
        /// </summary>
        public const int CHIP_ID_NY4 = 0x41;
        public const int REG_NY4 = 0x42;


        public const int SPI_READ = 0x50;
        public const int SPI_WRITE = 0x51;
        public const int CHIP_ID_NY5 = 0x51;
        public const int REG_NY5 = 0x52;
        public const int SPI_WRITE_EX = 0x52;
        public const int CHIP_ID_IXBEZO = 0x53;
        public const int REG_IXBEZO = 0x54;
        public const int SPI_GET_ID = 0x5a;
        public const int SPI_ERASE = 0x5b;
        public const int SPI_CAL_CHECKSUM = 0x5c;
        public const int CHIP_ID_NY6 = 0x61;
        public const int REG_NY6 = 0x62;
        public const int CHIP_ID_VALRATRA = 0x71;
        public const int REG_VALRATRA = 0x72;
        public const int CHIP_ID_NY8 = 0x81;
        public const int REG_NY8 = 0x82;
        public const int CHIP_ID_NY9T = 0x91;
        public const int REG_NY9T = 0x92;
        public const int CHIP_ID_NY9U = 0x93;
        public const int REG_NY9U = 0x94;

        public const int ICE3_UPLOAD_FPGA = 0xAE;
        public const int DONT_CARE = 0xff;
        /// <summary>
        /// This has the same value as CHECK_FPGA_BUSY, 0x20.
        /// </summary>
        public const int USB_IDEL_STATE = 0x20;
    }
}
