/*
 * Handles a change of the reset switch. The rule first refreshes the reset pin option, then reruns
 * each other chip-dependent option rule in turn. Because the reset pin option is settled first,
 * every later rule sees the reset pin choice as it stands after this change.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    internal class IxbeZoRule_ResetChanged : AbstractRule<SwitchType>
    {
        public IxbeZoRule_ResetChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            var option = (NY4Option)Project.Option;

            //Option_Reset_Pin
            IxbeZoRule.OPTION_ResetPinRule(Project);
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
            //Option_VolumeSelect
            IxbeZoRule.OPTION_VolumeSelectRule(Project.Chip.Value, option);
            //Option_MatrixCombination
            IxbeZoRule.OPTION_MatrixCombinationRule(Project.Chip.Value, option);
        }
    }
}
