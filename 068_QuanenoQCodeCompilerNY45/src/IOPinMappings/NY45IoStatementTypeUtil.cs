namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    using System;
    using Quaneno.Core;
    using Quaneno.QCode;

    internal static class NY45IoStatementTypeUtil
    {
        /// <summary>
        /// Maps a pin to its statement-type value, the port's IN base plus the pin number, e.g. P1
        /// pin 2 gives IN1 + 2. This assumes each port's values follow its base in order.
        /// </summary>
        public static NY45IoStatementType GetIoStatementType(this PinName pin)
        {
            switch(pin.Port)
            {
                case MicronPort.P0:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IN0 + pin.Feet);
                case MicronPort.P1:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IN1 + pin.Feet);
                case MicronPort.P2:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IN2 + pin.Feet);
                case MicronPort.P3:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IN3 + pin.Feet);
                case MicronPort.P4:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IN4 + pin.Feet);
                case MicronPort.P5:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IN5 + pin.Feet);
                case MicronPort.P6:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IN6 + pin.Feet);
                case MicronPort.P7:
                    return (NY45IoStatementType) ((int) NY45IoStatementType.IN7 + pin.Feet);
                default:
                    // Ports above P7 have no statement type and throw here.
                    throw new ArgumentException("no associated NY7StatementType");
            }
        }
    }
}
