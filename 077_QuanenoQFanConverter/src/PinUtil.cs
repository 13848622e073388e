using System;
using Quaneno.Core;

namespace Quaneno.QFan.Converter
{
    internal static class PinUtil
    {
        /// <summary>
        /// Ranges are checked from the highest port start down, so each pin maps to the first port
        /// whose start it reaches. The index is the offset from that start.
        /// </summary>
        public static PinName ConvertFrom(PinId pin)
        {
            MicronPort port = (MicronPort)(-1);
            int index = -1;

            if (pin >= PinId.R7)
            {
                port = MicronPort.R;
                index = pin - PinId.R7;
            }
            else if (pin >= PinId.Q5)
            {
                port = MicronPort.Q;
                index = pin - PinId.Q5;
            }
            else if (pin >= PinId.P5)
            {
                port = MicronPort.P;
                index = pin - PinId.P5;
            }
            else if (pin >= PinId.N4)
            {
                port = MicronPort.N;
                index = pin - PinId.N4;
            }
            else if (pin >= PinId.M4)
            {
                port = MicronPort.M;
                index = pin - PinId.M4;
            }
            else if (pin >= PinId.L4)
            {
                port = MicronPort.L;
                index = pin - PinId.L4;
            }
            else if (pin >= PinId.D1)
            {
                port = MicronPort.D;
                index = pin - PinId.D1;
            }
            else
            {
                port = MicronPort.C;
                index = pin - PinId.C1;
            }
            if (port == (MicronPort)(-1) || index == -1)
            {
                throw new ArgumentException("unknown pin");
            }
            return PinName.Get(port, index);            
        }
    }
}
