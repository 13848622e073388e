/*
 * OKY, OKY2, IO1 and IO2 take 0 to 3; each O pin On takes n+1, so O5 is 6.
 */
namespace Quaneno.NorriTec.Core
{
    public enum PinNames
    {
        OKY = 0,
        OKY2 = 1,
        IO1 = 2,
        IO2 = 3,
        O3 = 4,
        O4 = 5,
        O5 = 6,
        O6 = 7,
        O7 = 8,
        O8 = 9,
        O9 = 10,
        O10 = 11,
        O11 = 12,
        O12 = 13,
        O13 = 14,
    }
}
