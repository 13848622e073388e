/*
 * Envelope lengths: the described members hold their beat count of 1, 2, 4 or 8, and the
 * undescribed members take the explicit values 9 to 32.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum EnvelopeLengthType
    {
        [Description("1 beat")]
        Beat1 = 1,
        [Description("2 beat")]
        Beat2 = 2,
        [Description("4 beat")]
        Beat4 = 4,
        [Description("8 beat")]
        Beat8 = 8,
        // Further values that the tools use.
        EL_1X = 9,
        /// <summary>
        /// EL_1X starts at 9 and the values rise by one through _1Add8 at 32, so in this run a
        /// name's digits do not give its value; _1 aliases Beat1 at 1.
        /// </summary>
        EL_2X = 10,
        EL_4X = 11,
        EL_8X = 12,
        EightMeasure = 13,
        FourMeasure = 14,
        FourSeconds = 15,
        La1 = 16,
        La2 = 17,
        La3 = 18,
        La4 = 19,
        Long = 20,
        Mid = 21,
        OneMeasure = 22,
        T256 = 23,
        TwoMeasure = 24,
        X1 = 25,
        X2 = 26,
        X4 = 27,
        X8 = 28,
        _1Add = 29,
        _1Add2 = 30,
        _1Add4 = 31,
        _1Add8 = 32,
        // Other names of the values above.
        _1 = Beat1,
    }
}
