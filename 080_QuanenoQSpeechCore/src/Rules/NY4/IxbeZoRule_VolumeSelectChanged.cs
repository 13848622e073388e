/*
 * Keeps the volume-select settings consistent with the rest of the chip configuration. When the
 * volume-select switch changes, the rule refreshes the volume-select input and volume options and
 * reruns the other chip-dependent option rules. It then reruns the per-pin rules on the pin in
 * VolumeSelect.Key, followed by the OKY reset rule on each OKY pin that is switched On. When the
 * volume-select input pin changes while volume select is On, the other rule reruns the option
 * rules, then the per-pin rules on the released pin and on the new pin. The new pin ends up with
 * IO set to Output.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_VolumeSelectChanged : AbstractRule<SwitchType>
    {
        public IxbeZoRule_VolumeSelectChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            //Volume Select 相依項目

            //Option_VolumeSelect_Input
            IxbeZoRule.OPTION_VolumeSelect_InputRule(Project);
            //Option_VolumeSelect_Volume
            IxbeZoRule.OPTION_VolumeSelect_VolumeRule(Project);
            //Option_Oky1Select
            IxbeZoRule.OPTION_Oky1SelectRule(Project.Chip.Value, option);
            //Option_Oky2Select
            IxbeZoRule.OPTION_Oky2SelectRule(Project.Chip.Value, option);
            //Option_MotorRecover1
            IxbeZoRule.OPTION_MotorRecover1Rule(Project.Chip.Value, option);
            //Option_MotorRecover2
            IxbeZoRule.OPTION_MotorRecover2Rule(Project.Chip.Value, option);
            //Option_ModeSwitch
            IxbeZoRule.OPTION_ModeSwitchRule(Project.Chip.Value, option);
            //Option_PauseResume
            IxbeZoRule.OPTION_PauseResumeRule(Project.Chip.Value, option);
            //Option_TestMode
            IxbeZoRule.OPTION_TestModeRule(Project.Chip.Value, option);
            //Option_Reset
            IxbeZoRule.OPTION_ResetRule(Project.Chip.Value, option);
            //Option_MatrixCombination
            IxbeZoRule.OPTION_MatrixCombinationRule(Project.Chip.Value, option);

            // The key is read after every option rule has run. A failed lookup returns here, which
            // skips the per-pin rules and both OKY reset checks. The braced block is plain
            // scoping, not an else.
            if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.VolumeSelect.Key.Value, out NY4Pin k)) { return; }
            {
                //Pin_IO
                IxbeZoRule.PIN_IOModeRule(Project.Chip.Value, k, option);
                //Pin_Trigger Mode
                IxbeZoRule.PIN_TriggerModeRule(Project.Chip.Value, k, option);
                //Pin_Trigger Mode 2nd
                IxbeZoRule.PIN_TriggerMode_2ndRule(Project.Chip.Value, k, option);
                //Pin_Input Type
                IxbeZoRule.PIN_InputTypeRule(k, option, Project);
                //Pin_Toggle On/Off
                IxbeZoRule.PIN_ToggleOnOffRule(Project.Chip.Value, k, option);
                //Pin_Edge Loop
                IxbeZoRule.PIN_EdgeLoopRule(Project.Chip.Value, k, option);
                //Pin_Loop On/Off
                IxbeZoRule.PIN_LoopOnOffRule(Project.Chip.Value, k, option);
                //Range Restore
                IxbeZoRule.SentenceRangeRule(k, Project, false);
                //OKY Step Table
                IxbeZoRule.OKYStepTableRule(Project);

                //Pin_OKY Reset On/Off
                if (option.Oky1Select.Value == SwitchType.On &&
                    OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky1Select.Key.Value, out k))
                {
                    // k is reused as the out variable. After a successful lookup it refers to the
                    // OKY1 pin, not the volume-select pin. The reset rule runs only if OKY1 is On
                    // and its pin exists.
                    IxbeZoRule.PIN_OKYResetOnOffRule(k, Project);
                }
                //Pin_OKY Reset On/Off
                if (option.Oky2Select.Value == SwitchType.On &&
                    OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky2Select.Key.Value, out k))
                {
                    // This check is separate from the OKY1 check. With both OKY selections On and
                    // both pins found, the reset rule runs once for each pin.
                    IxbeZoRule.PIN_OKYResetOnOffRule(k, Project);
                }
            }
        }
    }

    /// <summary>
    /// Fires when the pin assigned to volume-select input changes. The released pin in ExValue is
    /// always recomputed in full. The new pin in Value has its IO mode rule run first, then the
    /// rest of its rules only if that rule leaves the pin as Output.
    /// </summary>
    internal class IxbeZoRule_VolumeSelectInputChanged : AbstractRule<PinType>
    {
        public IxbeZoRule_VolumeSelectInputChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            // When volume select is Off, nothing runs. Neither the released pin nor the new pin is
            // touched, and the new pin's IO is not forced to Output.
            if (option.VolumeSelect.Value == SwitchType.On)
            {
                //Option_MotorRecover1
                IxbeZoRule.OPTION_MotorRecover1Rule(Project.Chip.Value, option);
                //Option_MotorRecover2
                IxbeZoRule.OPTION_MotorRecover2Rule(Project.Chip.Value, option);
                //Option_Oky1Select
                IxbeZoRule.OPTION_Oky1SelectRule(Project.Chip.Value, option);
                //Option_Oky2Select
                IxbeZoRule.OPTION_Oky2SelectRule(Project.Chip.Value, option);
                //Option_PauseResume
                IxbeZoRule.OPTION_PauseResumeRule(Project.Chip.Value, option);
                //Option_TestMode
                IxbeZoRule.OPTION_TestModeRule(Project.Chip.Value, option);
                //Option_ModeSwitch
                IxbeZoRule.OPTION_ModeSwitchRule(Project.Chip.Value, option);
                //Option_Reset
                IxbeZoRule.OPTION_ResetRule(Project.Chip.Value, option);
                //Option_MatrixCombination
                IxbeZoRule.OPTION_MatrixCombinationRule(Project.Chip.Value, option);

                // The released pin is processed first. If it is not found, only the new pin is
                // handled.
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

                // A missing new pin returns before the IO assignment below, so in that case only
                // the option rules and the released pin's rules have run.
                if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out NY4Pin v)) { return; }
                {
                    //Pin_IO
                    IxbeZoRule.PIN_IOModeRule(Project.Chip.Value, v, option);
                    // The remaining rules run only when the IO mode rule leaves the pin as Output.
                    // For example, if that rule sets the pin to another mode, the whole block is
                    // skipped, including SentenceRangeRule and OKYStepTableRule for this pin.
                    if (v.IO.Value == PinIoModeType.Output)
                    {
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

                    // This assignment comes after the block and runs even when the block was
                    // skipped, so the new pin always ends as Output. In the skipped case, the
                    // trigger, debounce and range rules are not rerun after IO becomes Output.
                    v.IO.Value = PinIoModeType.Output;
                }
            }
        }
    }
}
