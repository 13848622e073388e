using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_MotorRecoverInputChanged : AbstractRule<PinType>
    {
        public NY3PDRule_MotorRecoverInputChanged(QSpeechProject project) : base(project)
        {
        }

        /// <summary>
        /// Only reacts while motor recover is ON. Both the old and the new input pin are passed
        /// through the sensor rule, so the pin that was released is restored as well.
        /// </summary>
        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;

            if (option.MotorRecover.Value == SwitchType.ON)
            {
                NY3PDRule.OPTION_MotorRecover_SensorInputRule(Project, ExValue);
                NY3PDRule.OPTION_MotorRecover_SensorInputRule(Project, Value);
                NY3PDRule.OPTION_SpecialSCRule(option);
                NY3PDRule.OPTION_ToggleOnOffRule(Project);
                NY3PDRule.OPTION_OneWireRule(Project);
                NY3PDRule.PIN_ResetOnOffRule(Project, PinType.PIN2);
                NY3PDRule.PIN_ResetOnOffRule(Project, PinType.PIN6);

                foreach (var pin in Project.Pins)
                {
                    NY3PDRule.SENTENCE_PIN_RangeRule(pin.Key, Project);
                }
                NY3PDRule.OKYStepTableRule(Project);
                Project.CaculateTotalRomSize();

            }
        }

    }
}
