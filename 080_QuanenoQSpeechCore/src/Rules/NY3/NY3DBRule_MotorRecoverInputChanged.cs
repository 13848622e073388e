/*
 * Moves the motor recover sensor input to another pin while motor recover is on. Both pins are
 * re-evaluated, then the options that share pins and the on/off reset of pins 35 and 41 are
 * reapplied. After that, the sentence ranges of the affected pins, the step table and the ROM size
 * are recalculated.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_MotorRecoverInputChanged : AbstractRule<PinType>
    {
        public NY3DBRule_MotorRecoverInputChanged(QSpeechProject project) : base(project)
		{
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;
            // With motor recover off, changing its input pin does nothing.
            if (option.MotorRecover.Value == SwitchType.ON)
            {
                // The previous pin is handled before the new one, so the old pin's state is
                // recalculated before the new pin takes the sensor role.
                NY3DBRule.OPTION_MotorRecover_SensorInputRule(Project, ExValue);
                NY3DBRule.OPTION_MotorRecover_SensorInputRule(Project, Value);

                NY3DBRule.OPTION_SpecialSCRule(Project);
                NY3DBRule.OPTION_ModeSwitchRule(Project);
                NY3DBRule.OPTION_ToggleOnOffRule(Project);
                NY3DBRule.OPTION_OneWireRule(Project);

                NY3DBRule.PIN_ResetOnOffRule(Project, PinType.PIN35);
                NY3DBRule.PIN_ResetOnOffRule(Project, PinType.PIN41);

                NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN35, Project);
                NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN41, Project);
                NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN08, Project);
                NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN10, Project);
                NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN29, Project);

                NY3DBRule.OKYStepTableRule(Project);

                Project.CaculateTotalRomSize();
            }
        }
    }
}
