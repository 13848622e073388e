/*
 * Converts a PinId into the PinName made of its port and bit index.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode;

namespace Quaneno.QFan.Converter
{
    internal static class PinUtil
    {
        /// <summary>
        /// Checks ports from PH down to PA, so it relies on PinId values rising port by port; the
        /// index is the offset from that port's bit 0. Example: a pin three past PC0 but below PD0
        /// gives port PC, index 3. Anything below PB0 is taken as port PA.
        /// </summary>
        public static PinName ConvertFrom(PinId pin)
        {
            MicronPort port = (MicronPort)(-1);
            int index = -1;

            if (pin >= PinId.PH0)
            {
                port = MicronPort.PH;
                index = pin - PinId.PH0;
            }
            else if (pin >= PinId.PG0)
            {
                port = MicronPort.PG;
                index = pin - PinId.PG0;
            }
            else if (pin >= PinId.PF0)
            {
                port = MicronPort.PF;
                index = pin - PinId.PF0;
            }
            else if (pin >= PinId.PE0)
            {
                port = MicronPort.PE;
                index = pin - PinId.PE0;
            }
            else if (pin >= PinId.PD0)
            {
                port = MicronPort.PD;
                index = pin - PinId.PD0;
            }
            else if (pin >= PinId.PC0)
            {
                port = MicronPort.PC;
                index = pin - PinId.PC0;
            }
            else if (pin >= PinId.PB0)
            {
                port = MicronPort.PB;
                index = pin - PinId.PB0;
            }
            else
            {
                port = MicronPort.PA;
                index = pin - PinId.PA0;
            }
            if (port == (MicronPort)(-1) || index == -1)
            {
                throw new ArgumentException("unknown pin");
            }
            return PinName.Get(port, index);            
        }
    }
}
