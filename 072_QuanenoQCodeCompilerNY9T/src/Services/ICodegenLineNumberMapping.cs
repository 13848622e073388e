/*
 * Maps generated assembly line numbers to source text locations, with Try-style lookup and export
 * as a general mapping.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface ICodegenLineNumberMapping
    {
        void Set(int asmLineNumber, ITextLocation qcLocation);

        bool TryGet(int asmLineNumber, out ITextLocation location);

        ILineNumberMapping AsMapping();
    }
}
