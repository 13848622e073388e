/*
 * Handles assignments where both sides are reserved-word bit tokens. It turns each side into an
 * operand through NY45BuilderHelper.CreateReservedBitOperand and builds a StepVarAssign from the
 * pair. It returns false with a null step when there are not exactly two primitive tokens, when
 * either token is of another kind, or when the helper returns null for either side.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    class ReservedBitAssignReservedBit : IVarAssignStepCreator
    {
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            var elements = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();
            if (elements.Count != 2) return false;

            var lhs = elements[0] as ReservedWordBitToken;
            if (lhs == null) return false;

            var rhs = elements[1] as ReservedWordBitToken;
            if (rhs == null) return false;

            var left = NY45BuilderHelper.CreateReservedBitOperand(lhs);
            var right = NY45BuilderHelper.CreateReservedBitOperand(rhs);

            if (left == null || right == null) return false;

            step = new StepVarAssign(node.Location, left, right);
            return true;
        }
    }
}
