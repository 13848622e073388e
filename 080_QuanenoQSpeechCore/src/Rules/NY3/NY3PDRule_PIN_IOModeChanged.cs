/*
 * Reacts to a change in one pin's IO mode. It reapplies that pin's own rules, the PIN2 and PIN6
 * reset, and the dependent options. When the mode really changed, it resets the pin's output type
 * and sink current. It then updates the sentences, every NY3PD pin's sentence range, the POP
 * range, the step table and the total ROM size, and finally the pin's output signal.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_PIN_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        public NY3PDRule_PIN_IOModeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;

            // A pin missing from the project's pin set ends the rule with nothing changed.
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Pin, out NY3Pin target))
            {
                return;
            }

            NY3PDRule.PIN_IOModeRule(target, option);
            NY3PDRule.PIN_SinkCurrentRule(target);
            NY3PDRule.PIN_OutputTypeRule(target, Project);
            NY3PDRule.PIN_InputTypeRule(target, option);
            NY3PDRule.PIN_TriggerFunctionRule(target, option);
            NY3PDRule.PIN_DebounceRule(target, option);
            NY3PDRule.PIN_TriggerModeRule(target, option);
            NY3PDRule.PIN_ResetOnOffRule(Project, PinType.PIN2);
            NY3PDRule.PIN_ResetOnOffRule(Project, PinType.PIN6);

            NY3PDRule.OPTION_ToggleOnOffRule(Project);
            NY3PDRule.OPTION_OneWireRule(Project);

            // ExValue equal to Value means the mode did not change, so the current choices stay.
            // Otherwise, output type goes back to Speaker and sink current to MA20, but only where
            // the rules above left those settings enabled.
            if (ExValue != Value && target.OutputOption.OutputType.Enabled)
            {
                target.OutputOption.OutputType.Value = PinOutputType.Speaker;
            }
            //.... speaker ....//
            if (ExValue != Value && target.OutputOption.SinkCurrent.Enabled)
            {
                target.OutputOption.SinkCurrent.Value = SinkCurrentType.MA20;
            }


            NY3PDRule.SentenceRule(Project);

            foreach (var key in OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.Pins))
            {
                NY3PDRule.SENTENCE_PIN_RangeRule(key, Project);
            }
            NY3PDRule.SENTENCE_POP_RangeRule(Project);
            NY3PDRule.OKYStepTableRule(Project);
            Project.CaculateTotalRomSize();
            NY3PDRule.OutputSignalRule(Project.Chip.ICSeries, Project.Sentences, option, target);
        }
    }
}
