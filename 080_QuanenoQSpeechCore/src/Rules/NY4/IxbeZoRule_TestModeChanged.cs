/*
 * Two rules handle the test mode settings. A change of the test mode switch refreshes the test
 * mode output option and reruns the chip-dependent option rules. A change of the test mode output
 * pin reruns only the motor-recover and mode-switch rules. Both rules cast the project option to
 * NY4Option.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_TestModeChanged : AbstractRule<SwitchType>
    {
        public IxbeZoRule_TestModeChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            //Test Mode 相依項目

            //Option_TestMode_Output
            IxbeZoRule.OPTION_TestMode_OutputRule(Project);
            //Option_Oky1Select
            IxbeZoRule.OPTION_Oky1SelectRule(Project.Chip.Value, option);
            //Option_Oky2Select
            IxbeZoRule.OPTION_Oky2SelectRule(Project.Chip.Value, option);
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
            //Option_PauseResume
            IxbeZoRule.OPTION_PauseResumeRule(Project.Chip.Value, option);
            //Option_Reset
            IxbeZoRule.OPTION_ResetRule(Project.Chip.Value, option);
            //Option_VolumeSelect
            IxbeZoRule.OPTION_VolumeSelectRule(Project.Chip.Value, option);
            //Option_MatrixCombination
            IxbeZoRule.OPTION_MatrixCombinationRule(Project.Chip.Value, option);
        }
    }

    /// <summary>
    /// Fires when the test mode output pin changes, and reruns only the two motor-recover rules and
    /// the mode-switch rule. The OKY, pause/resume, reset, volume and matrix rules are not rerun
    /// here.
    /// </summary>
    internal class IxbeZoRule_TestModeOutputChanged : AbstractRule<PinType>
    {
        public IxbeZoRule_TestModeOutputChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            //Test Mode Output 相依項目
            //Option_MotorRecover1
            IxbeZoRule.OPTION_MotorRecover1Rule(Project.Chip.Value, option);
            //Option_MotorRecover2
            IxbeZoRule.OPTION_MotorRecover2Rule(Project.Chip.Value, option);
            //Option_ModeSwitch
            IxbeZoRule.OPTION_ModeSwitchRule(Project.Chip.Value, option);
        }
    }
}
