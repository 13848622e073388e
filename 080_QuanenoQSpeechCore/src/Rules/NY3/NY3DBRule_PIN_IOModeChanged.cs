/*
 * Reapplies pin and sentence rules after one pin's IO mode changes. Pin-level rules run on the
 * changed pin, the reset rules always run on P10 and P43, and then the toggle and one-wire options
 * follow. Next come the sentence tables, the five pin ranges, the POP range, the OKY step table
 * and the ROM total. Finally, the output signal of both sentence tables is recomputed for the
 * changed pin.
 */
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3DBRule_PIN_IOModeChanged : AbstractPinRule<Quaneno.Bin.Core.Options.PinIoModeType>
    {
        public NY3DBRule_PIN_IOModeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            // If TryGetPin finds no NY3Pin for Pin, the method returns and nothing is changed.
            if (!OptionFactory.TryGetPin(Project.Pins, Pin, out NY3Pin pin))
            {
                return;
            }


            NY3DBRule.PIN_IOModeRule(pin, option);
            NY3DBRule.PIN_SinkCurrentRule (pin);
            NY3DBRule.PIN_OutputTypeRule(pin, Project);
            NY3DBRule.PIN_InputTypeRule(pin, option);
            NY3DBRule.PIN_TriggerFunctionRule(pin, option);
            NY3DBRule.PIN_DebounceRule(pin, option);
            NY3DBRule.PIN_Debounce_2ndRule(pin, option);
            NY3DBRule.PIN_TriggerModeRule(pin, option);
            NY3DBRule.PIN_TriggerMode_2ndRule(pin, option);
            NY3DBRule.PIN_ResetOnOffRule(Project, Quaneno.Bin.Core.Options.PinType.P10);
            NY3DBRule.PIN_ResetOnOffRule(Project, Quaneno.Bin.Core.Options.PinType.P43);
            NY3DBRule.OPTION_ToggleOnOffRule(Project);
            NY3DBRule.OPTION_OneWireRule(Project);

            // Only a real mode change (ExValue differs from Value) resets output type to PUSH_PULL
            // and sink current to LV2, and only for fields the rules above left enabled.
            // Reselecting the same mode keeps the existing choices.
            if (ExValue != Value && pin.OutputOption.OutputType.Enabled)
            {
                pin.OutputOption.OutputType.Value = Quaneno.Bin.Core.Options.PinOutputType.PUSH_PULL;
            }
            if (ExValue != Value && pin.OutputOption.SinkCurrent.Enabled)
            {
                pin.OutputOption.SinkCurrent.Value = Quaneno.Bin.Core.Options.SinkCurrentType.LV2;
            }

            NY3DBRule.SentenceRule(Project);
            NY3DBRule.Sentence2ndRule(Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P10, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P43, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P11, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P20, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(Quaneno.Bin.Core.Options.PinType.P41, Project);

            NY3DBRule.SENTENCE_POP_RangeRule(Project);
            NY3DBRule.OKYStepTableRule(Project);

            Project.CaculateTotalRomSize();

            NY3DBRule.OutputSignalRule(Project.Chip.ICSeries, Project.Sentences, option, pin);
            NY3DBRule.OutputSignalRule(Project.Chip.ICSeries, Project.Sentences_Page2, option, pin);
        }
    }
}
