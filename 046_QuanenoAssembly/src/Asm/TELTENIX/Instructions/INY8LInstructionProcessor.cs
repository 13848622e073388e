/*
 * Extends the instruction processor with double-word data output. Unlike AddBytes and AddWords,
 * exprs has no params modifier, so callers must pass an array.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Core;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Asm.NY45.Instructions;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.TELTENIX.Instructions
{
    interface INY8LInstructionProcessor : IInstructionProcessor
        {
            IListingData AddDWords(ISrcLoc srcLoc, IExpression[] exprs);
        }
}
