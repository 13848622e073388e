using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal static class NY6IoStatementTypeUtil
    {
        /// <summary>
        /// Relies on the enum members for each port being consecutive from pin 0, so Feet is an
        /// offset; for example PB3 maps to IO_PB0_OPTION + 3. A Feet value past a port's last member
        /// yields an unnamed enum value, not an exception.
        /// </summary>
        static public IxbeZoIoStatementType GetIoStatementType(this PinName pin)
        {
            switch (pin.Port)
            {
                case MicronPort.A:
                    return IxbeZoIoStatementType.IO_PA0_OPTION + pin.Feet;
                case MicronPort.B:
                    return IxbeZoIoStatementType.IO_PB0_OPTION + pin.Feet;
                case MicronPort.C:
                    return IxbeZoIoStatementType.IO_PC0_OPTION + pin.Feet;
                case MicronPort.D:
                    return IxbeZoIoStatementType.IO_PD0_OPTION + pin.Feet;
                case MicronPort.E:
                    return IxbeZoIoStatementType.IO_PE0_OPTION + pin.Feet;
                case MicronPort.F:
                    return IxbeZoIoStatementType.IO_PF0_OPTION + pin.Feet;
                case MicronPort.G:
                    return IxbeZoIoStatementType.IO_PG0_OPTION + pin.Feet;
                case MicronPort.H:
                    return IxbeZoIoStatementType.IO_PH0_OPTION + pin.Feet;
            }
            // Thrown for any port other than A to H.
            throw new ArgumentException("no associated NY6StatementType");
        }
    }
}
