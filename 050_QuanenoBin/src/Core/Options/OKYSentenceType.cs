/*
 * T32, T64 and T128 take 0 to 2 and are labelled by size, with 32 + 32 for T32; the undescribed
 * members are explicit from 3 to 22.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum OKYSentenceType
    {
        [Description("32 + 32")]
        T32 = 0,
        [Description("64")]
        T64 = 1,
        [Description("128")]
        T128 = 2,
        // Further values that the tools use.
        Confirm = 3,
        DB1 = 4,
        DB3 = 5,
        ENABLE = 6,
        Enabled = 7,
        Level = 8,
        None = 9,
        Normal = 10,
        OKY1Only = 11,
        OKY1Value = 12,
        OKY2 = 13,
        OKY2Only = 14,
        OKY2Value = 15,
        OKYSentence1 = 16,
        OKYSentence2 = 17,
        One = 18,
        Two = 19,
        Words_52 = 20,
        /// <summary>
        /// _128_Direct and _64_Direct (21 and 22) are separate from T128 and T64; Enable aliases
        /// ENABLE at 6, while Enabled is its own member at 7.
        /// </summary>
        _128_Direct = 21,
        _64_Direct = 22,
        // Other names of the values above.
        Enable = ENABLE,
    }
}
