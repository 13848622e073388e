/*
 * A source span given as a file number, start line and column, and end line and column.
 */
namespace Quaneno.Assembly.Asm
{
    interface ISrcLoc
    {
        int File { get; }
        int Line { get; }
        int Column { get; }
        int EndLine { get; }
        int EndColumn { get; }
    }
}
