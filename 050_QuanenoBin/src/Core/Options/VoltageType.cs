using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Each value is the voltage written as hex digits, so 0x13 reads "1.3V" and 0x155 reads
    /// "1.55V". Voltages below 1V carry an 0xff prefix, as in 0xff75 for 0.75V, keeping them apart
    /// from 0x75. Members are ordered by voltage, not by numeric value.
    /// </summary>
    public enum VoltageType
    {
        /// <summary>
        /// UNKNOWN has no Description, so it has no display text.
        /// </summary>
        UNKNOWN = -0x1,

        [Description("0.75V")]
        V075 = 0xff75,

        [Description("0.85V")]
        V085 = 0xff85,

        [Description("0.95V")]
        V095 = 0xff95,

        [Description("1.05V")]
        V105 = 0x105,

        [Description("1.3V")]
        V13 = 0x13,

        [Description("1.4V")]
        V14 = 0x14,

        [Description("1.5V")]
        V15 = 0x15,

        [Description("1.55V")]
        V155 = 0x155,

        [Description("1.6V")]
        V16 = 0x16,

        [Description("1.65V")]
        V165 = 0x165,

        [Description("1.7V")]
        V17 = 0x17,

        [Description("1.75V")]
        V175 = 0x175,

        [Description("1.8V")]
        V18 = 0x18,

        [Description("1.85V")]
        V185 = 0x185,

        [Description("1.88V")]
        V188 = 0x188,

        [Description("1.9V")]
        V19 = 0x19,

        [Description("1.95V")]
        V195 = 0x195,

        [Description("2.0V")]
        V20 = 0x20,

        [Description("2.1V")]
        V21 = 0x21,

        [Description("2.2V")]
        V22 = 0x22,

        [Description("2.3V")]
        V23 = 0x23,

        [Description("2.4V")]
        V24 = 0x24,

        [Description("2.5V")]
        V25 = 0x25,

        [Description("2.6V")]
        V26 = 0x26,

        [Description("2.7V")]
        V27 = 0x27,

        [Description("2.8V")]
        V28 = 0x28,

        [Description("2.9V")]
        V29 = 0x29,

        [Description("3.0V")]
        V30 = 0x30,

        [Description("3.2V")]
        V32 = 0x32,

        [Description("3.3V")]
        V33 = 0x33,

        [Description("3.4V")]
        V34 = 0x34,

        [Description("3.5V")]
        V35 = 0x35,

        [Description("3.6V")]
        V36 = 0x36,

        [Description("3.7V")]
        V37 = 0x37,

        [Description("4.1V")]
        V41 = 0x41,

        [Description("4.2V")]
        V42 = 0x42,

        [Description("4.5V")]
        V45 = 0x45,

        [Description("5.0V")]
        V50 = 0x50,

        /// <summary>
        /// The supply voltage itself, for a setting that follows VDD rather than a fixed level.
        /// </summary>
        [Description("VDD")]
        Vdd = 0xDD,

        /// <summary>
        /// The trim voltage a part leaves the factory with, 3.0V; the trim tables fall back to it.
        /// </summary>
        Original = V30
    }
}
