using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal static class NY6IoStatementTypeUtil
    {
        /// <summary>
        /// Relies on the enum members for each port being consecutive from pin 0, so Feet is an
        /// offset; for example PB3 maps to INPUT_PB0 + 3. A Feet value past a port's last member
        /// yields an unnamed enum value, not an exception.
        /// </summary>
        static public IxbeZoIoStatementType GetIoStatementType(this PinName pin)
        {
            switch (pin.Port)
            {
                case MicronPort.A:
                    return IxbeZoIoStatementType.INPUT_PA0 + pin.Feet;
                case MicronPort.B:
                    return IxbeZoIoStatementType.INPUT_PB0 + pin.Feet;
                case MicronPort.C:
                    return IxbeZoIoStatementType.INPUT_PC0 + pin.Feet;
                case MicronPort.D:
                    return IxbeZoIoStatementType.INPUT_PD0 + pin.Feet;
                case MicronPort.E:
                    return IxbeZoIoStatementType.INPUT_PE0 + pin.Feet;
                case MicronPort.F:
                    return IxbeZoIoStatementType.INPUT_PF0 + pin.Feet;
                case MicronPort.G:
                    return IxbeZoIoStatementType.INPUT_PG0 + pin.Feet;
                case MicronPort.H:
                    return IxbeZoIoStatementType.INPUT_PH0 + pin.Feet;
            }
            // Thrown for any port other than A to H.
            throw new ArgumentException("no associated NY6StatementType");
        }
    }
}
