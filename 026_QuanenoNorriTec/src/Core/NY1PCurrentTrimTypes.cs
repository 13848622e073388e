/*
 * Sixteen current trim steps with values 0 to 15; as in CurrentTrimTypes, positive steps take 1 to
 * 8 and minus steps take 9 to 15.
 */
namespace Quaneno.NorriTec.Core
{
    public enum NY1PCurrentTrimTypes
    {
        Positive49 = 8,
        Positive42 = 7,
        Positive35 = 6,
        Positive29 = 5,
        Positive23 = 4,
        Positive16 = 3,
        Positive11 = 2,
        Positive5 = 1,
        Zero = 0,
        Minus6 = 9,
        Minus12 = 10,
        Minus18 = 11,
        Minus23 = 12,
        Minus29 = 13,
        Minus34 = 14,
        Minus39 = 15,
    }
}
