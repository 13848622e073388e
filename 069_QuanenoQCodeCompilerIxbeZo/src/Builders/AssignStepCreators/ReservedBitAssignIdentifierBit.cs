/*
 * Works like the keyword variant, but accepts an IdentifierBitToken on the right and turns it into
 * a register-bit operand, giving a StepVarAssign from a reserved bit to a register bit.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    internal class ReservedBitAssignIdentifierBit : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            // Only PrimitiveExpression tokens are kept, in their original order, so index 0 is the
            // target and index 1 is the source.
            var elements = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();

            if (elements.Count != 2)
            {
                return false;
            }

            const int rhsIndex = 1;

            var lhs = elements[0] as ReservedWordBitToken;

            if (lhs == null)
            {
                return false;
            }

            var rhs = elements[rhsIndex] as IdentifierBitToken;

            if (rhs == null)
            {
                return false;
            }

            var rhsOp = StepCreatorUtil.CreateRegBitOperand(rhs);
            var lhsOp = IxbeZoBuilderHelper.CreateReservedBitOperand(lhs);

            // rhsOp is built before lhsOp is checked, so it is still created when the helper
            // rejects the reserved bit and false is returned.
            step = lhsOp != null ? new StepVarAssign(node.Location, lhsOp, rhsOp) : null;
            return step != null;
        }
    }
}
