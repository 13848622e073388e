/*
 * Address sizes for script symbols, None at 0 through Dword at 7.
 */
namespace Quaneno.Assembly.Linker
{
    internal enum ScriptAddrSize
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
