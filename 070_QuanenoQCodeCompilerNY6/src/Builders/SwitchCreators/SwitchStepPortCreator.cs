using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.SwitchCreators
{
    class SwitchStepPortCreator : ISwitchStepCreator {
        public bool TryCreate(QCode.Syntax.Steps.SwitchStep node, out IStepSwitch step)
        {
            step = null;
            // The null-conditional chain gives null both when the expression is not primitive and
            // when its token is not a PortToken.
            var expr = (node.Expression as PrimitiveExpression)?.InnerToken as PortToken;
            if (expr == null) return false;
            // A port switch produces the same StepSwitchOp type as an identifier switch. It uses
            // the port's name as the operand.
            step = new StepSwitchOp() { Operand = new Operand(expr.Name) { Location = expr.Location } };
            return true;
        }
    }
}
