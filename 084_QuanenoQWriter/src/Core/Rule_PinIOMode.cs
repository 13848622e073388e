/*
 * Builds a pin's mode text from the PinPinMode result and appends " + INT", " + Buzzer" and " +
 * PWM", in that order, for each of those switches that is enabled. A missing PinPinMode gives
 * empty. The INT, Buzzer and PWM lookups are each optional.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QWriter.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    internal class Rule_PinIOMode : IRule
    {
        public string Execute(Abstract_GlobalOptionCollection options, IOptionResult option)
        {
            PinOptionResult<PinIoModeType> pinPinModeOption;

            if (options.TryGetOptionResult<PinIoModeType>(OptionItem.PinPinMode, out pinPinModeOption))
            {
                PinOptionResult<SwitchType> pwmOption;
                options.TryGetOptionResult<SwitchType>(OptionItem.PWM, out pwmOption);

                PinOptionResult<SwitchType> buzzerOption;
                options.TryGetOptionResult<SwitchType>(OptionItem.Buzzer, out buzzerOption);

                PinOptionResult<SwitchType> intOption;
                options.TryGetOptionResult<SwitchType>(OptionItem.INT, out intOption);

                // Suffixes are considered only when at least one of the three results exists; with
                // none, the mode text is returned as it is.
                if (pwmOption != null || buzzerOption != null || intOption != null)
                {
                    // An absent result counts as Disable, so it adds no suffix.
                    SwitchType usePWMValue = SwitchType.Disable;
                    if (pwmOption != null)
                    {
                        usePWMValue = pwmOption.Value;
                    }

                    SwitchType useBuzzerValue = SwitchType.Disable;
                    if (buzzerOption != null)
                    {
                        useBuzzerValue = buzzerOption.Value;
                    }

                    SwitchType useINTValue = SwitchType.Disable;
                    if (intOption != null)
                    {
                        useINTValue = intOption.Value;
                    }

                    // For example, mode text "X" with INT and PWM enabled and Buzzer disabled
                    // gives "X + INT + PWM".
                    string result = pinPinModeOption.Text ?? "";
                    if (useINTValue == SwitchType.Enable)
                    {
                        result += " + INT";
                    }

                    if (useBuzzerValue == SwitchType.Enable)
                    {
                        result += " + Buzzer";
                    }

                    if (usePWMValue == SwitchType.Enable)
                    {
                        result += " + PWM";
                    }

                    return result;
                }

                return pinPinModeOption.Text;
            }

            return string.Empty;
        }
    }
}
