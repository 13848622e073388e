using System;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Represents what a device is occupied by.
    /// </summary>
    public enum OCCUPIED
    {
        /// <summary>
        /// These names match MessageCode members, so one can be mapped to the other by name;
        /// OCCUPIED_BY_RESET has no MessageCode counterpart.
        /// </summary>
        OCCUPIED_BY_DEBUG = 0,
        OCCUPIED_BY_FREERUN = 1,
        OCCUPIED_BY_DOWNLOAD = 2,
        OCCUPIED_BY_RESET = 3,
        OCCUPIED_BY_UPDATE_FW = 4,
        OCCUPIED_BY_CONNECTING = 5,
        /// <summary>
        /// Claimed by the Q-Writer on the writers it locks while in use; they have no MessageCode
        /// of their own, so the message reads as OCCUPIED_BY_DOWNLOAD.
        /// </summary>
        NY3_LINK_1 = 6,
        SMART_WRITER_C_1 = 7,
        /// <summary>
        /// Held by the MP3-Like tool while it writes an EV board, by CALVAVO while it lists its
        /// MCU writer, and by an in-system programming run; like the two above they read as
        /// OCCUPIED_BY_DOWNLOAD.
        /// </summary>
        FDB = 8,
        CALVAVO = 9,
        API_CALL = 10,
    }

    /// <summary>
    /// Represents the SPI flash action types.
    /// </summary>
    [Flags]
    public enum SPIFlashActionType : ulong
    {
        /// <summary>
        /// Flags enum: 0 means no action, and HasFlag(None) is always true.
        /// </summary>
        None = 0,
        /// <summary>
        /// All and Auto are flags of their own, not unions of the bits below; All = 1 does not
        /// include Download_Code or SPI_Data.
        /// </summary>
        All = 1,
        Auto = 2,
        Download_Code = 4,
        SPI_Data = 8,
        /// <summary>
        /// The SPI ISP modes the NX_Programmer writes a flash pack file in.
        /// </summary>
        SPI_ISP08_Mode = 16,
        SPI_2W_Mode = 32,
    }

    /// <summary>
    /// Represents the way a USB mass storage device is accessed.
    /// </summary>
    public enum UsbScsiMode
    {
        LogicalDisk = 0,
        PhysicalDrive = 1,

        // Names the tools use: each restates a member above and shares its value.
        Normalmode = LogicalDisk,
    }

    /// <summary>
    /// Represents the engineering test commands of the writer.
    /// </summary>
    public enum WriterEngineerCommandTable
    {
        /// <summary>
        /// The values are distinct command numbers, not bit flags, so they must not be OR-ed
        /// together.
        /// </summary>
        VddOutEnable = 0,
        VddOutDisable = 1,
        VppOutEnable = 2,
        VppOutDisable = 3,
        VppOutHigh = 4,
        VppOutLow = 5,
        DOTest = 6,
        DITest = 7,
        CLKTest = 8,
        ECIPass = 9,
        ECIBusy = 10,
        ECIFail = 11,
        ECIStart = 12,
        LEDPass = 13,
        LEDBusy = 14,
        LEDFail = 15,
        KeyTest = 16,
        BuzzerTest = 17,
        SystemReset = 18,
    }
}
