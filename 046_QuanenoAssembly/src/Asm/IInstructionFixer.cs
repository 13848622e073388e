/*
 * Acts on one instruction, given its location, context, mnemonic and operand expressions.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm
{

    interface IInstructionFixer
    {
        void Execute(ISrcLoc loc, IAssemblingContext context, String inst, IList<IExpression> parameters);
    }

}
