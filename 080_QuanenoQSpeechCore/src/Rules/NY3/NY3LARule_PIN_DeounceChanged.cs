/*
 * Any pin debounce change re-runs the project-wide anti-noise debounce option rule; the new
 * debounce value itself is not read.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_PIN_DeounceChanged : AbstractRule<DebounceType>
    {
        public NY3LARule_PIN_DeounceChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            NY3LARule.OPTION_AntiNoiseDebounceRule(this.Project);
        }
    }
}
