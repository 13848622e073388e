using System;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    static class NY7IoStatementTypeUtil
    {
        /// <summary>
        /// Relies on the enum members for each port being consecutive from pin 0. Ports P00 to P07
        /// take the option kinds of ports A to H; for example, P01 pin 3 maps to IO_PB0_OPTION + 3.
        /// </summary>
        public static NY7IoStatementType GetIoStatementType(this PinName pin)
        {
            switch(pin.Port)
            {
                case Quaneno.Core.MicronPort.P00:
                    return NY7IoStatementType.IO_PA0_OPTION + pin.Feet;
                case Quaneno.Core.MicronPort.P01:
                    return NY7IoStatementType.IO_PB0_OPTION + pin.Feet;
                case Quaneno.Core.MicronPort.P02:
                    return NY7IoStatementType.IO_PC0_OPTION + pin.Feet;
                case Quaneno.Core.MicronPort.P03:
                    return NY7IoStatementType.IO_PD0_OPTION + pin.Feet;
                case Quaneno.Core.MicronPort.P04:
                    return NY7IoStatementType.IO_PE0_OPTION + pin.Feet;
                case Quaneno.Core.MicronPort.P05:
                    return NY7IoStatementType.IO_PF0_OPTION + pin.Feet;
                case Quaneno.Core.MicronPort.P06:
                    return NY7IoStatementType.IO_PG0_OPTION + pin.Feet;
                case Quaneno.Core.MicronPort.P07:
                    return NY7IoStatementType.IO_PH0_OPTION + pin.Feet;
                // Ports other than P00 to P07 throw ArgumentException.
                default:
                    throw new ArgumentException("no associated NY7StatementType");
            }
        }
    }
}
