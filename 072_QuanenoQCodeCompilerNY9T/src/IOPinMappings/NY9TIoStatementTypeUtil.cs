using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings
{
    internal static class NY9TIoStatementTypeUtil
    {
        /// <summary>
        /// Maps a pin to its statement type by offsetting from the port's first entry by the foot
        /// number, e.g. PORT1 foot 3 gives IO_PB0_OPTION + 3. This relies on each port's entries
        /// being consecutive in foot order.
        /// </summary>
        public static NY9TIoStatementType GetIoStatementType(this PinName pin)
        {
            switch (pin.Port)
            {
                case MicronPort.PORT0:
                    return NY9TIoStatementType.IO_PA0_OPTION + (byte)pin.Feet;
                case MicronPort.PORT1:
                    return NY9TIoStatementType.IO_PB0_OPTION + (byte)pin.Feet;
                case MicronPort.PORT2:
                    return NY9TIoStatementType.IO_PC0_OPTION + (byte)pin.Feet;
                case MicronPort.PORT3:
                    return NY9TIoStatementType.IO_PD0_OPTION + (byte)pin.Feet;
                case MicronPort.PORT4:
                    return NY9TIoStatementType.IO_PE0_OPTION + (byte)pin.Feet;
                case MicronPort.PORT5:
                    return NY9TIoStatementType.IO_PF0_OPTION + (byte)pin.Feet;
                case MicronPort.PORT6:
                    return NY9TIoStatementType.IO_PG0_OPTION + (byte)pin.Feet;
                case MicronPort.PORT7:
                    return NY9TIoStatementType.IO_PH0_OPTION + (byte)pin.Feet;
                // Ports outside PORT0 to PORT7 have no statement type and throw.
                default:
                    throw new ArgumentException("no associated NY6StatementType");
            }
        }

    }
}
