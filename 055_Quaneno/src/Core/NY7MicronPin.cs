/*
 * Holds a pin type and four on/off switches for NY7MaskRom chips, with no checks on assignment.
 * Unlike NY6MicronPin, the constructor leaves all five at UNKNOWN. In the shown code, only
 * NY7MaskRom.ResetMaskOptions and NY7MaskRom.LoadFromXmlNode give them concrete values, and
 * ConvertToXmlNode writes them out as they stand.
 */
using System;

namespace Quaneno.Core
{
    /// <summary>
    /// Per-pin options for the VALRATRA family.
    /// </summary>
    public class NY7MicronPin : MicronPin
    {
        internal NY7MicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) :
            base(port, feet)
        {
            this.Type = MicronPinType.UNKNOWN;
            this.PullHigh = OptionSwitch.UNKNOWN;
            this.LargeSink = OptionSwitch.UNKNOWN;
            this.ConstantSink = OptionSwitch.UNKNOWN;
            this.RegisterPH = OptionSwitch.UNKNOWN;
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
