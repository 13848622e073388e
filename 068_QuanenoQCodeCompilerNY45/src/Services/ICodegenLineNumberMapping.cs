/*
 * Maps generated assembly line numbers to QCode source locations; TryGet returns false when a line
 * has no entry.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface ICodegenLineNumberMapping
    {
        void Set(int asmLineNumber, ITextLocation qcLocation);
        bool TryGet(int asmLineNumber, out ITextLocation location);

        ILineNumberMapping AsMapping();
    }
}
