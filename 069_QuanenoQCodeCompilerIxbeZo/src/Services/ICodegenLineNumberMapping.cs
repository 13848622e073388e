/*
 * Records a QC source location for each asm line number. TryGet reads a location back, and
 * AsMapping exposes the records as an ILineNumberMapping.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface ICodegenLineNumberMapping
    {
        void Set(int asmLineNumber, ITextLocation qcLocation);
        bool TryGet(int asmLineNumber, out ITextLocation location);
        ILineNumberMapping AsMapping();
    }
}
