/*
 * Supplies the default NY6 pin for a special usage. The factory ignores the mask ROM body and
 * returns a new NY6SpecialPinPolicy on each call.
 */
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.IOPinMappings {
    internal static class SpecialPinPolicyFactory {

        public static ISpecialPinPolicy GetBy(IMaskRom body) {
            return new NY6SpecialPinPolicy();
        }
    }

    internal class NY6SpecialPinPolicy : ISpecialPinPolicy {
        /// <summary>
        /// COMPARATOR_MINUS and IR_RX both map to PA1. Any usage not listed here, such as the SC_
        /// and RFC_ usages, returns null and so has no default pin.
        /// </summary>
        public PinName DefaultPinFor(SpecialUsage usage) {
            if (usage == NY6SpecialUsage.COMPARATOR_PLUS) return PinName.Get(MicronPort.PA, 0);
            if (usage == NY6SpecialUsage.COMPARATOR_MINUS) return PinName.Get(MicronPort.PA, 1);

            if (usage == NY6SpecialUsage.IR_RX) return PinName.Get(MicronPort.PA, 1);
            if (usage == NY6SpecialUsage.IR_TX) return PinName.Get(MicronPort.PA, 2);

            if (usage == NY6SpecialUsage.RESET) return PinName.Get(MicronPort.PA, 3);

            if (usage == NY6SpecialUsage.SPI_CSB) return PinName.Get(MicronPort.PB, 0);
            if (usage == NY6SpecialUsage.SPI_CLK) return PinName.Get(MicronPort.PB, 1);
            if (usage == NY6SpecialUsage.SPI_DATA0) return PinName.Get(MicronPort.PB, 2);
            if (usage == NY6SpecialUsage.SPI_DATA1) return PinName.Get(MicronPort.PB, 3);

            return null;
        }
    }
}
