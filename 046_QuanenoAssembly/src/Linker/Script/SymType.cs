/*
 * How a linker script symbol binds: imported, exported, weak, or not set.
 */
namespace Quaneno.Assembly.Linker.Script
{
    internal enum SymType
    {
        None,
        Import,
        Export,
        Weak,
    }
}
