/*
 * Reacts to a change of the one-wire switch. It reapplies the one-wire and one-wire input rules,
 * then the other options that share pins, the sentence count limit and the POP range. It then
 * rechecks the sentence range of every NY3DB pin and the output type of pins 35 and 41, and
 * revalidates both sentence pages.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_OneWireChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_OneWireChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;

            NY3DBRule.OPTION_OneWireRule(Project);

            NY3DBRule.OPTION_OneWire_InputRule(Project);

            NY3DBRule.OPTION_MotorRecoverRule(Project);

            NY3DBRule.OPTION_ToggleOnOffRule(Project);

            NY3DBRule.OPTION_SpecialSCRule(Project);

            NY3DBRule.OPTION_InternalFeedbackRule(option);

            NY3DBRule.OPTION_OKY1Sentence(Project);

            NY3DBRule.SENTENCE_MaxSentenceCountRule(Project);

            NY3DBRule.SENTENCE_POP_RangeRule(Project);

            // Covers every pin type listed for the NY3DB series, not only the pins the project
            // holds.
            foreach (var p in Core.Factory.OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.Pins))
            {
                NY3DBRule.SENTENCE_PIN_RangeRule(p, Project);
            }

            // Only pins 35 and 41 get the output type rule, and either pin is skipped when the
            // project lacks it.
            foreach (var pin in new PinType[] { PinType.PIN35, PinType.PIN41 })
			{
                if(OptionFactory.TryGetPin<NY3Pin>(Project.Pins, pin, out var p))
                {
                    NY3DBRule.PIN_OutputTypeRule(p, Project);
                }
            }

            new NY3DBRule_SentenceChange(Project).Excuse();
            new NY3DBRule_SentenceChange_2nd(Project).Excuse();
        }
    }
}
