/*
 * Register group priorities: PAGE0 has the largest value, 11, followed by P10 down to P1, and NONE
 * is -1.
 */
namespace Quaneno.QCode.Compiler.NY45.Processors.Registers
{
    enum RegisterGroupPriority
    {
        PAGE0 = 11,
        P10 = 10,
        P9 = 9,
        P8 = 8,
        P7 = 7,
        P6 = 6,
        P5 = 5,
        P4 = 4,
        P3 = 3,
        P2 = 2,
        P1 = 1,
        NONE = -1
    } ;
}
