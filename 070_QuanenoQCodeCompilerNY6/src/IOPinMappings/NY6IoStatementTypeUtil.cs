/*
 * Converts a pin name into its NY6 I/O statement type by offsetting the port's base enum member by
 * the pin's Feet number. For example, a PB pin with Feet 2 gives the value two above IOB. Ports
 * other than PA through PF, PI and PJ raise ArgumentException.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.NY6.IOPinMappings {
    internal static class NY6IoStatementTypeUtil {
        public static NY6IoStatementType GetIoStatementType(this PinName pin) {
            switch (pin.Port) {
                case MicronPort.PA: return NY6IoStatementType.IOA + pin.Feet;
                case MicronPort.PB: return NY6IoStatementType.IOB + pin.Feet;
                case MicronPort.PC: return NY6IoStatementType.IOC + pin.Feet;
                case MicronPort.PD: return NY6IoStatementType.IOD + pin.Feet;
                case MicronPort.PE: return NY6IoStatementType.IOE + pin.Feet;
                case MicronPort.PF: return NY6IoStatementType.IOF + pin.Feet;
                case MicronPort.PI: return NY6IoStatementType.IOI + pin.Feet;
                case MicronPort.PJ: return NY6IoStatementType.IOJ + pin.Feet;
                default: throw new ArgumentException("no associated NY6StatementType");
            }
        }
    }

}
