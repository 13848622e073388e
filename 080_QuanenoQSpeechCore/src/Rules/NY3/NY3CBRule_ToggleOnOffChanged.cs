/*
 * When toggle on/off changes, the toggle key rule runs first and then the one-wire rule, both
 * against the whole project.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Toggle ON OFF改變法規
    /// </summary>
    internal class NY3CBRule_ToggleOnOffChanged : AbstractRule<SwitchType>
    {
        public NY3CBRule_ToggleOnOffChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3CBRule.OPTION_ToggleOnOffKeyRule(Project);
            NY3CBRule.OPTION_OneWireRule(Project);
        }
    }
}
