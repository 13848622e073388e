/*
 * Holds a pin type and four on/off switches for NY6MaskRom chips, settable with no checks. The
 * constructor gives fixed defaults that match what NY6MaskRom.ResetMaskOptions applies, so a new
 * pin and a reset pin read the same.
 */
using System;
using Quaneno.Util;

namespace Quaneno.Core
{
    public class NY6MicronPin : MicronPin
    {
        internal NY6MicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) :
            base(port, feet)
        {
            this.Type = MicronPinType.BIDIR;
            this.PullHigh = OptionSwitch.ENABLE;
            this.LargeSink = OptionSwitch.DISABLE;
            this.ConstantSink = OptionSwitch.DISABLE;
            this.RegisterPH = OptionSwitch.DISABLE;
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
    }
}
