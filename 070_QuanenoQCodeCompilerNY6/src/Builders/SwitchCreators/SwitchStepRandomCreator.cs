/*
 * Accepts a switch on a random-value reserved word. It maps RND to the ALL read part, RND_H to
 * HIGH, and RND_L to LOW, then creates a StepSwitchRandom with that part.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;


namespace Quaneno.QCode.Compiler.NY6.Builders.SwitchCreators
{
    class SwitchStepRandomCreator : ISwitchStepCreator {
        public bool TryCreate(QCode.Syntax.Steps.SwitchStep node, out IStepSwitch step) {
            step = null;
            var expr = node.Expression as PrimitiveExpression;
            if (expr == null) return false;
            var rw = expr.InnerToken as ReservedWordToken;
            if (rw == null) return false;
            StepSwitchRandom.ReadType type;
            if (rw.Id == ReservedWordId.RND) type = StepSwitchRandom.ReadType.ALL;
            else if (rw.Id == ReservedWordId.RND_H) type = StepSwitchRandom.ReadType.HIGH;
            else if (rw.Id == ReservedWordId.RND_L) type = StepSwitchRandom.ReadType.LOW;
            else return false;

            step = new StepSwitchRandom() { Part = type };
            return true;
        }
    }
}
