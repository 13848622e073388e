/*
 * Contract for a command that works from a file name instead of a parsed ElfFile, returning an
 * IResult.
 */
namespace Quaneno.ReadElf
{
    internal interface IDbgFileCommand
    {
        IResult Execute(string filename);
    }
}
