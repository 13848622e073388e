using System;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    static class NY7IoStatementTypeUtil
    {
        /// <summary>
        /// Relies on the enum members for each port being consecutive from pin 0. For example, P01
        /// pin 3 maps to IO_P01_0 + 3.
        /// </summary>
        public static NY7IoStatementType GetIoStatementType(this PinName pin)
        {
            switch(pin.Port)
            {
                case Quaneno.Core.MicronPort.P00:
                    return NY7IoStatementType.IO_P00_0 + pin.Feet;
                case Quaneno.Core.MicronPort.P01:
                    return NY7IoStatementType.IO_P01_0 + pin.Feet;
                case Quaneno.Core.MicronPort.P02:
                    return NY7IoStatementType.IO_P02_0 + pin.Feet;
                case Quaneno.Core.MicronPort.P03:
                    return NY7IoStatementType.IO_P03_0 + pin.Feet;
                case Quaneno.Core.MicronPort.P04:
                    return NY7IoStatementType.IO_P04_0 + pin.Feet;
                case Quaneno.Core.MicronPort.P05:
                    return NY7IoStatementType.IO_P05_0 + pin.Feet;
                case Quaneno.Core.MicronPort.P06:
                    return NY7IoStatementType.IO_P06_0 + pin.Feet;
                case Quaneno.Core.MicronPort.P07:
                    return NY7IoStatementType.IO_P07_0 + pin.Feet;
                // Ports other than P00 to P07 throw ArgumentException.
                default:
                    throw new ArgumentException("no associated NY7StatementType");
            }
        }
    }
}
