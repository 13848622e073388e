/*
 * Turns a conditional node whose expression is a binary comparison of two primitive operands into
 * a StepBinaryOperandConditional. The left token must be an identifier, identifier bit, reserved
 * word, reserved word bit, port or pin. The right token may be a number or any of those kinds
 * except pin. After the operator is mapped and both operands are built, register operands with
 * certain names are refused, and an accepted step is passed to the base class's BuildSubStep.
 */
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.ConditionalStepCreators
{
    internal class IdCompIdOrNumCreator : ConditionalStepCreatorBase
    {
        #region - Constructor -

        public IdCompIdOrNumCreator(PathStepBuilder builder)
            : base(builder)
        {
        }

        #endregion

        #region - Override Methods -

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;

            var binaryExpr = node.Expression as BinaryOperatorExpression;
            if (binaryExpr == null)
                return false;

            // Only the first two expressions are read. For `a < 5` lhs is the identifier and rhs
            // the number, while `5 < a` fails below because a number token is not allowed on the
            // left.
            var exprArray = binaryExpr.Expressions.ToList();

            var lhs = exprArray[0] as PrimitiveExpression;
            var rhs = exprArray[1] as PrimitiveExpression;
            
            if (lhs == null)
                return false;
            if (rhs == null)
                return false;

            var lhsValue = lhs.InnerToken;
            // The empty branches act as an allow-list: a listed token kind falls through to the
            // next check, and anything else returns false with step still null.
            if (lhsValue is IdentifierToken)
            {

            }
            else if(lhsValue is IdentifierBitToken)
            {
                
            }
            else if(lhsValue is ReservedWordToken)
            {
                
            }
            else if(lhsValue is ReservedWordBitToken)
            {
                
            }
            else if(lhsValue is PortToken)
            {
                
            }
            else if(lhsValue is PinToken)
            {
                
            }
            else
            {
                return false;
            }

            // The right side allows NumberToken but not PinToken, the reverse of the left side's
            // list.
            var rhsValue = rhs.InnerToken;
            if (rhsValue is NumberToken)
            {

            }
            else if (rhsValue is IdentifierToken)
            {

            }
            else if (rhsValue is IdentifierBitToken)
            {

            }
            else if (rhsValue is ReservedWordToken)
            {

            }
            else if (rhsValue is ReservedWordBitToken)
            {

            }
            else if (rhsValue is PortToken)
            {

            }
            else
            {
                return false;
            }


            // When the operator is not a comparison, the method returns false and leaves step null.
            var opType = StepCreatorUtil.ConvertToOpType(binaryExpr.Id);
            if (opType == null)
                return false;

            var operand1 = StepCreatorUtil.CreateOperand(lhs);
            var operand2 = StepCreatorUtil.CreateOperand(rhs);


            // Only Register operands are checked. The comparison ignores case and needs the whole
            // name to match, so "UART_RX" is refused but "uart_rx1" is not.
            var operands = new[] {operand1, operand2}.Where(o => o.Type == SymbolType.Register);
            foreach (var operand in operands)
            {
                if (string.Compare("sc_rx", operand.RegisterValue, true) == 0) return false;
                if (string.Compare("ir_rx", operand.RegisterValue, true) == 0) return false;
                if (string.Compare("rx", operand.RegisterValue, true) == 0) return false;
                if (string.Compare("i2c_rx", operand.RegisterValue, true) == 0) return false;
                if (string.Compare("uart_rx", operand.RegisterValue, true) == 0) return false;
            }

            step = new StepBinaryOperandConditional
                   {
                       Op1 = operand1,
                       Op2 = operand2,
                       OpType = opType.Value
                   };
            // The step is handed to BuildSubStep only after it is fully built; on each false
            // return above, step stays null.
            BuildSubStep(node, step);
            return true;
        }
        #endregion
    }
}
