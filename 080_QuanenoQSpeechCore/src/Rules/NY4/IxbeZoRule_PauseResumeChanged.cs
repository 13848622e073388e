/*
 * Handles a change of the pause/resume switch. The rule first refreshes the pause/resume input
 * option, then reruns the other chip-dependent option rules. Next it reruns the per-pin rules on
 * the pin that PauseResume.Key names. Last, it reruns the OKY reset rule on each OKY pin that is
 * switched On. Every per-pin step depends on finding the pause/resume pin, so if that pin is not
 * found, the OKY reset checks are skipped as well.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_PauseResumeChanged : AbstractRule<SwitchType>
    {
        public IxbeZoRule_PauseResumeChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            //Pause Resume 相依項目
            //Option_PauseResume_Input
            IxbeZoRule.OPTION_PauseResume_InputRule(Project);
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


            // The key is read after every option rule has run. A failed lookup returns here and
            // skips everything below, including both OKY reset checks. SentenceRangeRule gets a
            // literal false here instead of Project.RuleEnable.
            if (!Factory.OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.PauseResume.Key.Value, out NY4Pin k)) { return; }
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
                    Factory.OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky1Select.Key.Value, out k))
                {
                    // The out argument reuses k. After a successful OKY1 lookup, k no longer
                    // refers to the pause/resume pin. The reset rule runs only when OKY1 is On and
                    // its pin is found.
                    IxbeZoRule.PIN_OKYResetOnOffRule(k, Project);
                }
                //Pin_OKY Reset On/Off
                if (option.Oky2Select.Value == SwitchType.On &&
                    Factory.OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky2Select.Key.Value, out k))
                {
                    // This check does not depend on the OKY1 check. When both OKY selections are
                    // On and both pins are found, the reset rule runs twice, once for each pin.
                    IxbeZoRule.PIN_OKYResetOnOffRule(k, Project);
                }
            }
        }
    }
}
