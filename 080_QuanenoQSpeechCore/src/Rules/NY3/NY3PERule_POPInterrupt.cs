/*
 * When the POP interrupt switch changes, re-applies only the toggle on/off option rule to the
 * project.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;

    internal class NY3PERule_POPInterrupt : AbstractRule<SwitchType>
    {
        public NY3PERule_POPInterrupt(QSpeechProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            NY3PERule.OPTION_ToggleOnOffRule(this.Project);
        }
    }
}
