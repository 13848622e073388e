/*
 * Sixteen current trim steps, named by sign and size, with values 0 to 15.
 */
namespace Quaneno.NorriTec.Core
{
    public enum CurrentTrimTypes
    {
        Positive32 = 8,
        Positive28 = 7,
        Positive25 = 6,
        Positive21 = 5,
        Positive17 = 4,
        Positive13 = 3,
        Positive8 = 2,
        Positive4 = 1,
        Zero = 0,
        /// <summary>
        /// Minus steps start at 9, so Minus5 compares greater than Positive32, which is 8.
        /// </summary>
        Minus5 = 9,
        Minus9 = 10,
        Minus14 = 11,
        Minus18 = 12,
        Minus24 = 13,
        Minus29 = 14,
        Minus34 = 15,
    }
}
