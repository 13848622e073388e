/*
 * Re-runs the rules after a pin's IO mode changes. Excuse looks up the changed pin and runs its
 * full rule set. Both the output-side and input-side rules run, whichever mode was chosen. It then
 * re-checks the sentence range of every NY4 pin, the sentence and step table rules, and the reset
 * on/off rule for each Oky select key pin set to A. Last, it runs the output signal rule for the
 * changed pin against both sentence pages.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 【Excuuse】IOMode変更による影響
    /// PIO1～12
    /// </summary>
    /// <remarks>
    /// 【タイミング】IOModerの変更時
    /// </remarks>
    class IxbeZoRule_PIN_IOModeChanged :
        AbstractPinRule<PinIoModeType>
    {
        /// <summary>
        /// 【Initialize】
        /// </summary>
        /// <param name="project"></param>
        public IxbeZoRule_PIN_IOModeChanged(
            QSpeechProject project) :
            base(project)
        {
        }

        /// <summary>
        /// 【Excuse】ルールエンジンを実行します
        /// </summary>
        public override void Excuse()
        {
            // The cast assumes the project's option is an NY4Option.
            NY4Option option = (NY4Option)this.Project.Option;

            NY4Pin pin;
            // If this.Pin names no pin in the project, nothing is re-checked.
            if (!OptionFactory.TryGetPin(this.Project.Pins, this.Pin, out pin))
                return;

            // The IO mode rule runs first. The output and input type rules that follow each see
            // the pin's settled mode.
            IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option, null);
            IxbeZoRule.PIN_OutputTypeRule(pin, this.Project);
            IxbeZoRule.PIN_InputTypeRule(pin, option, this.Project);
            IxbeZoRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_OKYResetOnOffRule(pin, this.Project);
            IxbeZoRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
            IxbeZoRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);

            // Changing one pin's mode can affect every pin's sentence range, so all pins are
            // re-checked before the sentence and step table rules.
            foreach (var item in OptionFactory.GetPins<NY4Pin>(this.Project.Pins))
            {
                IxbeZoRule.SentenceRangeRule(item.Value, this.Project, false);
            }
            IxbeZoRule.SentenceRule(this.Project);
            IxbeZoRule.Sentence2ndRule(this.Project);
            IxbeZoRule.OKYStepTableRule(this.Project);

            NY4Pin pin1;
            // pin1 is reused for both select keys. Only selects set to A are handled, and a
            // missing key pin is skipped.
            if (option.Oky1Select.Value == SwitchType.A)
            {
                if (OptionFactory.TryGetPin(
                    this.Project.Pins,
                    option.Oky1Select.Key.Value,
                    out pin1))
                    IxbeZoRule.PIN_OKYResetOnOffRule(pin1, this.Project);
            }
            if (option.Oky2Select.Value == SwitchType.A)
            {
                if (OptionFactory.TryGetPin(
                    this.Project.Pins,
                    option.Oky2Select.Key.Value,
                    out pin1))
                    IxbeZoRule.PIN_OKYResetOnOffRule(pin1, this.Project);
            }

            // The output signal rule runs once for each sentence page, page 1 and then page 2,
            // with the changed pin.
            IxbeZoRule.OutputSignalRule(this.Project.Sentences, option, pin, this.Project);
            IxbeZoRule.OutputSignalRule(this.Project.Sentences_Page2, option, pin, this.Project);
        }
    }
}
