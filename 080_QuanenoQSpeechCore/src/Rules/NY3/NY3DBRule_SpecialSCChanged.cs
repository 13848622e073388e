/*
 * Reacts to the special SC switch. It first applies the special SC key rule, then re-runs the
 * motor recover, toggle on/off, one-wire, mode switch, internal feedback and OKY1 sentence rules.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_SpecialSCChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_SpecialSCChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;
            NY3DBRule.OPTION_SpecialSC_KeyRule(Project);
            NY3DBRule.OPTION_MotorRecoverRule(Project);
            NY3DBRule.OPTION_ToggleOnOffRule(Project);
            NY3DBRule.OPTION_OneWireRule(Project);
            NY3DBRule.OPTION_ModeSwitchRule(Project);
            NY3DBRule.OPTION_InternalFeedbackRule(option);
            NY3DBRule.OPTION_OKY1Sentence(Project);
        }
    }
}
