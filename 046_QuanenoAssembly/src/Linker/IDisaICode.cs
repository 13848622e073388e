/*
 * Builds intermediate code from bytes: it takes a start ROM offset and relocation records carrying
 * original and new values, and converts data either with those records or raw with one op given
 * for all.
 */
namespace Quaneno.Assembly.Linker
{
    using System.Collections.Generic;
    using Quaneno.Assembly.Linker.Core.Relocs;

    internal interface IDisaICode
    {
        void SetStartAddress(int offsetOfRom);

        void AddRel(int offset, int origValue, int newValue, RelItem entry, IRelocEvaluator evaluator);

        LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, byte[] data);

        LinkedList<IntermediateCode> FromRawData(byte[] data, IntermediateOp opForAll);
    }
}
