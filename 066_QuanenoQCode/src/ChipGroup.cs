using System.ComponentModel;

namespace Quaneno.QCode
{
    internal enum ChipGroup
    {
        /// <summary>
        /// Zero marks an undetermined chip and has no description.
        /// </summary>
        UNKNOWN = 0,
        /// <summary>
        /// No group given: the same value as UNKNOWN.
        /// </summary>
        NIL = UNKNOWN,
        /// <summary>
        /// Values are numeric codes: the upper nibble follows the series digit, for example 0x5000
        /// for NY5, 0xA000 for NX1.
        /// </summary>
        [Description("NY4Axxxx")]
        NY4AX = 0x4000,
        [Description("NY4Bxxxx")]
        NY4BX = 0x4001,
        [Description("NY5AxxxA")]
        NY5AA = 0x5000,
        [Description("NY5AxxxB")]
        NY5AB = 0x5004,
        [Description("NY5Bxxxx")]
        NY5BX = 0x5001,
        [Description("NY5Cxxxx")]
        NY5CX = 0x5002,
        [Description("NY5PxxxB / NY5PxxxJ")]
        NY5PJ = 0x5006,
        /// <summary>
        /// Several members share one description, so turning a description back into a member is
        /// ambiguous for them.
        /// </summary>
        [Description("NY5Cxxxx")]
        NY5CX_2 = 0x5003,
        [Description("NY5PxxxB / NY5PxxxJ")]
        NY5PJ_2 = 0x500A,
        /// <summary>
        /// Has no description, so it has no display text.
        /// </summary>
        NY5PJ_3 = 0x500B,
        [Description("NY5DxxxA")]
        NY5DA = 0x5007,
        [Description("NY5ExxxA")]
        NY5EA = 0x5008,
        [Description("NY5FxxxA")]
        NY5FA = 0x5009,
        [Description("NY5P1K0J / NY5P1K2J")]
        NY5PJ_4 = 0x5005,
        [Description("NY6Axxxx")]
        NY6AX = 0x6000,
        [Description("NY6Bxxxx")]
        NY6BX = 0x6001,
        [Description("NY6Cxxxx")]
        NY6CX = 0x6002,
        [Description("NY7Axxxx")]
        NY7AX = 0x7000,
        [Description("NY7Bxxxx")]
        NY7BX = 0x7001,
        [Description("NY7Cxxxx")]
        NY7CX = 0x7002,
        [Description("NY9TxxxA")]
        NY9TA = 0x9000,
        [Description("NX1xxxx")]
        NX1 = 0xA000,
    }
}
