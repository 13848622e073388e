/*
 * Handles a change of the test mode output pin by re-running only the motor recover 1, motor
 * recover 2 and mode switch option rules; the new pin value itself is not read.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_TestModeOutputChanged : AbstractRule<PinType>
    {
        public NY4PlusRule_TestModeOutputChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4PlusRule.OPTION_MotorRecover1Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_MotorRecover2Rule(this.Project.Chip.Value, option);
            NY4PlusRule.OPTION_ModeSwitchRule(this.Project.Chip.Value, option);
        }
    }
}
