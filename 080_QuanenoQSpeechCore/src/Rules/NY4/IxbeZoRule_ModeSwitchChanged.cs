/*
 * Re-runs the NY4 rules after the mode switch setting changes. Excuse looks up the pin named by
 * the switch's key and applies the IO mode rule to it, forcing it to input when the new value is
 * A. It then runs the sentence range, step table and per-pin rules on every NY4 pin, followed by
 * the option-level rules and the power-on and POP rules. All rules read and write the shared
 * Project and its NY4Option, so each step sees what the earlier steps changed.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// 【Excuuse】Mode SW変更による影響
    /// </summary>
    /// <remarks>
    /// 【タイミング】modeswitchの変更時
    /// </remarks>
    class IxbeZoRule_ModeSwitchChanged :
        AbstractRule<SwitchType>
    {
        /// <summary>
        /// 【Initialize】
        /// </summary>
        /// <param name="project"></param>
        public IxbeZoRule_ModeSwitchChanged(
            QSpeechProject project) :
            base(project)
        {
        }

        /// <summary>
        /// 【Excuse】ルールエンジンを実行します
        /// </summary>
        public override void Excuse()
        {
            // The cast assumes the project carries an NY4Option; any other option type throws
            // InvalidCastException here.
            NY4Option option = (NY4Option)this.Project.Option;

            NY4Pin modeSwitchPin;
            // If the switch's key names no pin in Project.Pins, the method returns and nothing is
            // re-checked, not even the option-level rules further down.
            if (!OptionFactory.TryGetPin<NY4Pin>(
                this.Project.Pins,
                option.ModeSwitch.Key.Value,
                out modeSwitchPin))
                return;

            IxbeZoRule.PIN_IOModeRule(this.Project.Chip.Value, modeSwitchPin, option, null);
            // This runs after PIN_IOModeRule, so for A the mode rule's result is overridden with
            // input. For other values the pin keeps whatever the mode rule left.
            if (this.Value == SwitchType.A)
                modeSwitchPin.IO.Value = PinIoModeType.Input;
            // The per-pin pass runs after the switch pin is settled, so the switch pin's new IO
            // mode is seen when its own rules run. OKYStepTableRule runs once for each pin here
            // and again after the option rules.
            foreach (var item in OptionFactory.GetPins<NY4Pin>(this.Project.Pins))
            {
                IxbeZoRule.SentenceRangeRule(item.Value, this.Project, false);
                IxbeZoRule.OKYStepTableRule(this.Project);

                IxbeZoRule.PIN_TriggerModeRule(this.Project.Chip.Value, item.Value, option);
                IxbeZoRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, item.Value, option);
                IxbeZoRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, item.Value, option);
                IxbeZoRule.PIN_OKYResetOnOffRule(item.Value, this.Project);
                IxbeZoRule.PIN_LevelSequentialRule(this.Project.Chip.Value, item.Value, option);
                IxbeZoRule.PIN_DebounceRule(this.Project.Chip.Value, item.Value, option);
                IxbeZoRule.PIN_InputTypeRule(item.Value, option, this.Project);
                IxbeZoRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, item.Value, option);
                IxbeZoRule.PIN_EdgeLoopRule(this.Project.Chip.Value, item.Value, option);
                IxbeZoRule.PIN_LoopOnOffRule(this.Project.Chip.Value, item.Value, option);
                IxbeZoRule.PIN_LoopEndRule(this.Project.Chip.Value, item.Value, option);
            }
            // The option-level rules run only after every pin has been re-checked, so they see the
            // updated pin states.
            IxbeZoRule.OPTION_ModeSwitch_InputRule(this.Project);

            IxbeZoRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            IxbeZoRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
            IxbeZoRule.Sentence2ndRule(this.Project);
            IxbeZoRule.OKYStepTableRule(this.Project);

            // These power-on and POP rules run last and take only the option, apart from
            // POPRangeRule, which takes the whole project.
            IxbeZoRule.OPTION_PowerOnPlay_2ndRule(option);
            IxbeZoRule.OPTION_PowerOnLoop_2ndRule(option);
            IxbeZoRule.OPTION_POPInterrupt_2ndRule(option);
            IxbeZoRule.POPRangeRule(this.Project);
        }
    }
}
