/*
 * Segment entry from a link script with load and run memory names, start, offset, type and flags.
 */
namespace Quaneno.Assembly.Linker
{
    internal interface IScriptSegment
    {
        string Name { get; }
        bool Define { get; }
        string Load { get; }
        int Offset { get; }
        string Run { get; }
        int Start { get; }
        bool Omission { get; }
        ScriptMemType Type { get; }
    }
}
