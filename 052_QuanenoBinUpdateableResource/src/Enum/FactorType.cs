/*
 * Lists factor choices from -2 to 16, each with its display number held in a Description
 * attribute.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    using System.ComponentModel;

    public enum FactorType
    {
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// The negative and zero choices are stored as 24 to 26, not as their display numbers, so a
        /// member's numeric value cannot stand in for the factor itself.
        /// </summary>
        [Description("-2")]
        F2_Negative = 24,
        [Description("-1")]
        F1_Negative = 25,
        [Description("0")]
        F0 = 26,
        [Description("1")]
        F1 = 0x01,
        [Description("2")]
        F2 = 0x02,
        [Description("3")]
        F3 = 0x03,
        [Description("4")]
        F4 = 0x04,
        [Description("5")]
        F5 = 0x05,
        [Description("6")]
        F6 = 0x06,
        [Description("7")]
        F7 = 0x07,
        [Description("8")]
        F8 = 0x08,
        [Description("9")]
        F9 = 0x09,
        [Description("10")]
        F10 = 0x0A,
        [Description("11")]
        F11 = 0x0B,
        [Description("12")]
        F12 = 0x0C,
        /// <summary>
        /// Values jump here from 0x0C to 0x12, so 13 to 16 are stored as 18 to 21; read the
        /// Description, not the value, to get the display number.
        /// </summary>
        [Description("13")]
        F13 = 0x12,
        [Description("14")]
        F14 = 0x13,
        [Description("15")]
        F15 = 0x14,
        [Description("16")]
        F16 = 0x15
    }
}
