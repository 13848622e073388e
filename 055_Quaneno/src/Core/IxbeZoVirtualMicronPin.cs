using System;

namespace Quaneno.Core
{
    /// <summary>
    /// Pin settings for the NY5+ virtual ROM. The constructor's values match the ROM's reset
    /// defaults, except Type, which reset sets to PWM_OUTPUT on PWM-capable pins.
    /// </summary>
    public class IxbeZoVirtualMicronPin : MicronPin
    {
        internal IxbeZoVirtualMicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) :
            base(port, feet)
        {
            Type = MicronPinType.BIDIR;
            PullHigh = OptionSwitch.ENABLE;
            LargeSink = OptionSwitch.DISABLE;
            ConstantSink = OptionSwitch.DISABLE;
            RegisterPH = OptionSwitch.DISABLE;
            PullHighR = PullHighR.WEAK;
            SlowPad = OptionSwitch.DISABLE;
        }

        public MicronPinType Type { get; set; }

        public OptionSwitch PullHigh { get; set; }

        public OptionSwitch LargeSink { get; set; }

        public OptionSwitch ConstantSink { get; set; }

        public OptionSwitch RegisterPH { get; set; }

        public PullHighR PullHighR { get; set; }

        public OptionSwitch SlowPad { get; set; }
    }
}
