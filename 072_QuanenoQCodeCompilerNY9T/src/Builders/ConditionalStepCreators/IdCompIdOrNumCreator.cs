/*
 * Turns a conditional node whose expression is a binary comparison of two primitive operands into
 * a StepConditional. The left side must be an identifier, reserved word, port or pin token, in
 * whole or bit form. The right side may be a number, identifier, reserved word or port, but not a
 * pin. Any shape that does not match returns false with step left null, so another creator can
 * take the node.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Builders.ConditionalStepCreators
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
            var bin = node.Expression as BinaryOperatorExpression;
            if (bin == null)
                return false;

            // Only the first two operands are read, by position.
            var exprs = bin.Expressions.ToList();
            var expr1 = exprs[0] as PrimitiveExpression;
            var expr2 = exprs[1] as PrimitiveExpression;

            if (expr1 == null)
                return false;
            if (expr2 == null)
                return false;

            var inner = expr1.InnerToken;
            // The left operand has no number case, so a literal on the left rejects the node.
            if (!(inner is IdentifierToken) && !(inner is IdentifierBitToken))
                if (!(inner is ReservedWordToken) && !(inner is ReservedWordBitToken))
                    if (!(inner is PortToken) && !(inner is PinToken))
                        return false;

            var inner2 = expr2.InnerToken;
            if (!(inner2 is NumberToken))
                if (!(inner2 is IdentifierToken) && !(inner2 is IdentifierBitToken))
                    if (!(inner2 is ReservedWordToken) && !(inner2 is ReservedWordBitToken))
                        if (!(inner2 is PortToken))
                            return false;

            var value = StepCreatorUtil.ConvertToOpType(bin.Id);

            // An operator with no comparison type is refused so that another creator can try.
            if (value == null)
                return false;

            // Both operands go through the shared operand factory and then the NY9T converter,
            // kept in source order as Op1 and Op2.
            var op1 = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(expr1));
            var op2 = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(expr2));

            step = new StepConditional()
            {
                Op1 = op1,
                Op2 = op2,
                OpType = value.Value
            };

            this.BuildSubStep(node, step);
            return true;
        }
    }
}
