namespace NxpWriter.Domain
{
    /// <summary>
    /// Byte command codes for OTP operations, stored as int; the order of values does not follow
    /// the numbers.
    /// </summary>
    internal enum OtpCommandSet : int
    {
        OTP_CMD_ID       = 0x02,   ///< Readout OTP-ID
        OTP_CMD_PROG     = 0x48,   ///< Write OTP
        OTP_CMD_READ     = 0xC8,   ///< Read OTP
        OTP_CMD_TRIM_IHRC= 0x05,   ///< IHRC Trim
        OTP_CMD_TRIM_ILRC= 0x06,   ///< ILRC Trim
        OTP_CMD_BLANK_CHK= 0x07,   ///< Blank check
        OTP_CMD_RESET    = 0x99,   ///< OTP Reset
    }
}
