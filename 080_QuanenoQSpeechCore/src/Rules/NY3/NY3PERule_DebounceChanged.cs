/*
 * When a debounce setting changes, re-applies the NY3PE anti-noise debounce option rule to the
 * whole project.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;

    internal class NY3PERule_DebounceChanged : AbstractRule<DebounceType>
    {
        public NY3PERule_DebounceChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3PERule.OPTION_AntiNoiseDebounceRule(this.Project);
        }
    }
}
