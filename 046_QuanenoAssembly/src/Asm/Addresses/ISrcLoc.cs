/*
 * Span of source text: a file, then the start and end line and column.
 */
namespace Quaneno.Assembly.Asm.Addresses
{
    internal interface ISrcLoc
    {
        int File { get; }
        int Line { get; }
        int Column { get; }
        int EndLine { get; }
        int EndColumn { get; }
    }
}
