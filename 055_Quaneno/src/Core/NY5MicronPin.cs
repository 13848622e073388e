/*
 * Per-pin NY5 settings; the constructor marks each one unknown, and NY5MaskRom's reset or XML load
 * then sets real values.
 */
using System;

namespace Quaneno.Core
{
    public class NY5MicronPin : MicronPin
    {
        internal NY5MicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) :
            base(port, feet)
        {
            Type = MicronPinType.UNKNOWN;
            InputType = MicronPinInputType.UNKNOWN;
            OutputInitial = OutputInitial.UNKNWON;
            LargeSink = OptionSwitch.UNKNOWN;
        }

        /// <summary>
        /// The reset sets BIDIR on every pin.
        /// </summary>
        public MicronPinType Type { get; set; }

        public MicronPinInputType InputType { get; set; }

        public OutputInitial OutputInitial { get; set; }

        public OptionSwitch LargeSink { get; set; }
    }
}
