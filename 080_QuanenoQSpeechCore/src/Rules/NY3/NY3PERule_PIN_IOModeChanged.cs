/*
 * Carries a pin's IO-mode change through the project. It runs the pin output and input rules, the
 * IO1 and IO3 reset rules, and the toggle and one-wire options. It then applies the sentence
 * ranges for every NY3PE pin, the POP range and the sentence rule. Finally it updates this pin's
 * output signal in every step, the OKY step table and the total ROM size.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;
    using System.Linq;

    internal class NY3PERule_PIN_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        public NY3PERule_PIN_IOModeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)this.Project.Option;

            // Nothing runs when the changed pin is not in the project.
            if (!OptionFactory.TryGetPin<NY3Pin>(this.Project.Pins, Pin, out var pin))
            {
                return;
            }

            NY3PERule.PIN_OutputSignalRule(option, pin);
            NY3PERule.PIN_SinkCurrentRule(pin);

            NY3PERule.PIN_OutputTypeRule(pin, this.Project);

            NY3PERule.PIN_InputTypeRule(pin, option);
            NY3PERule.PIN_TriggerFunctionRule(pin, option);
            NY3PERule.PIN_DebounceRule(pin, option);
            NY3PERule.PIN_TriggerModeRule(pin, option);
            // The reset rule covers both IO1 and IO3 whichever pin changed, followed by the
            // project-wide toggle and one-wire options.
            NY3PERule.PIN_ResetOnOffRule(this.Project, PinType.IO1);
            NY3PERule.PIN_ResetOnOffRule(this.Project, PinType.IO3);
            NY3PERule.OPTION_ToggleOnOffRule(this.Project);
            NY3PERule.OPTION_OneWireRule(this.Project);

            foreach (PinType ic in OptionFactory.GetList<PinType>(ChipSeries.NY3PE, ItemType.Pins))
            {
                NY3PERule.SENTENCE_PIN_RangeRule(ic, this.Project);
            }

            NY3PERule.SENTENCE_POP_RangeRule(this.Project);
            NY3PERule.SentenceRule(this.Project);
            foreach (NY3StepTable step in this.Project.Sentences.Items.Select(item => item.Value))
            {
                foreach (var ss in step)
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_1(this.Project.Chip.ICSeries, ss, pin);
                    // Each step's signal for the changed pin follows the pin's
                    // OutputSignalEnabled; a disabled signal is reset to None.
                    ss.OutputSignal[this.Pin].Enabled = pin.OutputSignalEnabled;
                    if (!ss.OutputSignal[this.Pin].Enabled)
                    {
                        ss.OutputSignal[this.Pin].Value = StepOutputSignalType.None;
                    }
                }
            }

            NY3PERule.OKYStepTableRule(this.Project);

            // The ROM total is recomputed only after the sentences and step tables have changed.
            this.Project.CaculateTotalRomSize();
        }
    }
}
