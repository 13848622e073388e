using System;

namespace Quaneno.Core
{
    /// <summary>
    /// Per-pin options for the IxbeZo family; a new pin starts from the family defaults set in the
    /// constructor.
    /// </summary>
    public class IxbeZoMicronPin : MicronPin
    {
        internal IxbeZoMicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) :
            base(port, feet)
        {
            // Pins that support PWM output default to PWM_OUTPUT and all others to BIDIR, so the
            // default depends on what the base pin reports after base(port, feet) has run.
            this.Type = this.Supports(MicronPinFunction.PWM_OUTPUT) ? MicronPinType.PWM_OUTPUT : MicronPinType.BIDIR;
            this.PullHigh = OptionSwitch.ENABLE;
            this.LargeSink = OptionSwitch.DISABLE;
            this.ConstantSink = OptionSwitch.DISABLE;
            this.RegisterPH = OptionSwitch.DISABLE;
            this.PullHighR = PullHighR.WEAK;
            this.SlowPad = OptionSwitch.DISABLE;
        }

        public MicronPinType Type
        {
            get;
            set;
        }

        public OptionSwitch PullHigh
        {
            get;
            set;
        }

        public OptionSwitch LargeSink
        {
            get;
            set;
        }

        public OptionSwitch ConstantSink
        {
            get;
            set;
        }

        public OptionSwitch RegisterPH
        {
            get;
            set;
        }

        public PullHighR PullHighR
        {
            get;
            set;
        }

        public OptionSwitch SlowPad
        {
            get;
            set;
        }
    }
}
