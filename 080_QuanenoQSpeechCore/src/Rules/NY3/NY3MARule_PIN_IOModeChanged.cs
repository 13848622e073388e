/*
 * Reapplies pin, option and sentence rules after a pin's IO mode changes. The changed pin's IO,
 * output, input, debounce and trigger rules run first, followed by PE0's reset rule, the toggle
 * and sentence rules, and the step table rule. When the mode really changed, output type and sink
 * current get fresh values where enabled. Every pin's sentence range is then rechecked, and output
 * signals are recomputed for both sentence pages.
 */
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Tools;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_PIN_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        public NY3MARule_PIN_IOModeChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)this.Project.Option;
            NY3Pin pin = (NY3Pin)this.Project.Pins[this.Pin];
            NY3MARule.PIN_IOModeRule(pin, option);
            NY3MARule.PIN_SinkCurrentRule(pin);
            NY3MARule.PIN_OutputTypeRule(pin, this.Project);
            NY3MARule.PIN_InputTypeRule(pin, option);
            NY3MARule.PIN_TriggerFunctionRule(pin, option);
            NY3MARule.PIN_DebounceRule(pin, option);
            NY3MARule.PIN_Debounce_2ndRule(pin, option);
            NY3MARule.PIN_TriggerModeRule(pin, option);
            NY3MARule.PIN_TriggerMode_2ndRule(pin, option);
            // Reset is evaluated on PE0 whichever pin changed.
            NY3MARule.PIN_ResetOnOffRule((NY3Pin)this.Project.Pins[PinType.PE0], this.Project);
            NY3MARule.OPTION_ToggleOnOffRule(this.Project);
            NY3MARule.SentenceRule(this.Project);
            NY3MARule.Sentence2ndRule(this.Project);
            NY3MARule.OKYStepTableRule(this.Project);
            // Runs only when the mode actually changed, so reapplying the same mode keeps the PE0
            // output type as it was; Level is written only if the earlier rules left the field
            // enabled.
            if (this.ExValue != this.Value && pin.PinType == PinType.PE0 && pin.OutputOption.OutputType.Enabled)
            {
                pin.OutputOption.OutputType.Value = PinOutputType.Level;
            }
            // The same change check applies to any pin: sink current becomes HighHigh only if the
            // field is still enabled.
            if (this.ExValue != this.Value && pin.OutputOption.SinkCurrent.Enabled)
            {
                pin.OutputOption.SinkCurrent.Value = SinkCurrentType.HighHigh;
            }
            // All pins, not only the changed one, get their sentence range rule.
            foreach (var item in this.Project.Pins)
            {
                NY3MARule.SentenceRangeRule((NY3Pin)item.Value, this.Project);
            }

            // Output signals are recomputed separately for the first and second sentence pages.
            NY3MARule.OutputSignalRule(this.Project.Chip.ICSeries, this.Project.Sentences, option, pin, this.Project);
            NY3MARule.OutputSignalRule(this.Project.Chip.ICSeries, this.Project.Sentences_Page2, option, pin, this.Project);
        }
    }
}
