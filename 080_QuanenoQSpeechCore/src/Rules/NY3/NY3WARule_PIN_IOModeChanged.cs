/*
 * After one pin's IO mode changes, re-runs that pin's dependent rules. Then it runs the
 * project-wide toggle, sentence and step-table rules, sentence ranges for every pin, and
 * output-signal rules on both sentence pages. When the mode really changed, the pin's enabled
 * output type or sink current is reset to a fixed value. If KD0a, KD0b and KD0c all end up as
 * inputs, power-on play is switched on.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_PIN_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        public NY3WARule_PIN_IOModeChanged(QSpeechProject project) : base(project)
        {

        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;
            var pin = (NY3Pin)Project.Pins[Pin];

            // IO_MODE Change effect
            NY3WARule.PIN_IOModeRule(pin, option);
            NY3WARule.PIN_SinkCurrentRule(pin);   //配合修改输出信号
            NY3WARule.PIN_OutputTypeRule(pin,Project); //配合修改输出信号
            NY3WARule.PIN_InputTypeRule(pin, option);
            NY3WARule.PIN_TriggerFunctionRule(pin, option);
            NY3WARule.PIN_DebounceRule(pin, option);
            NY3WARule.PIN_Debounce_2ndRule(pin, option);
            NY3WARule.PIN_TriggerModeRule(pin, option);
            NY3WARule.PIN_TriggerMode_2ndRule(pin, option);
            // The reset rule always targets KD0a, whichever pin changed.
            NY3WARule.PIN_ResetOnOffRule((NY3Pin)Project.Pins[PinType.KD0a], Project);
            // Performance Effect
            NY3WARule.OPTION_ToggleOnOffRule(Project);
            NY3WARule.SentenceRule(Project);
            NY3WARule.Sentence2ndRule(Project);
            NY3WARule.OKYStepTableRule(Project);
            // ExValue != Value skips this when the mode is set to the value it already had. Only
            // KD0a gets CMOSOC, and only while its output type is enabled.
            if (ExValue != Value && pin.PinType == PinType.KD0a && pin.OutputOption.OutputType.Enabled)
            {
                pin.OutputOption.OutputType.Value = PinOutputType.CMOSOC;
            }


            // Applies to any pin whose sink current option is enabled; it is set to LEVEL_6 only
            // on a real change.
            if (ExValue != Value && pin.OutputOption.SinkCurrent.Enabled)
            {
                pin.OutputOption.SinkCurrent.Value = SinkCurrentType.LEVEL_6;
            }


            // Every pin's sentence range is re-evaluated, not only the pin that changed.
            foreach (var item in Project.Pins)
            {
                NY3WARule.SentenceRangeRule((NY3Pin)item.Value, Project);
            }
            NY3WARule.OutputSignalRule(Project.Sentences, option, pin, Project);
            NY3WARule.OutputSignalRule(Project.Sentences_Page2, option, pin, Project);

            // Checked after all rules have run, so it sees IO values those rules may have changed.
            // It only ever turns power-on play on, never off.
            if (Project.Pins[PinType.KD0a].IO.Value == PinIoModeType.PIN_INPUT
                && Project.Pins[PinType.KD0b].IO.Value == PinIoModeType.PIN_INPUT
                && Project.Pins[PinType.KD0c].IO.Value == PinIoModeType.PIN_INPUT)
            {
                option.PowerOnPlay.Value = SwitchType.ON;
            }
        }
    }
}
