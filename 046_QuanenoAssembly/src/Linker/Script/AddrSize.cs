/*
 * Address size of a linker script symbol, from none and zeropage up to dword.
 */
namespace Quaneno.Assembly.Linker.Script
{
    internal enum AddrSize
    {
        None,
        Zeropage,
        Direct,
        Absolute,
        Near,
        Far,
        Long,
        Dword,
    }
}
