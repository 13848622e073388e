/*
 * Builds a jump-by-value switch step when the switch expression is a single identifier or port;
 * for any other expression it reports false and leaves step null.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.SwitchCreators
{
    /// <summary>
    /// A switch on a variable or a port jumps by the operand's value.
    /// </summary>
    class SwitchStepOpCreator : ISwitchStepCreator
    {
        public bool TryCreate(SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var expr = node.Expression as PrimitiveExpression;
            if (expr == null)
                return false;
            // Literals and other primitive tokens are refused here.
            if (!(expr.InnerToken is IdentifierToken) && !(expr.InnerToken is PortToken))
                return false;
            step = new StepSwitchOp() { Operand = StepCreatorUtil.CreateOperand(expr) };
            return true;
        }
    }
}
