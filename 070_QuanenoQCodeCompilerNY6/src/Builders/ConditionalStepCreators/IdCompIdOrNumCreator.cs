/*
 * Recognizes an if condition that is a single binary compare between two primitive operands and
 * builds a StepBinaryOperandConditional from it. TryCreate checks, in order, the shape of the
 * expression, the token kind on each side, the receive-register exclusion and the operator. The
 * first failed check returns false with step left null. Operands are converted and branches are
 * built only after every check has passed.
 */
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.ConditionalStepCreators
{
    /// <summary>
    /// A compare of a variable, port, pin or reserved word with another one or a number, for
    /// example "if (a > 3)". Compares of the receive registers are left to ReservedCompareCreator.
    /// </summary>
    internal class IdCompIdOrNumCreator : ConditionalStepCreatorBase
    {
        public IdCompIdOrNumCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;

            var compare = node.Expression as BinaryOperatorExpression;
            if (compare == null)
                return false;
            var operands = compare.Expressions.ToList();
            // Example: a chained or nested expression with three operands fails here, even if
            // every operand is primitive.
            if (operands.Count != 2)
                return false;
            var lhs = operands[0] as PrimitiveExpression;
            var rhs = operands[1] as PrimitiveExpression;
            if (lhs == null || rhs == null)
                return false;

            var token1 = lhs.InnerToken;
            // The left side may be a pin but never a number. So "3 > a" is refused, while "a > 3"
            // passes.
            if (!(token1 is IdentifierToken) && !(token1 is IdentifierBitToken) &&
                !(token1 is ReservedWordToken) && !(token1 is ReservedWordBitToken) && !(token1 is PortToken) && !(token1 is PinToken))
                return false;
            var token2 = rhs.InnerToken;
            // The right side may be a number but not a pin, so a compare of two pins does not
            // match this creator.
            if (!(token2 is NumberToken) && !(token2 is IdentifierToken) && !(token2 is IdentifierBitToken) &&
                !(token2 is ReservedWordToken) && !(token2 is ReservedWordBitToken) && !(token2 is PortToken))
                return false;

            var reserved = token1 as ReservedWordToken;
            // Only a receive register on the left is excluded; IR_RX or SC_RX on the right still
            // passes through here.
            if (reserved != null && (reserved.Id == ReservedWordId.IR_RX || reserved.Id == ReservedWordId.SC_RX))
                return false;

            // An operator that ConvertToOpType does not map returns null and refuses the whole
            // compare.
            var opType = StepCreatorUtil.ConvertToOpType(compare.Id);
            if (opType == null)
                return false;

            var conditional = new StepBinaryOperandConditional
            {
                Op1 = StepCreatorUtil.CreateOperand(lhs),
                Op2 = StepCreatorUtil.CreateOperand(rhs),
                OpType = opType.Value,
            };
            // The branches are attached to the finished conditional before it is handed back.
            BuildSubStep(node, conditional);
            step = conditional;
            return true;
        }
    }
}
