using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings
{
    internal static class NY9TIoStatementTypeUtil
    {
        /// <summary>
        /// Maps a pin to its statement type by offsetting from the port's first entry by the foot
        /// number, e.g. PORT1 foot 3 gives P1BYTE_FIRST + 3. This relies on each port's entries
        /// being consecutive in foot order.
        /// </summary>
        public static NY9TIoStatementType GetIoStatementType(this PinName pin)
        {
            switch (pin.Port)
            {
                case MicronPort.PORT0:
                    return NY9TIoStatementType.P0BYTE_FIRST + (byte)pin.Feet;
                case MicronPort.PORT1:
                    return NY9TIoStatementType.P1BYTE_FIRST + (byte)pin.Feet;
                case MicronPort.PORT2:
                    return NY9TIoStatementType.P2BYTE_FIRST + (byte)pin.Feet;
                case MicronPort.PORT3:
                    return NY9TIoStatementType.P3BYTE_FIRST + (byte)pin.Feet;
                case MicronPort.PORT4:
                    return NY9TIoStatementType.P4BYTE_FIRST + (byte)pin.Feet;
                case MicronPort.PORT5:
                    return NY9TIoStatementType.P5BYTE_FIRST + (byte)pin.Feet;
                case MicronPort.PORT6:
                    return NY9TIoStatementType.P6BYTE_FIRST + (byte)pin.Feet;
                case MicronPort.PORT7:
                    return NY9TIoStatementType.P7BYTE_FIRST + (byte)pin.Feet;
                // Ports outside PORT0 to PORT7 have no statement type and throw.
                default:
                    throw new ArgumentException("no associated NY6StatementType");
            }
        }

    }
}
