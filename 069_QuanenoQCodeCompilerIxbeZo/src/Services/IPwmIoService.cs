/*
 * Collects pins used for hardware and for software PWM, with a timer flag on each add. The
 * GetTimer methods return pins of each kind.
 */
using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IPwmIoService
    {
        IEnumerable<PinName> HwPins { get; }
        IEnumerable<PinName> SwPins { get; }

        void AddHw(PinName pin, bool requireTimer);
        void AddSw(PinName pin, bool requireTimer);

        IEnumerable<PinName> GetTimerHwPins();
        IEnumerable<PinName> GetTimerSwPins();
    }
}
