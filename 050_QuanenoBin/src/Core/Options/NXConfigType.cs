/*
 * Visible only inside its own assembly; Boot is 0, and All is last at 5.
 */
namespace Quaneno.Bin.Core.Options
{
    enum NXConfigType
    {
        Boot,
        Option,
        Program,
        SpiData,
        XIP,
        All,
    }
}
