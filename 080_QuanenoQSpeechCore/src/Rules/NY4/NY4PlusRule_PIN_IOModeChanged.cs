/*
 * Re-applies the NY4 rules after one pin's IO mode is changed. The changed pin, named by this.Pin,
 * gets the IO mode, output type, input type and trigger rules. Then every pin's sentence range is
 * re-checked and the sentence and step table rules run. Each OKY select pin whose option is On is
 * re-checked. The output signal rule then runs for the changed pin on the page-one and page-two
 * sentences.
 */
using System.Collections.Generic;

using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_PIN_IOModeChanged : AbstractPinRule<PinIoModeType>
    {
        public NY4PlusRule_PIN_IOModeChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (this.Project.Option as NY4Option);
            var pin = (this.Project.Pins[this.Pin] as NY4Pin);

            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_OutputTypeRule(pin, this.Project);
            NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
            NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
            NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);

            // The ranges of all pins are re-checked, not only the changed one, and this runs
            // before the sentence rules that follow.
            foreach (KeyValuePair<PinType, IPin> p in this.Project.Pins)
            {
                NY4PlusRule.SentenceRangeRule((p.Value as NY4Pin), this.Project, false);
            }

            NY4PlusRule.SentenceRule(this.Project);
            NY4PlusRule.Sentence2ndRule(this.Project);
            NY4PlusRule.OKYStepTableRule(this.Project);
            // The OKY select pins are re-checked after the step table rule.
            if (option.Oky1Select.Value == SwitchType.On)
            {
                NY4PlusRule.PIN_OKYResetOnOffRule((this.Project.Pins[option.Oky1Select.Key.Value] as NY4Pin), this.Project);
            }
            if (option.Oky2Select.Value == SwitchType.On)
            {
                NY4PlusRule.PIN_OKYResetOnOffRule((this.Project.Pins[option.Oky2Select.Key.Value] as NY4Pin), this.Project);
            }
            NY4PlusRule.OutputSignalRule(this.Project.Sentences, option, pin, this.Project);
            NY4PlusRule.OutputSignalRule(this.Project.Sentences_Page2, option, pin, this.Project);
        }
    }
}
