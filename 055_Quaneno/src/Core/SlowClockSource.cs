/*
 * The slow clock sources Osc, Xtal and Iosc take 0 to 2, and Unknown is -1.
 */
namespace Quaneno.Core
{
    public enum SlowClockSource
    {
        Unknown = -1,
        Osc = 0x0000,
        Xtal = 0x0001,
        Iosc = 2
    }
}
