/*
 * A toggle on/off change re-runs the toggle key rule and then the one-wire rule, in that order.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_ToggleOnOffChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_ToggleOnOffChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3DBRule.OPTION_ToggleKeyRule(Project);
            NY3DBRule.OPTION_OneWireRule(Project);
        }
    }
}
