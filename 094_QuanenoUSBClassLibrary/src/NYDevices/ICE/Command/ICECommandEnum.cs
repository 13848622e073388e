/*
 * Enumerations for the ICE command layer: LCD memory size choices, OCD RAM address codes, and the
 * Q_LINK power type. Each enum carries the raw numbers sent to or read from the device, so a
 * renamed member is harmless but a changed value is not.
 */
namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    /// <summary>
    /// LCD 記憶體大小種類
    /// </summary>
    public enum LcdMemorySize
    {
        /// <summary>
        /// Unknown is -1 and the sizes count up from 0, so Bytes24 is 1 and Bytes96 is 5. A default
        /// LcdMemorySize is Bytes12, not Unknown.
        /// </summary>
        Unknown = -1,
        Bytes12 = 0,
        Bytes24,
        Bytes40,
        Bytes60,
        Bytes84,
        Bytes96
    }

    /// <summary>
    /// Codes start at 0x8, and codes below that have no name here. T_PAGE_30 and STACK_DATA share
    /// 0x28, so they are interchangeable, and a switch cannot list both as case labels.
    /// </summary>
    public enum OCD_RAM_ADDRESS
    {
        /// <summary>
        /// 目前Index
        /// </summary>
        R_PAGE_LOW = 0x8,

        /// <summary>
        /// 目前Index
        /// </summary>
        R_PAGE_HIGH = 0x9,

        /// <summary>
        /// Each bank takes six consecutive codes, one for each 16-byte range from 0x20 to 0x7F, so
        /// bank n starts at 0xA plus 6n. For example, bank 2 gives 0xA + 12 = 0x16.
        /// </summary>
        RAM_BANK0_20_2F = 0xA,
        RAM_BANK0_30_3F = 0xB,
        RAM_BANK0_40_4F = 0xC,
        RAM_BANK0_50_5F = 0xD,
        RAM_BANK0_60_6F = 0xE,
        RAM_BANK0_70_7F = 0xF,
        RAM_BANK1_20_2F = 0x10,
        RAM_BANK1_30_3F = 0x11,
        RAM_BANK1_40_4F = 0x12,
        RAM_BANK1_50_5F = 0x13,
        RAM_BANK1_60_6F = 0x14,
        RAM_BANK1_70_7F = 0x15,
        RAM_BANK2_20_2F = 0x16,
        RAM_BANK2_30_3F = 0x17,
        RAM_BANK2_40_4F = 0x18,
        RAM_BANK2_50_5F = 0x19,
        RAM_BANK2_60_6F = 0x1A,
        RAM_BANK2_70_7F = 0x1B,
        RAM_BANK3_20_2F = 0x1C,
        RAM_BANK3_30_3F = 0x1D,
        RAM_BANK3_40_4F = 0x1E,
        RAM_BANK3_50_5F = 0x1F,
        RAM_BANK3_60_6F = 0x20,
        RAM_BANK3_70_7F = 0x21,

        /// <summary>
        /// 目前Flash
        /// </summary>
        F_PAGE = 0x22,

        /// <summary>
        /// Stackpoint
        /// </summary>
        S_PAGE_LOW = 0x23,

        /// <summary>
        /// Stackpoint
        /// </summary>
        S_PAGE_HIGH = 0x24,

        /// <summary>
        /// 32 Bytes
        /// </summary>
        T_PAGE_00 = 0x25,

        /// <summary>
        /// 32 Bytes
        /// </summary>
        T_PAGE_10 = 0x26,

        /// <summary>
        /// 32 Bytes
        /// </summary>
        T_PAGE_20 = 0x27,

        /// <summary>
        /// 16 Bytes
        /// </summary>
        T_PAGE_30 = 0x28,

        /// <summary>
        /// 16 Bytes
        /// </summary>
        STACK_DATA = 0x28,

        /// <summary>
        /// 512 Bytes
        /// </summary>
        T_PAGE_40 = 0x29,

        /// <summary>
        /// 512 Bytes
        /// </summary>
        T_PAGE_50 = 0x2A,

        /// <summary>
        /// 512 Bytes
        /// </summary>
        T_PAGE_60 = 0x2B,

        /// <summary>
        /// 512 Bytes
        /// </summary>
        T_PAGE_70 = 0x2C,

        /// <summary>
        /// There are sixteen EEPROM codes, one for each 0x10 step, so EEPROM_X0 equals 0x2D + X.
        /// For example, EEPROM_A0 is 0x2D + 10 = 0x37.
        /// </summary>
        EEPROM_00 = 0x2D,
        EEPROM_10 = 0x2E,
        EEPROM_20 = 0x2F,
        EEPROM_30 = 0x30,
        EEPROM_40 = 0x31,
        EEPROM_50 = 0x32,
        EEPROM_60 = 0x33,
        EEPROM_70 = 0x34,
        EEPROM_80 = 0x35,
        EEPROM_90 = 0x36,
        EEPROM_A0 = 0x37,
        EEPROM_B0 = 0x38,
        EEPROM_C0 = 0x39,
        EEPROM_D0 = 0x3A,
        EEPROM_E0 = 0x3B,
        EEPROM_F0 = 0x3C,

        /// <summary>
        /// MISC follows EEPROM_F0 as the highest code.
        /// </summary>
        MISC = 0x3D
    }

    /// <summary>
    /// UNKNOWN is -1, so a default value of this enum is INTERNAL, not UNKNOWN.
    /// </summary>
    public enum Q_LINK_POWER_TYPE
    {
        INTERNAL,
        EXTERNAL,
        UNKNOWN = -1
    }
}
