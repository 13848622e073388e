/*
 * Set maps an asm line number to a source location, TryGet reads it back without throwing, and
 * AsMapping exposes the whole table as an ILineNumberMapping.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface ICodegenLineNumberMapping
    {
        void Set( int asmLineNumber, ITextLocation qcLocation );
        bool TryGet( int asmLineNumber, out ITextLocation location );
        ILineNumberMapping AsMapping();
    }
}
