/*
 * A change of a pin's debounce setting only re-runs the project's anti-noise debounce option rule.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_PIN_DebounceChanged : AbstractRule<DebounceType>
    {
        public NY3DBRule_PIN_DebounceChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3DBRule.OPTION_AntiNoiseDebounceRule(Project);
        }
    }
}
