/*
 * Extends the instruction processor with nibble data output that returns listing lines.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Asm.NY45.Instructions
{
    interface INY45InstructionProcessor : IInstructionProcessor
    {
        IListingData AddNibble(ISrcLoc srcLoc, IList<IExpression> expressions);
    }
}
