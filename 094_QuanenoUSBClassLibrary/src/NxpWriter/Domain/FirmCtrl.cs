/*
 * Firmware control steps, start as 0 and end as 1.
 */
namespace NxpWriter.Domain
{
    internal enum FirmCtrl : int
    {
        FIRM_START  = 0,
        FIRM_END    = 1,
    }
}
