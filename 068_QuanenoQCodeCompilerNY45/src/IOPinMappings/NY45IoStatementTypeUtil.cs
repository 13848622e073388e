/*
 * Maps a pin on ports A to H to its I/O option statement type by offsetting from that port's pin-0
 * member by the pin number.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    using System;
    using Quaneno.Core;
    using Quaneno.QCode;

    internal static class NY45IoStatementTypeUtil
    {
        public static NY45IoStatementType GetIoStatementType(this PinName pin)
        {
            // Each case relies on a port's members being consecutive in the enum: PB3 gives
            // IO_PB0_OPTION plus 3. Feet is added unchecked, so it must stay within the port's
            // range. Numbered ports such as P0 also reach the default and throw.
            switch(pin.Port)
            {
                case MicronPort.A:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IO_PA0_OPTION + pin.Feet);
                case MicronPort.B:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IO_PB0_OPTION + pin.Feet);
                case MicronPort.C:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IO_PC0_OPTION + pin.Feet);
                case MicronPort.D:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IO_PD0_OPTION + pin.Feet);
                case MicronPort.E:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IO_PE0_OPTION + pin.Feet);
                case MicronPort.F:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IO_PF0_OPTION + pin.Feet);
                case MicronPort.G:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IO_PG0_OPTION + pin.Feet);
                case MicronPort.H:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IO_PH0_OPTION + pin.Feet);
                default:
                    // Ports above PH have no statement type and throw here.
                    throw new ArgumentException("no associated NY45IoStatementType");
            }
        }
    }
}
