/*
 * Exposes the Qio pin setup: whether it is the default setting, the MQIO pins, a pin's Qio index,
 * marking a pin as used, and the hardware PWM frame rates and pins.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IQioService
    {
        bool IsDefaultSetting { get; }

        IEnumerable<PinName> MQIOPins { get; }
        int GetQioIndexOn(PinName pin);
        void UseQioPin(PinName pin);

        PWMFrameRate HwPwmPBFrameRate { get; }
        PWMFrameRate HwPwmPDFrameRate { get; }
        IEnumerable<PinName> HwPwmPins { get; }
    }
}
