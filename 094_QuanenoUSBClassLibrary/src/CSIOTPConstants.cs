using System.Linq;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Command codes sent to the CSI OTP writer. The SPI values are mixed hex and decimal, but they
    /// form the sequence 43 to 49.
    /// </summary>
    class CSIOTPConstants
    {
        public const int LED_CLEAR = 0;
        public const int LED_OK = 1;
        public const int LED_FAIL = 2;

        // CSI-Writer Command arguments
        public const int UPGRADE_FIRMWARE = 13; // Upgrade CSIOTP-Writer's firmware
        // 2. OTP operations
        public const int ERASE_FLASH = 16; // Erase Main Flash
        public const int WRITE_FLASH = 17; // Program Main Flash and option memory
        public const int READ_FLASH = 18; // Read Main Flash and option memory
        public const int READ_CHIP_ID = 19; // Read chip ID
        public const int BLANKING_FIRMWARE = 20; // Firmware Blank check
        public const int PROGRAM = 21; // Program 
        public const int VERIFY_FIRMWARE = 22; // Firmware verify
        public const int WRITE_TRIM_FLASH = 23; // Write trim option
        public const int WRITE_CONFIG = 24; // Write the configuration
        public const int READ_TRIM_FLASH = 25; // Read trim option
        public const int PROTECT = 26; // Protect
        public const int WRITE_TRIM_CHIP = 27; // Write trim code to IC
        public const int READ_CONFIG = 28;  // Read the configuration
        public const int LED = 29;  // Operation OTP-Writer's LED
        public const int ERASE_CONFIG = 30; // Erase Configuration memory
        /// <summary>
        /// These values are only shown as protocol codes here; the device defines what each one
        /// means.
        /// </summary>
        public const int FPGA_VERSION = 31; // FPGA Verion data from file or itself
        public const int SOFTWARE_LINK = 32;     // Confirm another USB device
        public const int READ_CONTENT = 33; // Read device contient
        public const int PROGRAM_ROLLING_CODE = 34; // Programming ROLLING CODE 
        public const int SELECT_KEY_LOCK_UNLOCK = 36; // Selecting key enable and key disable
        public const int OTP_DATA_CHECKSUM = 37; // OTP-Writer pseudo-bin firmware check sum
        public const int UPLOAD_OTP_DATA = 38; // Upload OTP-Writer data
        public const int RESTORE_WRITING_TIMES = 40; // Restore OTP-Writer writing times
        public const int LONG_OTP_DATA_CHECKSUM = 41; //Long OTP-Writer pseudo-bin firmware check sum
        public const int LONG_UPLOAD_OTP_DATA = 42; // Long Upload OTP-Writer data
        public const int BUZZER_SELECT = 51; //BUZZER select

        //SPI commands
        public const int SPI_GET_ID = 0x2B;
        public const int SPI_BULK_ERASE = 0x2C;
        public const int SPI_SECTOR_ERASE = 45;
        public const int SPI_PROGRAM = 46;
        public const int SPI_VERIFY = 47;
        public const int SPI_PROGRAM_CONFIG = 48;
        public const int SPI_BLANKCHECK = 0x31;
        
        // FPGA commands
        public const int ERASE_FPGA = 80; // Erase Main Flash
        public const int FPGA_PROGRAM = 81; // Program Main Flash 
        public const int READ_FPGA_FIRMWARE = 82; // Read Main Flash
        public const int FPGA_CONFIG = 83; // Program Main Flash 
        public const int ERASE_FIRMWARE = 84; // Erase firmware

        public const int BLANKING_HARDWARE = 112;
        public const int READ_CHECKSUM = 113;

        public const int CONFIRM_FIRMWARE = 119;

        public const int EX_SERIAL_FLASH_READ = 0x63;
        public const int EX_SERIAL_FLASH_ERASE = 0x64;
        public const int EX_SERIAL_FLASH_PROGRAM = 0x65;

        public CSIOTPConstants() { }
    }
}
