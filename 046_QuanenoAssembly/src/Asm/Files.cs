/*
 * Declares the stream sources the assembler uses: one opens named input files and checks whether
 * they exist, the other opens the source input and the listing, object and ROM-usage outputs.
 */
using System.IO;

using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Core;


namespace Quaneno.Assembly.Asm
{
    public interface IInputStreamProvider
    {
        Stream Open(string filename);
        bool CheckFileExist(string filename);
    }

    public interface IAsmStreamProvider
    {
        Stream OpenInputStream();
        Stream OpenListOutputStream();
        Stream OpenObjectOutputStream();

        Stream OpenRomUsageOutputStream();
    }
}
