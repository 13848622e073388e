/*
 * Runs when motor recover is switched. It reapplies the motor output, sensor input and
 * recover-signal rules, then the dependent options, the PIN2 and PIN6 reset, each pin's sentence
 * range and the step table. It ends with the total ROM size.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_MotorRecoverChanged : AbstractRule<SwitchType>
    {
        public NY3PDRule_MotorRecoverChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;

            NY3PDRule.OPTION_MotorRecover_MotorOutputRule(Project);

            // Only the currently selected input pin is passed to the sensor rule.
            NY3PDRule.OPTION_MotorRecover_SensorInputRule(Project, option.MotorRecover.InputPin.Value);

            NY3PDRule.OPTION_MotorRecover_RecoverSignalRule(option);

            NY3PDRule.OPTION_ToggleOnOffRule(Project);
            NY3PDRule.OPTION_OneWireRule(Project);
            NY3PDRule.OPTION_SpecialSCRule(option);
            NY3PDRule.OPTION_InternalFeedbackRule(option);

            NY3PDRule.OKYStepTableRule(Project);
            NY3PDRule.PIN_ResetOnOffRule(Project, PinType.PIN2);
            NY3PDRule.PIN_ResetOnOffRule(Project, PinType.PIN6);

            foreach (var pin in Project.Pins)
            {
                NY3PDRule.SENTENCE_PIN_RangeRule(pin.Key, Project);
            }
            // The step table rule runs again after the pin ranges are updated, so its last pass
            // sees the new ranges.
            NY3PDRule.OKYStepTableRule(Project);
            Project.CaculateTotalRomSize();
        }
    }
}
