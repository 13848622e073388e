/*
 * Reacts to the pause/resume switch. It reapplies the toggle on/off and one-wire rules and
 * re-derives PIN35's IO mode and, when it is an input, its output type and trigger modes. Turning
 * the switch on forces PIN35 to input.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3DBRule_PauseResumeChanged : AbstractRule<SwitchType>
    {
        public NY3DBRule_PauseResumeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)Project.Option;

            // Without PIN35, the whole rule is skipped, including the option rules.
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN35, out var pin))
                return;


            NY3DBRule.OPTION_ToggleOnOffRule(Project);
            NY3DBRule.OPTION_OneWireRule(Project);
            NY3DBRule.PIN_IOModeRule(pin, option);

            // The output type and trigger rules run only when the IO rule leaves PIN35 as an
            // input.
            if (pin.IO.Value == PinIoModeType.Input)
            {
                NY3DBRule.PIN_OutputTypeRule(pin, Project);
                NY3DBRule.PIN_TriggerModeRule(pin, option);
                NY3DBRule.PIN_TriggerMode_2ndRule(pin, option);
            }

            // With the switch on, PIN35 ends as an input whatever the IO rule chose. With it off,
            // the rule's result stays.
            if (Value == SwitchType.ON)
            {
                pin.IO.Value = PinIoModeType.Input;
            }
        }
    }
}
