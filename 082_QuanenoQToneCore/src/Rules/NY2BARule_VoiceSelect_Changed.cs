/*
 * When voice-select mode changes, this rule re-applies the toggle, edge-loop, toggle-key and
 * level-sequential option rules. Then, for each NY2Pin, it runs the IO-mode rule followed by the
 * sentence-range rule. Nothing runs unless the project option is an NY2Option.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 多音人語系切換模式 變更事件
    /// </summary>
    internal class NY2BARule_VoiceSelect_Changed : AbstractRule<Quaneno.Bin.Core.Options.SwitchType>
    {
        public NY2BARule_VoiceSelect_Changed(QToneProject project) : base(project)
        { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY2Option;

            if (option != null)
            {
                NY2BARule.OPTION_Toggle_Rule(this.Project, option);
                NY2BARule.OPTION_EdgeLoop_Rule(this.Project, option);
                NY2BARule.OPTION_Toggle_Key_Rule(this.Project, option);
                NY2BARule.OPTION_LevelSequential_Rule(option);
                var pins = this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>();

                foreach (var localPin in pins)
                {
                    NY2BARule.PIN_PinIOMode_Rule(option, localPin);
                    // Each pin's sentence range is re-checked right after its IO-mode rule, in the
                    // same iteration.
                    NY2BARule.SENTENCE_SentenceRange_Rule(option, localPin);
                }
            }
        }
    }
}
