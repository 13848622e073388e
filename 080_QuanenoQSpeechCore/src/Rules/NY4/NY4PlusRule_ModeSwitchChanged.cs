/*
 * Re-applies the NY4 rule set after the mode switch option is turned on or off. Excuse first
 * re-checks the switch's own pin, found through option.ModeSwitch.Key, and forces that pin to
 * Input when the new value is On. It then runs the sentence range, step table and trigger rules
 * over every pin. It ends with the option-level rules, the second-page sentence rule and the
 * power-on rules. All rules read and change the shared project and its NY4Option, so the call
 * order decides which rule sees which earlier change.
 */
using System.Collections.Generic;

using Quaneno.Bin.Core.Options;


namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_ModeSwitchChanged : AbstractRule<SwitchType>
    {
        public NY4PlusRule_ModeSwitchChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            // Project.Option must be an NY4Option; otherwise the as cast gives null and the next
            // member access throws.
            var option = (this.Project.Option as NY4Option);
            var pin = (this.Project.Pins[option.ModeSwitch.Key.Value] as NY4Pin);

            NY4PlusRule.PIN_IOModeRule(this.Project.Chip.Value, pin, option);
            // The IO mode rule runs just before this. When the switch is On, the pin ends as Input
            // whatever that rule chose; when it is Off, the rule's result stands.
            if (this.Value == SwitchType.On)
            {
                pin.IO.Value = PinIoModeType.Input;
            }

            // OKYStepTableRule runs once for each pin inside this loop and once more after the
            // option rules near the end.
            foreach (KeyValuePair<PinType, IPin> p in this.Project.Pins)
            {
                pin = (p.Value as NY4Pin);
                NY4PlusRule.SentenceRangeRule(pin, this.Project, false);
                NY4PlusRule.OKYStepTableRule(this.Project);

                NY4PlusRule.PIN_TriggerModeRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_TriggerMode_2ndRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_TriggerFunctionRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_OKYResetOnOffRule(pin, this.Project);
                NY4PlusRule.PIN_LevelSequentialRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_DebounceRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_InputTypeRule(pin, option, this.Project);
                NY4PlusRule.PIN_ToggleOnOffRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_EdgeLoopRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_LoopOnOffRule(this.Project.Chip.Value, pin, option);
                NY4PlusRule.PIN_LoopEndRule(this.Project.Chip.Value, pin, option);
            }

            NY4PlusRule.OPTION_ModeSwitch_InputRule(this.Project);
            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky1SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_Oky2SelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_PauseResumeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_TestModeRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ResetRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_VolumeSelectRule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
            NY4PlusRule.Sentence2ndRule(this.Project);
            NY4PlusRule.OKYStepTableRule(this.Project);
            NY4PlusRule.OPTION_PowerOnPlay_2ndRule(option);
            NY4PlusRule.OPTION_PowerOnLoop_2ndRule(option);
            NY4PlusRule.OPTION_POPInterrupt_2ndRule(option);
            NY4PlusRule.POPRangeRule(this.Project);
        }
    }
}
