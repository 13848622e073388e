/*
 * Re-derives everything tied to motor recover when that switch changes. It starts with the motor
 * output, the sensor input and the recover signal. It then re-runs the other option rules that
 * compete for pins, resets on/off for pins 35 and 41, and rechecks the sentence ranges of pins 35,
 * 41, 08, 10 and 29. It finishes with the step table and the total ROM size.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_MotorRecoverChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_MotorRecoverChanged(QSpeechProject project) : base(project)
		{
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;

            NY3DBRule.OPTION_MotorRecover_MotorOutputRule(Project);
            // The sensor input rule receives the input pin currently selected in the option.
            NY3DBRule.OPTION_MotorRecover_SensorInputRule(Project, option.MotorRecover.InputPin.Value);
            NY3DBRule.OPTION_MotorRecover_RecoverSignalRule(option);

            NY3DBRule.OPTION_ToggleOnOffRule(Project);
            NY3DBRule.OPTION_OneWireRule(Project);
            NY3DBRule.OPTION_SpecialSCRule(Project);
            NY3DBRule.OPTION_ModeSwitchRule(Project);
            NY3DBRule.OPTION_InternalFeedbackRule(option);
            NY3DBRule.OKYStepTableRule(Project);

            NY3DBRule.PIN_ResetOnOffRule(Project, PinType.PIN35);
            NY3DBRule.PIN_ResetOnOffRule(Project, PinType.PIN41);

            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN35, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN41, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN08, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN10, Project);
            NY3DBRule.SENTENCE_PIN_RangeRule(PinType.PIN29, Project);

            // The step table rule runs a second time, so it sees the pin and sentence changes made
            // after the first call.
            NY3DBRule.OKYStepTableRule(Project);

            Project.CaculateTotalRomSize();

        }
    }
}
