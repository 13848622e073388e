/*
 * Current settings stored in microamps, so A5 is 5 for 5 uA and A20000 is 20000 for 20 mA; the
 * digits in each A-name equal its value. No member is 0, so an unset value matches no member.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum CurrentType
    {
        [Description("5 uA")]
        A5 = 5,
        [Description("10 uA")]
        A10 = 10,
        [Description("15 uA")]
        A15 = 15,
        [Description("20 mA")]
        A20000 = 20000,
        [Description("30 mA")]
        A30000 = 30000,
        [Description("35 mA")]
        A35000 = 35000,
        [Description("40 mA")]
        A40000 = 40000,
        [Description("80 mA")]
        A80000 = 80000,
        [Description("90 mA")]
        A90000 = 90000,
        [Description("130 mA")]
        A130000 = 130000,
        [Description("140 mA")]
        A140000 = 140000,
        [Description("160 mA")]
        A160000 = 160000,
        [Description("165 mA")]
        A165000 = 165000,
        [Description("175 mA")]
        A175000 = 175000,
        [Description("185 mA")]
        A185000 = 185000,
        [Description("220 mA")]
        A220000 = 220000,
        [Description("350 mA")]
        A350000 = 350000,
        [Description("385 mA")]
        A385000 = 385000,
        /// <summary>
        /// Disabled and the other non-current modes start at 0x40000000 (1073741824), far above the
        /// largest current value of 385000, so the two groups never overlap.
        /// </summary>
        [Description("Disable")]
        Disabled = 0x40000000,//1073741824
        [Description("COMS Output")]
        COMS_Output = 0x40000001,
        [Description("Ultra")]
        Ultra = 0x40000002,
        [Description("High")]
        High = 0x40000003,
        // Further values that the tools use.
        CT_20mA = 1073741828,
        /// <summary>
        /// These continue upward from High (0x40000003): CT_20mA is 1073741828 (0x40000004), and
        /// the run ends with None at 1073741832 (0x40000008).
        /// </summary>
        CT_30mA_input_pull = 1073741829,
        H0000050AmpsL = 1073741830,
        H0000075AmpsL = 1073741831,
        None = 1073741832,
        // Other names of the values above.
        _1073741824 = Disabled,
        /// <summary>
        /// Aliases named after their numbers, such as _1073741825 for COMS_Output and _175000 for
        /// A175000, share those values and compare equal to them.
        /// </summary>
        _1073741825 = COMS_Output,
        _175000 = A175000,
        _350000 = A350000,
    }
}
