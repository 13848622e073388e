using System.ComponentModel;

namespace Quaneno.USBClassLibrary.Core
{
    /// <summary>
    /// Represents the action modes on the IC chip.
    /// </summary>
    public enum ChipActionMode
    {
        [Description("None")]
        None = 0,
        /// <summary>
        /// The value is a bit set: 1 Blank Check, 2 Program, 4 Verify, 8 Protect, 16 Rolling Code,
        /// 32 Erase, 64 Check Protect, 128 Checksum Compare, 256 Verify Trim. For example A0 = 1 +
        /// 2 + 4 = 7.
        /// </summary>
        [Description("Blank Check + Program + Verify")]
        A0 = 7,
        /// <summary>
        /// 15 = A0 (7) + Protect (8).
        /// </summary>
        [Description("Blank Check + Program + Verify + Protect")]
        A1 = 15,
        [Description("Protect")]
        A2 = 8,
        [Description("Blank Check")]
        A3 = 1,
        [Description("Program")]
        A4 = 2,
        [Description("Verify")]
        A5 = 4,
        [Description("Program + Verify")]
        A6 = 6,
        [Description("Program + Verify + Protect")]
        A7 = 14,
        [Description("Program Rolling Code")]
        A8 = 16,
        [Description("Program Rolling Code + Protect")]
        A9 = 24,
        /// <summary>
        /// 38 = Erase (32) + Program (2) + Verify (4); Blank Check is left out, unlike AE = 39.
        /// </summary>
        [Description("Erase + Program + Verify")]
        AA = 38,
        [Description("Erase + Program + Verify + Protect")]
        AB = 46,
        [Description("Erase")]
        AC = 32,
        [Description("Erase + Blank Check")]
        AD = 33,
        [Description("Erase + Blank Check + Program + Verify")]
        AE = 39,
        [Description("Erase + Blank Check + Program + Verify + Protect")]
        AF = 47,
        [Description("Checksum Compare")]
        AG = 128,
        [Description("Check Protect")]
        AH = 64,
        /// <summary>
        /// 192 = Checksum Compare (128) + Check Protect (64).
        /// </summary>
        [Description("Checksum Compare + Check Protect")]
        AI = 192,
        [Description("Verify Trim")]
        AJ = 256,
        [Description("Set Rolling Code")]
        SetRollingCode = 512,

        // Names the tools use: each restates a member above and shares its value.
        RollingCode = A8,
    }

    /// <summary>
    /// Only two widths exist, byte or 16-bit word.
    /// </summary>
    internal enum DataMode
    {
        BYTE = 0,
        WORD = 1,

        // Names the tools use: each restates a member above and shares its value.
        _8B = BYTE,
    }

    /// <summary>
    /// Represents the action modes on the external memory.
    /// </summary>
    public enum ExternalMemoryActionMode
    {
        [Description("None")]
        None = 0,
        /// <summary>
        /// The bits here differ from ChipActionMode: 1 Erase, 2 Blank Check, 4 Program, 8 Verify.
        /// C0 = 2 + 4 + 8 = 14.
        /// </summary>
        [Description("Blank Check + Program + Verify")]
        C0 = 14,
        /// <summary>
        /// 15 sets all four bits: Erase, Blank Check, Program and Verify.
        /// </summary>
        [Description("Erase + Blank Check + Program + Verify")]
        C1 = 15,
        [Description("Erase")]
        C2 = 1,
        [Description("Blank Check")]
        C3 = 2,
        [Description("Program")]
        C4 = 4,
        [Description("Verify")]
        C5 = 8,
        [Description("Program + Verify")]
        C6 = 12,
        /// <summary>
        /// 13 = 1 + 4 + 8; Blank Check (2) is left out.
        /// </summary>
        [Description("Erase + Program + Verify")]
        C7 = 13,
        [Description("Erase + Program")]
        C8 = 5,
        [Description("Erase + Blank Check")]
        C9 = 3,
        [Description("Write Data")]
        WriteData = 16,

        // Names the tools use: each restates a member above and shares its value.
        NONE = None,
        Erase = C2,
    }
}
