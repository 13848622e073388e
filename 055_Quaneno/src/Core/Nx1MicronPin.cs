/*
 * Nx1 pins carry only a Type, which starts as UNKNOWN until Nx1MaskRom's reset sets it to RESET or
 * OUTPUT.
 */
using System;

namespace Quaneno.Core
{
    public class Nx1MicronPin : MicronPin
    {
        internal Nx1MicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) :
            base(port, feet)
        {
            Type = MicronPinType.UNKNOWN;
        }

        public MicronPinType Type { get; set; }
    }
}
