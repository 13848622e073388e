/*
 * Contract each command class shown implements: it receives a parsed ElfFile and returns its
 * output as an IResult.
 */
using Quaneno.ElfFormat;

namespace Quaneno.ReadElf
{
    internal interface IElfFileCommand
    {
        IResult Execute(ElfFile elfFile);
    }
}
