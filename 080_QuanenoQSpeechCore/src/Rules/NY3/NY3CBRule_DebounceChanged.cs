/*
 * Reacts to a debounce change by re-running the project-wide anti-noise debounce rule; the new
 * debounce value itself is not read here.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 防按鍵誤動作
    /// </summary>
    internal class NY3CBRule_DebounceChanged : AbstractRule<DebounceType>
    {
        public NY3CBRule_DebounceChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3CBRule.OPTION_AntiNoiseDebounceRule(Project);
        }
    }
}
