/*
 * Per-pin NY4 settings that start as UNKNOWN until NY4MaskRom's reset or XML load fills them in.
 */
using System;

namespace Quaneno.Core
{
    public class NY4MicronPin : MicronPin
    {
        internal NY4MicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) :
            base(port, feet)
        {
            Type = MicronPinType.UNKNOWN;
            InputType = MicronPinInputType.UNKNOWN;
            LargeSink = OptionSwitch.UNKNOWN;
            PullHighR = PullHighR.UNKNOWN;
        }

        public MicronPinType Type { get; set; }

        public MicronPinInputType InputType { get; set; }

        /// <summary>
        /// The constructor does not set this one, so it starts at the enum's zero value.
        /// </summary>
        public OutputInitial OutputInitial { get; set; }

        public OptionSwitch LargeSink { get; set; }

        public PullHighR PullHighR { get; set; }
    }
}
