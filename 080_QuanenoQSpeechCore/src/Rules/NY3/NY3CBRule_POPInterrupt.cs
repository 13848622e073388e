/*
 * When the POP interrupt switch changes, only the toggle on/off rule is re-run; the new switch
 * value is not read here.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// POP中斷模式改變
    /// </summary>
    internal class NY3CBRule_POPInterrupt : AbstractRule<SwitchType>
    {
        public NY3CBRule_POPInterrupt(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3CBRule.OPTION_ToggleOnOffRule(Project);
        }
    }
}
