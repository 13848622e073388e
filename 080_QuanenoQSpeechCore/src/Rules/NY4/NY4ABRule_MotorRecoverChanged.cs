/*
 * Recomputes settings after a Motor Recover switch changes. When the changed option is
 * MotorRecover1, its motor output, output pin, sensor input, input pin, recover signal and time
 * rules run first. The other option-level input rules run in every case. Excuse then fully
 * rebuilds the input pin and resets the output pin's I/O mode and output type, each with its
 * sentence range. Last it refreshes the reset setting of any enabled OKY pins and rebuilds the OKY
 * step table.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// NY4 Motor Recover作動規則
    /// </summary>
    internal class NY4ABRule_MotorRecoverChanged : AbstractRule<SwitchType>
    {
        public NY4ABRule_MotorRecoverChanged(QSpeechProject project)
            : base(project)
        {

        }
        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            // 更新Recovery1輸出Pin
            if (option.MotorRecover1.Equals(Option))
            {
                NY4ABRule.OPTION_MotorRecover1_MotorOutputRule(Project);
                NY4ABRule.OPTION_MotorRecover1_OutputPin_Rule(option);
                NY4ABRule.OPTION_MotorRecover1_SensorInputRule(Project);
                NY4ABRule.OPTION_MotorRecover1_InputPin_Rule(option);
                NY4ABRule.OPTION_MotorRecover1_RecoverSignalRule(option);
                NY4ABRule.OPTION_MotorRecover_TimeRule(option);
            }

            // 重設定OP輸入
            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
            NY4ABRule.OPTION_ModeSwitchRule(option);
            NY4ABRule.OPTION_PauseResumeRule(option);
            NY4ABRule.OPTION_TestModeRule(option);
            NY4ABRule.OPTION_ResetRule(option);
            NY4ABRule.OPTION_MatrixCombinationRule(option);

            // 重設定Pin
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.MotorRecover1.InputPin.Value, out var input) == false)
                return;
            NY4ABRule.PIN_IOModeRule(input, option);
            NY4ABRule.PIN_TriggerModeRule(input, option);
            NY4ABRule.PIN_TriggerMode_2ndRule(input, option);
            NY4ABRule.PIN_DebounceRule(input, option);
            NY4ABRule.PIN_InputTypeRule(input, option, Project);
            NY4ABRule.PIN_ToggleOnOffRule(input, option);
            NY4ABRule.PIN_TriggerFunctionRule(input, option);
            NY4ABRule.PIN_OKYResetOnOffRule(input, Project);
            NY4ABRule.PIN_LevelSequentialRule(input, option);
            NY4ABRule.PIN_EdgeLoopRule(input, option);
            NY4ABRule.PIN_LoopOnOffRule(input, option);
            NY4ABRule.PIN_LoopEndRule(input, option);

            //   語音Range
            NY4ABRule.SentenceRangeRule(input, Project, false);

            // A missing output pin likewise skips the OKY pin reset and the step table, although
            // the input pin has already been rebuilt.
            if (OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.MotorRecover1.OutputPin.Value, out var output) == false)
                return;
            NY4ABRule.PIN_IOModeRule(output, option);
            NY4ABRule.PIN_OutputTypeRule(output, Project);

            //   語音Range
            NY4ABRule.SentenceRangeRule(output, Project, false);

            // 設定OKY
            if (option.Oky1Select.Value == SwitchType.Enable && OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky1Select.Key.Value, out var oky1))
            {
                NY4ABRule.PIN_OKYResetOnOffRule(oky1, Project);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && OptionFactory.TryGetPin<NY4Pin>(Project.Pins, option.Oky2Select.Key.Value, out var oky2))
            {
                NY4ABRule.PIN_OKYResetOnOffRule(oky2, Project);
            }

            // OKY步驟表
            NY4ABRule.OKYStepTableRule(Project);
        }
    }
}
