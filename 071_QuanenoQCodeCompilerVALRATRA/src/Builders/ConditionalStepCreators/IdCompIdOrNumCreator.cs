using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.ConditionalStepCreators
{
    /// <summary>
    /// Builds an if-step for a binary comparison ("if (r0 == 3)", "if (pa != r1)") between
    /// identifiers, bits, reserved words, ports, pins or numbers. The implementation command is
    /// chosen later by the step from the resolved operand types.
    /// </summary>
    internal class IdCompIdOrNumCreator : ConditionalStepCreatorBase
    {
        public IdCompIdOrNumCreator(PathStepBuilder builder)
            : base(builder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;
            bool claimed;
            var conditional = CreateStep(node.Expression, out claimed);
            if (conditional == null)
                return claimed;

            // The branches are attached only after the comparison is accepted.
            BuildSubStep(node, conditional);
            step = conditional;
            return true;
        }

        /// <summary>
        /// The comparison step without branches, or null. Claimed tells whether the expression
        /// has this creator's shape even when no step could be made (a non-comparing operator),
        /// so that it is reported rather than handed to other creators.
        /// </summary>
        internal static StepConditionalBase CreateStep(IExpression expression, out bool claimed)
        {
            claimed = false;

            var binaryExpr = expression as BinaryOperatorExpression;
            if (binaryExpr == null)
                return null;

            var exprs = binaryExpr.Expressions.ToList();
            if (exprs.Count != 2)
                return null;

            var lhs = exprs[0] as PrimitiveExpression;
            var rhs = exprs[1] as PrimitiveExpression;
            if (lhs == null || rhs == null)
                return null;

            // A number cannot stand on the left; a pin cannot stand on the right.
            var lhsToken = lhs.InnerToken;
            if (!(lhsToken is IdentifierToken || lhsToken is IdentifierBitToken
                  || lhsToken is ReservedWordToken || lhsToken is ReservedWordBitToken
                  || lhsToken is PortToken || lhsToken is PinToken))
                return null;

            var rhsToken = rhs.InnerToken;
            if (!(rhsToken is NumberToken || rhsToken is IdentifierToken || rhsToken is IdentifierBitToken
                  || rhsToken is ReservedWordToken || rhsToken is ReservedWordBitToken
                  || rhsToken is PortToken))
                return null;

            // The receive words ("RX == 3", "SC_RX == 1") have their own conditional steps, built
            // by ReservedCompareCreator.
            var word = lhsToken as ReservedWordToken;
            if (word != null && ReservedCompareCreator.IsReceiveWord(word.Id))
                return null;

            // A comparison operator is needed; any other operator claims the node without a step,
            // so it is reported as a syntax error.
            claimed = true;
            var opType = StepCreatorUtil.ConvertToOpType(binaryExpr.Id);
            if (opType == null)
                return null;

            var operand1 = StepCreatorUtil.CreateOperand(lhs);
            var operand2 = StepCreatorUtil.CreateOperand(rhs);
            if (operand1 == null || operand2 == null)
                return null;

            return new StepBinaryOperandConditional
            {
                Op1 = operand1,
                Op2 = operand2,
                OpType = opType.Value
            };
        }
    }
}
