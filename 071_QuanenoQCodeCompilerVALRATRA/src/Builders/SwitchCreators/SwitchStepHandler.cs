using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.SwitchCreators
{
    /// <summary>
    /// Supplies the VALRATRA switch creators; the first one whose TryCreate returns true builds the
    /// switch.
    /// </summary>
    class SwitchStepHandler : SwitchStepHandlerBase
    {
        protected override ISwitchStepCreator[] GetCreators()
        {
            return new ISwitchStepCreator[] {
                new SwitchStepOpCreator(),
                new SwitchStepRandomCreator(),
                new SwitchStepPortMaskCreator(),
            };
        }
    }
}
