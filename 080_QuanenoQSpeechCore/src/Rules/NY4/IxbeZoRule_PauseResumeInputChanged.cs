/*
 * Handles a change of the pin assigned to pause/resume input. If pause/resume is switched On, the
 * rule first reruns the chip-dependent option rules. It then runs the full per-pin rule set twice:
 * first on the pin in ExValue, which is the pin that loses the role, then on the pin in Value,
 * which is the pin that gains it. Running the option rules first means both pins are recomputed
 * against the updated options. Both pin passes use the same fourteen steps in the same order.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_PauseResumeInputChanged : AbstractRule<PinType>
    {
        public IxbeZoRule_PauseResumeInputChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            // When pause/resume is Off, nothing is recomputed. A pin change made while Off leaves
            // the old pin and the new pin exactly as they were.
            if (option.PauseResume.Value == SwitchType.On)
            {
                //Option_MotorRecover1
                IxbeZoRule.OPTION_MotorRecover1Rule(Project.Chip.Value, option);
                //Option_MotorRecover2
                IxbeZoRule.OPTION_MotorRecover2Rule(Project.Chip.Value, option);
                //Option_Oky1Select
                IxbeZoRule.OPTION_Oky1SelectRule(Project.Chip.Value, option);
                //Option_Oky2Select
                IxbeZoRule.OPTION_Oky2SelectRule(Project.Chip.Value, option);
                //Option_ModeSwitch
                IxbeZoRule.OPTION_ModeSwitchRule(Project.Chip.Value, option);
                //Option_TestMode
                IxbeZoRule.OPTION_TestModeRule(Project.Chip.Value, option);
                //Option_Reset
                IxbeZoRule.OPTION_ResetRule(Project.Chip.Value, option);
                //Option_VolumeSelect
                IxbeZoRule.OPTION_VolumeSelectRule(Project.Chip.Value, option);
                //Option_MatrixCombination
                IxbeZoRule.OPTION_MatrixCombinationRule(Project.Chip.Value, option);

                // The old pin is processed first and releases its Pause/Resume role. If it is not
                // found, it is skipped and the new pin is still handled.
                if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, ExValue, out NY4Pin k))
                {
                    //Pin_IO
                    IxbeZoRule.PIN_IOModeRule(Project.Chip.Value, k, option);
                    //Pin_Trigger Mode
                    IxbeZoRule.PIN_TriggerModeRule(Project.Chip.Value, k, option);
                    //Pin_Trigger Mode 2nd
                    IxbeZoRule.PIN_TriggerMode_2ndRule(Project.Chip.Value, k, option);
                    //Pin_Debounce
                    IxbeZoRule.PIN_DebounceRule(Project.Chip.Value, k, option);
                    //Pin_Input Type
                    IxbeZoRule.PIN_InputTypeRule(k, option, Project);
                    //Pin_Toggle On/Off
                    IxbeZoRule.PIN_ToggleOnOffRule(Project.Chip.Value, k, option);
                    //Pin_Trigger Function
                    IxbeZoRule.PIN_TriggerFunctionRule(Project.Chip.Value, k, option);
                    //Pin_OKY Reset On/Off
                    IxbeZoRule.PIN_OKYResetOnOffRule(k, Project);
                    //Pin_Level Sequential
                    IxbeZoRule.PIN_LevelSequentialRule(Project.Chip.Value, k, option);
                    //Pin_Edge Loop
                    IxbeZoRule.PIN_EdgeLoopRule(Project.Chip.Value, k, option);
                    //Pin_Loop On/Off
                    IxbeZoRule.PIN_LoopOnOffRule(Project.Chip.Value, k, option);
                    //Pin_Loop End
                    IxbeZoRule.PIN_LoopEndRule(Project.Chip.Value, k, option);
                    //Range Restore
                    IxbeZoRule.SentenceRangeRule(k, Project, false);
                    //OKY Step Table
                    IxbeZoRule.OKYStepTableRule(Project);
                }

                // A missing new pin returns here. This is the last step, so the return only skips
                // the new pin's block, and the old pin's changes remain. When both pins are found,
                // OKYStepTableRule runs twice, once at the end of each block. Both blocks pass
                // false to SentenceRangeRule.
                if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out NY4Pin v)) { return; }
                {
                    //Pin_IO
                    IxbeZoRule.PIN_IOModeRule(Project.Chip.Value, v, option);
                    //Pin_Trigger Mode
                    IxbeZoRule.PIN_TriggerModeRule(Project.Chip.Value, v, option);
                    //Pin_Trigger Mode 2nd
                    IxbeZoRule.PIN_TriggerMode_2ndRule(Project.Chip.Value, v, option);
                    //Pin_Debounce
                    IxbeZoRule.PIN_DebounceRule(Project.Chip.Value, v, option);
                    //Pin_Input Type
                    IxbeZoRule.PIN_InputTypeRule(v, option, Project);
                    //Pin_Toggle On/Off
                    IxbeZoRule.PIN_ToggleOnOffRule(Project.Chip.Value, v, option);
                    //Pin_Trigger Function
                    IxbeZoRule.PIN_TriggerFunctionRule(Project.Chip.Value, v, option);
                    //Pin_OKY Reset On/Off
                    IxbeZoRule.PIN_OKYResetOnOffRule(v, Project);
                    //Pin_Level Sequential
                    IxbeZoRule.PIN_LevelSequentialRule(Project.Chip.Value, v, option);
                    //Pin_Edge Loop
                    IxbeZoRule.PIN_EdgeLoopRule(Project.Chip.Value, v, option);
                    //Pin_Loop On/Off
                    IxbeZoRule.PIN_LoopOnOffRule(Project.Chip.Value, v, option);
                    //Pin_Loop End
                    IxbeZoRule.PIN_LoopEndRule(Project.Chip.Value, v, option);
                    //Range Restore
                    IxbeZoRule.SentenceRangeRule(v, Project, false);
                    //OKY Step Table
                    IxbeZoRule.OKYStepTableRule(Project);
                }
            }
        }
    }
}
