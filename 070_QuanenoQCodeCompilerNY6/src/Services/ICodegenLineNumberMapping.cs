/*
 * Maps generated assembly line numbers back to source locations. AsMapping exposes this as an
 * ILineNumberMapping.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface ICodegenLineNumberMapping {
        void Set(int asmLineNumber, ITextLocation qcLocation);
        bool TryGet(int asmLineNumber, out ITextLocation location);
        ILineNumberMapping AsMapping();
    }
}
