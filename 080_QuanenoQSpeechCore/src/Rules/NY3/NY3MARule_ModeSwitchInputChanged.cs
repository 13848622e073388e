/*
 * Handles a change of which pin serves as the mode-switch input. Nothing happens while ModeSwitch
 * is Enable. When it is Disable, the toggle rule runs and the previous pin (ExValue) gets its IO,
 * trigger and sentence range rules reapplied. The new pin (Value) gets the IO rule and is then set
 * to Input.
 */
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Tools;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_ModeSwitchInputChanged : AbstractRule<PinType>
    {
        public NY3MARule_ModeSwitchInputChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)this.Project.Option;
            switch (option.ModeSwitch.Value)
            {
                case SwitchType.Enable:
                    break;
                case SwitchType.Disable:
                    NY3MARule.OPTION_ToggleOnOffRule(this.Project);
                    NY3Pin pin = (NY3Pin)this.Project.Pins[this.ExValue];
                    NY3MARule.PIN_IOModeRule(pin, option);
                    NY3MARule.PIN_TriggerModeRule(pin, option);
                    NY3MARule.PIN_TriggerMode_2ndRule(pin, option);
                    NY3MARule.SentenceRangeRule(pin, this.Project);
                    pin = (NY3Pin)this.Project.Pins[this.Value];
                    NY3MARule.PIN_IOModeRule(pin, option);
                    // Trigger and range rules run on the new pin only if the IO rule left it as
                    // Input. The assignment after this block sets Input in either case, without
                    // rerunning those rules.
                    if (pin.IO.Value == PinIoModeType.Input)
                    {
                        NY3MARule.PIN_TriggerModeRule(pin, option);
                        NY3MARule.PIN_TriggerMode_2ndRule(pin, option);
                        NY3MARule.SentenceRangeRule(pin, this.Project);
                    }
                    pin.IO.Value = PinIoModeType.Input;
                    break;
                default:
                    break;
            }
        }
    }
}
