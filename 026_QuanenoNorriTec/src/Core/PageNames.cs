/*
 * Two pages per pin, where value = 2 × pin position + page; for example IO2_Page1 = 2×3+1 = 7.
 */
namespace Quaneno.NorriTec.Core
{
    public enum PageNames
    {
        OKY_Page0 = 0,
        OKY_Page1 = 1,
        OKY2_Page0 = 2,
        OKY2_Page1 = 3,
        IO1_Page0 = 4,
        IO1_Page1 = 5,
        IO2_Page0 = 6,
        IO2_Page1 = 7,
        POP_Page0 = 8,
        POP_Page1 = 9,
    }
}
