using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.SwitchCreators
{
    /// <summary>
    /// A switch on RND, RND_H or RND_L jumps by all, the high or the low part of the random value.
    /// </summary>
    class SwitchStepRandomCreator : ISwitchStepCreator
    {
        public bool TryCreate(SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var rw = (node.Expression as PrimitiveExpression)?.InnerToken as ReservedWordToken;
            if (rw == null)
                return false;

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
