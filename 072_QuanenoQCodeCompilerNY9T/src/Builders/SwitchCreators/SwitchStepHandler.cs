using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY9T.Builders.SwitchCreators
{
    class SwitchStepHandler : SwitchStepHandlerBase
    {
        protected override Quaneno.QCode.Compiler.Builders.ISwitchStepCreator[] GetCreators()
        {
            // Creators are tried in this order; the first one whose TryCreate returns true builds
            // the switch.
            return new Quaneno.QCode.Compiler.Builders.ISwitchStepCreator[] {
                new SwitchStepOpCreator(),
                new SwitchStepPortCreator(),
                new SwitchStepRandomCreator(),
                new SwitchStepPortMaskCreator(),
            };
        }
    }
}
