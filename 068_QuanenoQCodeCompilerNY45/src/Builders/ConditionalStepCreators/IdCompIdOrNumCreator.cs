/*
 * Turns a conditional node whose condition is a two-operand comparison into a StepConditional;
 * otherwise it returns false and leaves the step null. The left operand may be an identifier,
 * identifier bit, reserved word, reserved word bit, port or pin. The right operand may be a number
 * or any of those except a pin. Operands are built only after the token and operator checks pass,
 * and branches are attached last.
 */
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.ConditionalStepCreators
{
    internal class IdCompIdOrNumCreator : ConditionalStepCreatorBase
    {
        public IdCompIdOrNumCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;

            var binaryCondition = node.Expression as BinaryOperatorExpression;
            if (binaryCondition == null)
                return false;

            // Indexing the first two entries assumes the binary expression carries at least two
            // operands.
            var oprands = binaryCondition.Expressions.ToList();
            var priEx1 = oprands[0] as PrimitiveExpression;
            var priEx2 = oprands[1] as PrimitiveExpression;
            if (priEx1 == null)
                return false;
            if (priEx2 == null)
                return false;

            var token1 = priEx1.InnerToken;
            if (!(token1 is IdentifierToken) && !(token1 is IdentifierBitToken) && 
                !(token1 is ReservedWordToken) && !(token1 is ReservedWordBitToken) && !(token1 is PortToken) && !(token1 is PinToken))
                return false;
            var token2 = priEx2.InnerToken;
            if (!(token2 is NumberToken) && !(token2 is IdentifierToken) && !(token2 is IdentifierBitToken) &&
                !(token2 is ReservedWordToken) && !(token2 is ReservedWordBitToken) && !(token2 is PortToken))
                return false;
           
            var finalOPType = StepCreatorUtil.ConvertToOpType(binaryCondition.Id);
            // An unmapped operator is refused so that another creator can try.
            if (finalOPType == null)
                return false;

            // create and build the step
            var op1 = StepCreatorUtil.CreateOperand(priEx1);
            var op2 = StepCreatorUtil.CreateOperand(priEx2);

            // Keyword operands whose register value is sc_rx, ir_rx, rx or mixctrl are refused.
            // The comparison ignores case, so "MixCtrl" or "RX" also makes the method return
            // false.
            var specialOps = new[] { op1, op2 }.Where(o => o.Type == SymbolType.Keyword);
            foreach (var stepOp in specialOps)
            {
                if ((string.Compare("sc_rx", stepOp.RegisterValue, true) == 0) ||
                    (string.Compare("ir_rx", stepOp.RegisterValue, true) == 0) ||
                    (string.Compare("rx", stepOp.RegisterValue, true) == 0) ||
                    (string.Compare("mixctrl", stepOp.RegisterValue, true) == 0))
                    return false;
            }

            step = new StepConditional()
            {
                Op1 = op1,
                Op2 = op2,
                OpType = finalOPType.Value
            };
            // Branches are built only once Op1, Op2 and OpType are set on the step.
            BuildSubStep(node, step);
            return true;
        }
    }
}
