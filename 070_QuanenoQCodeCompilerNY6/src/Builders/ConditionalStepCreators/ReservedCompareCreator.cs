/*
 * Builds an if step for a compare whose left side is a receive-register reserved word. After
 * checking for a binary compare of two primitives and a mappable operator, it branches on the
 * word. IR_RX needs a right side that converts to an int. SC_RX accepts a number or an identifier,
 * kept as an operand. Any other shape or word returns false.
 */
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.ConditionalStepCreators
{
    /// <summary>
    /// A compare of a receive register with a value: the IR code received ("IR_RX == 3"), a
    /// number, or the serial data received ("SC_RX == x"), a number or a variable.
    /// </summary>
    internal sealed class ReservedCompareCreator : ConditionalStepCreatorBase
    {
        public ReservedCompareCreator(PathStepBuilder stepBuilder)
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
            if (operands.Count != 2)
                return false;
            var lhs = operands[0] as PrimitiveExpression;
            var rhs = operands[1] as PrimitiveExpression;
            // A non-primitive left side, or a token that is not a reserved word, yields null and
            // is rejected together with a missing right side.
            var keyword = lhs == null ? null : lhs.InnerToken as ReservedWordToken;
            if (keyword == null || rhs == null)
                return false;
            var opType = StepCreatorUtil.ConvertToOpType(compare.Id);
            if (opType == null)
                return false;

            StepConditionalBase conditional;
            switch (keyword.Id)
            {
                case ReservedWordId.IR_RX:
                    {
                        int code;
                        // IR_RX stores the right side only as an int Value; a right side that
                        // TryConvertToInt cannot convert refuses the compare.
                        if (!StepCreatorUtil.TryConvertToInt(rhs, out code))
                            return false;
                        conditional = new StepConditionalRx { Value = code, OpType = opType.Value };
                        break;
                    }
                case ReservedWordId.SC_RX:
                    // SC_RX keeps the right side as an operand instead, so a variable such as
                    // "SC_RX == x" is accepted here.
                    if (!(rhs.InnerToken is NumberToken) && !(rhs.InnerToken is IdentifierToken))
                        return false;
                    conditional = new StepConditionalScRx { Op = StepCreatorUtil.CreateOperand(rhs), OpType = opType.Value };
                    break;
                // Every other reserved word is refused here, leaving it to the general compare in
                // IdCompIdOrNumCreator.
                default:
                    return false;
            }

            BuildSubStep(node, conditional);
            step = conditional;
            return true;
        }
    }
}
