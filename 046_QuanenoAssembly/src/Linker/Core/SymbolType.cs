/*
 * Symbol kinds: normal, weak or undefined, with implicit values 0 to 2.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal enum SymbolType
    {
        Normal,
        Weak,
        Undefine
    }
}
