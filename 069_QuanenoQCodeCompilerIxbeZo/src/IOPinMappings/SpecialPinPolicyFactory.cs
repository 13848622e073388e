/*
 * Chooses and implements the default physical pin for each special usage. The factory returns the
 * NY5Q026A policy when the mask ROM id matches. Otherwise it returns the general policy, where the
 * txReset flag moves RESET between PA0 and PB0. Both policies return null for a usage with no
 * default, so callers must handle a missing pin.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal static class SpecialPinPolicyFactory
    {
        public static ISpecialPinPolicy GetBy(IMaskRom body,bool txReset)
        {
            // Only the mask ROM id matters here; txReset is ignored on this branch.
            if(body.Id == MaskRomId.NY5Q026A)
                return new NY5Q026ASpecialPinPolicy();
            else
                return new IxbeZoSpecialPinPolicy(txReset);
        }   
    }
    
    internal class IxbeZoSpecialPinPolicy : ISpecialPinPolicy
    {
        private bool txReset;

        public IxbeZoSpecialPinPolicy(bool txReset)
        {
            this.txReset = txReset;
        }

        /// <summary>
        /// Several usages share a pin. IR_TX and QFID_TX both map to PA0, IR_RX and QFID_RX both
        /// map to PA1, and with txReset set, RESET and SPI_CSB both map to PB0. The defaults alone
        /// do not keep special usages apart.
        /// </summary>
        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if(usage == IxbeZoSpecialUsage.IR_RX)
                return PinName.Get(MicronPort.A,1);
            else if(usage == IxbeZoSpecialUsage.IR_TX)
                return PinName.Get(MicronPort.A,0);
            else if(usage == IxbeZoSpecialUsage.RESET)
            {
                if(this.txReset)
                    return PinName.Get(MicronPort.B,0);
                else
                    return PinName.Get(MicronPort.A,0);
            }
            else if(usage == IxbeZoSpecialUsage.SPI_CSB)
                return PinName.Get(MicronPort.B,0);
            else if(usage == IxbeZoSpecialUsage.SPI_CLK)
                return PinName.Get(MicronPort.B,1);
            else if(usage == IxbeZoSpecialUsage.SPI_DATA0)
                return PinName.Get(MicronPort.B,2);
            else if(usage == IxbeZoSpecialUsage.SPI_DATA1)
                return PinName.Get(MicronPort.B,3);
            else if(usage == IxbeZoSpecialUsage.QFID_EN)
                return PinName.Get(MicronPort.A,3);
            else if(usage == IxbeZoSpecialUsage.QFID_RX)
                return PinName.Get(MicronPort.A,1);
            else if(usage == IxbeZoSpecialUsage.QFID_TX)
                return PinName.Get(MicronPort.A,0);
            else if(usage == IxbeZoSpecialUsage.QFID_SLOW)
                return PinName.Get(MicronPort.A,2);

            return null;
        }
    }

    internal class NY5Q026ASpecialPinPolicy : ISpecialPinPolicy
    {
        /// <summary>
        /// Matches the general policy except that IR_TX moves to PB0 and RESET is always PB0.
        /// </summary>
        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if(usage == IxbeZoSpecialUsage.IR_RX)
                return PinName.Get(MicronPort.A,1);
            else if(usage == IxbeZoSpecialUsage.IR_TX)
                return PinName.Get(MicronPort.B,0);
            else if(usage == IxbeZoSpecialUsage.RESET)
                return PinName.Get(MicronPort.B,0);
            else if(usage == IxbeZoSpecialUsage.SPI_CSB)
                return PinName.Get(MicronPort.B,0);
            else if(usage == IxbeZoSpecialUsage.SPI_CLK)
                return PinName.Get(MicronPort.B,1);
            else if(usage == IxbeZoSpecialUsage.SPI_DATA0)
                return PinName.Get(MicronPort.B,2);
            else if(usage == IxbeZoSpecialUsage.SPI_DATA1)
                return PinName.Get(MicronPort.B,3);
            else if(usage == IxbeZoSpecialUsage.QFID_EN)
                return PinName.Get(MicronPort.A,3);
            else if(usage == IxbeZoSpecialUsage.QFID_RX)
                return PinName.Get(MicronPort.A,1);
            else if(usage == IxbeZoSpecialUsage.QFID_TX)
                return PinName.Get(MicronPort.A,0);
            else if(usage == IxbeZoSpecialUsage.QFID_SLOW)
                return PinName.Get(MicronPort.A,2);

            return null;
        }
    }
}
