/*
 * Builds a StepVarAssign for an assignment whose reserved-word side is a bit-addressed token. The
 * token must be a ReservedWordBitToken, and NY9TBuilderHelper must produce an operand for it. If
 * either check fails, the method returns null instead of a step.
 */
using System;
using System.Text;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    internal class IdentifierAssignReservedBit : IdentifierAssignReservedBase
    {
        protected override IQCodeStep Create(VarAssignStep node, ReservedWordToken k, IOperandSet args)
        {
            ReservedWordBitToken bits = k as ReservedWordBitToken;
            if (bits == null) return null;

            NY9TOperand operand = NY9TBuilderHelper.CreateReservedBitOperand(k as ReservedWordBitToken) ;
            IQCodeStep ret = null;

            if (operand != null) {
                ret = new StepVarAssign(node.Location, NY9TOperandConverter.Convert(args.Operand), operand);
            }

            return ret ;
        }
    }
}
