using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Re-evaluates the option and pin settings that depend on the pin assigned to Oky1Select or
    /// Oky2Select after that assignment changes. ExValue is the pin it had before and Value is the
    /// pin it has now.
    /// </summary>
    internal class IxbeZoRule_OkySelectInputChanged : AbstractRule<PinType>
    {
        public IxbeZoRule_OkySelectInputChanged(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Only the select that owns the changed setting, and only while it is On, triggers the
        /// work. A change on a select that is Off does nothing here.
        /// </summary>
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            if (option.Oky1Select.Key.Equals(Option) && option.Oky1Select.Value == SwitchType.On)
            {
                //項目名稱changed動作
                ChangedAction(option);
                //Oky2 相依項目動作
                IxbeZoRule.OPTION_Oky2SelectRule(Project.Chip.Value, option);
            }
            // Not an else. If both selects compare equal to Option and both are On, ChangedAction
            // runs twice, once for each select.
            if (option.Oky2Select.Key.Equals(Option) && option.Oky2Select.Value == SwitchType.On)
            {
                //項目名稱changed動作
                ChangedAction(option);
                //Oky1 相依項目動作
                IxbeZoRule.OPTION_Oky1SelectRule(Project.Chip.Value, option);
            }
        }

        /// <summary>
        /// Step table and pin select default to Oky1 and switch to Oky2 only when the changed
        /// setting is Oky2Select's key. The pair of values chosen here decides the sentence type
        /// set at the end.
        /// </summary>
        private void ChangedAction(NY4Option option)
        {
            var tableType = StepTableType.OKY1BackgroundSubStep;
            var pinSelect = option.Oky1Select.Value;

            if (option.Oky2Select.Key.Equals(Option))
            {
                tableType = StepTableType.OKY2SubStep;
                pinSelect = option.Oky2Select.Value;
            }

            // An old pin that is not found is skipped; the new pin is still handled. The rules run
            // on the pin that was just released so it leaves the OKY role.
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, ExValue, out NY4Pin k))
            {
                //Pin_IO
                IxbeZoRule.PIN_IOModeRule(Project.Chip.Value, k, option);
                //Pin_Trigger Mode
                IxbeZoRule.PIN_TriggerModeRule(Project.Chip.Value, k, option);
                //Pin_Trigger Mode 2nd
                IxbeZoRule.PIN_TriggerMode_2ndRule(Project.Chip.Value, k, option);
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
                //Pin_Input Type
                IxbeZoRule.PIN_InputTypeRule(k, option, Project);
                //Pin_Output Type
                IxbeZoRule.PIN_OutputTypeRule(k, Project);
                //Pin_Debounce
                IxbeZoRule.PIN_DebounceRule(Project.Chip.Value, k, option);
                //Range Restore
                IxbeZoRule.SentenceRangeRule(k, Project, Project.RuleEnable);
                //OKY Step Table
                IxbeZoRule.OKYStepTableRule(Project);
            }


            // A missing new pin returns early. The option rules and the range reset below run only
            // when the new pin is found.
            if (!OptionFactory.TryGetPin<NY4Pin>(Project.Pins, Value, out NY4Pin v)) { return; }
            {
                //Pin_IO
                IxbeZoRule.PIN_IOModeRule(Project.Chip.Value, v, option);
                //Pin_Trigger Mode
                IxbeZoRule.PIN_TriggerModeRule(Project.Chip.Value, v, option);
                //Pin_Trigger Mode 2nd
                IxbeZoRule.PIN_TriggerMode_2ndRule(Project.Chip.Value, v, option);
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
                //Pin_Input Type
                IxbeZoRule.PIN_InputTypeRule(v, option, Project);
                //Pin_Output Type
                IxbeZoRule.PIN_OutputTypeRule(v, Project);
                //Pin_Debounce
                IxbeZoRule.PIN_DebounceRule(Project.Chip.Value, v, option);
                //Range Restore
                IxbeZoRule.SentenceRangeRule(v, Project, Project.RuleEnable);
                //OKY Step Table
                IxbeZoRule.OKYStepTableRule(Project);
            }

            //Output 相依項目!!!!
            //Option_MotorRecover1
            IxbeZoRule.OPTION_MotorRecover1Rule(Project.Chip.Value, option);
            //Option_MotorRecover2
            IxbeZoRule.OPTION_MotorRecover2Rule(Project.Chip.Value, option);
            //Option_ModeSwitch
            IxbeZoRule.OPTION_ModeSwitchRule(Project.Chip.Value, option);
            //Option_TestMode
            IxbeZoRule.OPTION_TestModeRule(Project.Chip.Value, option);
            //Option_Reset
            IxbeZoRule.OPTION_ResetRule(Project.Chip.Value, option);
            //Option_VolumeSelect
            IxbeZoRule.OPTION_VolumeSelectRule(Project.Chip.Value, option);
            //Option_PauseResume
            IxbeZoRule.OPTION_PauseResumeRule(Project.Chip.Value, option);
            //Option_MatrixCombination
            IxbeZoRule.OPTION_MatrixCombinationRule(Project.Chip.Value, option);


            //Sentence && Range!!!!
            if (pinSelect == SwitchType.On)
            {
                // Main range and second-page range point at the same step table, so both pages
                // stay on one sentence type.
                v.Range.SentenceType.Value = tableType;
                v.Range_2nd.SentenceType.Value = tableType;
            }
            //Range
            IxbeZoRule.ResetRangeList(v.Range, Project.Sentences[tableType].MaxSentenceCount, Project.Sentences[tableType].SentenceCollection.Count);
            //Range 2nd
            IxbeZoRule.ResetRangeList(v.Range_2nd, Project.Sentences_Page2[tableType].MaxSentenceCount, Project.Sentences_Page2[tableType].SentenceCollection.Count);
        }
    }
}
