/*
 * Holds the integer command and message codes exchanged with the NY8 writer over USB. The trailing
 * notes give the direction: F->PC for messages from the device and PC->F for requests from the
 * host.
 */
namespace Quaneno.USBClassLibrary
{
    class NY8CSIOTPConstants
    {
        public const int FT_READ_MSG = 0; //	F->PC
        public const int FT_WRITE_MSG = 1; //  PC->F
        public const int FT_READ_ACK = 2; //  F-> PC
        public const int FT_OPERATION_MSG = 3;  //  F-> PC
        public const int FT_FIRMWARE_VERSION = 12; //  PC->F
        public const int FT_UPDATE_FIRMWARE = 32; //	PC->F
        public const int FT_USB_RESET = 14;  //  PC->F
        public const int Read_ChipID = 0x10;
        public const int Prog_Config_Cmd = 21;
        public const int Read_Config_Cmd= 22;
        public const int Prog_Security_Cmd = 23;
        public const int Read_Bindata_Cmd = 25;
        public const int Buzzer_Cmd = 35;
        public const int Key_Lock_Cmd = 36;
        /// <summary>
        /// Codes 37, 38 and 40 have the same names and values as the matching constants in
        /// CSIOTPConstants.
        /// </summary>
        public const int OTP_DATA_CHECKSUM = 37; // OTP-Writer pseudo-bin firmware check sum
        public const int UPLOAD_OTP_DATA = 38; // Upload OTP-Writer data
        public const int RESTORE_WRITING_TIMES = 40; // Restore OTP-Writer writing times
        public const int UPLOAD_EEPROM_DATA = 44;


        public const int START_OPERATION = 64;
        /// <summary>
        /// Written in decimal; the note gives the same code, 49, in hex.
        /// </summary>
        public const int Read_Mtp_Times_Cmd = 49;//0x31
        public const int UpdateCode = 91;
        public const int ChipType = 96;
        public const int Display_Cmd = 62;
        public const int Recovery_Write_Firmware = 17;
        public const int Recovery_Update_Firmware = 63;
    }
}
