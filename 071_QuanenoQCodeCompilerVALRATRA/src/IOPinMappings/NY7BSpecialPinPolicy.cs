/*
 * Gives the default pin for a special usage on port P03: IR_RX gets pin 1, IR_TX, QFID_TX and
 * QFID_TX_GPIO share pin 2, and RESET gets pin 3.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    class NY7BSpecialPinPolicy : ISpecialPinPolicy
    {
        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if (usage == NY7SpecialUsage.IR_RX)
            {
                return PinName.Get(MicronPort.P03, 1);
            }
            else if (usage == NY7SpecialUsage.IR_TX
            || usage == NY7SpecialUsage.QFID_TX
            || usage == NY7SpecialUsage.QFID_TX_GPIO)
            {
                return PinName.Get(MicronPort.P03, 2);
            }
            else if (usage == NY7SpecialUsage.RESET)
            {
                return PinName.Get(MicronPort.P03, 3);
            }
            // Any other usage has no default pin here, so callers receive null.
            return null;
        }
    }
}
