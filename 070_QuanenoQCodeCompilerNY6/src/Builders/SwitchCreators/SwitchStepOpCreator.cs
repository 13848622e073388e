/*
 * Accepts a switch expression that is a bare identifier and produces a StepSwitchOp whose operand
 * is named by that identifier at its location. In every other case it returns false with step set
 * to null.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.SwitchCreators {
    class SwitchStepOpCreator : ISwitchStepCreator {
        public bool TryCreate(QCode.Syntax.Steps.SwitchStep node, out IStepSwitch step) {
            step = null;
            var expr = node.Expression as PrimitiveExpression;
            if (expr == null) return false;
            var id = expr.InnerToken as IdentifierToken;
            if (id == null) return false;
            step = new StepSwitchOp() {Operand = new Operand(id.Name) { Location = id.Location } };
            return true;
        }
    }
}
