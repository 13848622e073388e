/*
 * ICE command bytes: bypass, programming, SPIFI and EV commands take 0 to 7, while firmware
 * control, read and write sit apart at 0xE1 to 0xE3.
 */
namespace NxpWriter.Domain
{
    internal enum IceCmd : byte
    {
        ENTER_BYPASS    = 0, 
        EXIT_BYPASS     = 1, 
        PROGRAM_SPI     = 2,
        PROGRAM_OTP     = 3,
        ENTER_SPIFI     = 4,
        EXIT_SPIFI      = 5,
        RESET_EV        = 6, 
        EV_BOOT_MODE    = 7,

        FIRMWARE_CTRL   = 0xE1, 
        FIRMWARE_READ   = 0xE2, 
        FIRMWARE_WRITE  = 0xE3, 
    }
}
