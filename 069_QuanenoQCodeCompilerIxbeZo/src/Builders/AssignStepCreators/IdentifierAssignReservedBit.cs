/*
 * Turns an assignment whose reserved word is a bit token into a StepVarAssign from args.Operand to
 * that bit's register operand; any other reserved word, or a bit word the helper cannot map,
 * yields null.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    class IdentifierAssignReservedBit : IdentifierAssignReservedBase
    {
        protected override IQCodeStep Create(VarAssignStep node, ReservedWordToken k, IdentifierAssignReservedBase.IOperandSet args)
        {
            if (!(k is ReservedWordBitToken))
                return null;
            Operand op = IxbeZoBuilderHelper.CreateReservedBitOperand(k as ReservedWordBitToken);
            IQCodeStep step = null;
            if (op != null)
            {
                step = new StepVarAssign(node.Location, args.Operand, op);
            }

            return step;
        }
    }
}
