/*
 * Links the matrix-combination setting and the matrix-to-GND switch. A change of matrix
 * combination reruns the chip-dependent option rules and then the GND rule. A change of the GND
 * switch reruns only the matrix-combination rule, so each setting triggers the other's rule. Both
 * rules cast the project option to NY4Option, which throws if it is another option type.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_MatrixCombinationChanged : AbstractRule<MatrixCombinationType>
    {
        public IxbeZoRule_MatrixCombinationChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            //Matrix Combination 相依項目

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
            //Option_TestMode
            IxbeZoRule.OPTION_TestModeRule(Project.Chip.Value, option);
            //Option_Reset
            IxbeZoRule.OPTION_ResetRule(Project.Chip.Value, option);
            //Option_VolumeSelect
            IxbeZoRule.OPTION_VolumeSelectRule(Project.Chip.Value, option);

            //矩陣接GND
            IxbeZoRule.OPTION_MatrixGndRule(option);
        }
    }

    /// <summary>
    /// This rule fires on the GND switch and reruns only the matrix-combination rule. This is the
    /// reverse link of the rule above.
    /// </summary>
    internal class IxbeZoRule_MatrixGndChanged : AbstractRule<SwitchType>
    {
        public IxbeZoRule_MatrixGndChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;
            //矩陣接GND
            IxbeZoRule.OPTION_MatrixCombinationRule(Project.Chip.Value, option);
        }
    }
}
