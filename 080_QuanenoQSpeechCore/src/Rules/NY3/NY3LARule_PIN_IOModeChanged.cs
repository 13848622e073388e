/*
 * Responds to a pin switching between input and output. It re-runs the chain of per-pin rules for
 * output type, input type, trigger function, debounce, trigger mode, reset, output current, step
 * output signal and sentence range, then the project sentence rule. It then updates every main
 * step's output signal for that pin.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 這方法有四種狀態的切換
    ///     1) InPut->OutPut 輸出型
    ///     2) OutPut -> InPut 觸發型
    ///     3) InPut -> InPut
    ///     4) OutPut -> OutPut
    /// </summary>
    class NY3LARule_PIN_IOModeChanged:AbstractPinRule<PinIoModeType>
    {
        public NY3LARule_PIN_IOModeChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)this.Project.Option;
            NY3Pin pin = null;
            if (!OptionFactory.TryGetPin(this.Project.Pins, Pin, out pin))
            {
                return;
            }            
            // Pin-level rules run before the project sentence rule, so the sentence rule sees the
            // pin's updated settings.
            NY3LARule.PIN_OutputTypeRule(pin);
            NY3LARule.PIN_InputTypeRule(option, pin);
            NY3LARule.PIN_TriggerFunctionRule(option, pin);
            NY3LARule.PIN_DebounceRule(option, pin);
            NY3LARule.PIN_TriggerModeRule(option, pin);
            NY3LARule.PIN_ResetOnOffRule(this.Project, pin);
            NY3LARule.PIN_OutputCurrentRule(pin);
            NY3LARule.STEP_OutputSignalRule(pin);            
            NY3LARule.PIN_SentenceRangeRule(option, pin);
            NY3LARule.SentenceRule(this.Project);
            NY3Pin okyPin = null;
            // SW0's reset on/off rule is also re-run when a different pin changed. When SW0 itself
            // changed, the earlier call already covered it.
            if ((Pin != PinType.SW0) && OptionFactory.TryGetPin(this.Project.Pins, PinType.SW0, out okyPin))
            {
                NY3LARule.PIN_ResetOnOffRule(this.Project, okyPin);
            }
            // Each main step rebuilds its signal list for the pin, and the signal stays editable
            // only while the pin is an output. For example, switching ROM0 from Output to Input
            // disables ROM0's signal in every main step and clears it to None.
            foreach (var step in this.Project.Sentences[StepTableType.Main])
            {
                NY3LARule.GetOutputSignalList(step, pin);
                step.OutputSignal[Pin].Enabled = this.Project.Pins[Pin].IO.Value == PinIoModeType.Output;
                if (Value == PinIoModeType.Input)
                {
                    step.OutputSignal[Pin].Value = StepOutputSignalType.None;
                }
            }
        }
    }
}
