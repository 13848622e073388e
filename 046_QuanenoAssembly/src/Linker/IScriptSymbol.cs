/*
 * Link script symbol: name, address size, import or export type, value.
 */
namespace Quaneno.Assembly.Linker
{
    internal interface IScriptSymbol
    {
        string Name { get; }
        ScriptAddrSize AddrSize { get; }
        ScriptSymType Type { get; }
        int Value { get; }
    }
}
