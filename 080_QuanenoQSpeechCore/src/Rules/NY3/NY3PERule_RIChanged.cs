/*
 * When the RI trigger mode changes, re-applies only the toggle on/off option rule to the project.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;

    internal class NY3PERule_RIChanged : AbstractRule<PinTriggerMode3>
    {
        public NY3PERule_RIChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3PERule.OPTION_ToggleOnOffRule(this.Project);
        }
    }
}
