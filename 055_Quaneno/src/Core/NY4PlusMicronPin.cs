/*
 * Per-pin option set for NY4Plus chips, read and written pin by pin by
 * NY4PlusConfigBlockConverter. A new pin starts as bidirectional IO with pull-high on, a weak
 * resistor, and every other option off.
 */
namespace Quaneno.Core
{
    public class NY4PlusMicronPin : MicronPin
    {
        internal NY4PlusMicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0)
            : base(port, feet)
        {
            this.Type = MicronPinType.BIDIR;
            this.PullHigh = OptionSwitch.ENABLE;
            this.LargeSink = OptionSwitch.DISABLE;
            this.ConstantSink = OptionSwitch.DISABLE;
            this.RegisterPH = OptionSwitch.DISABLE;
            this.PullHighR = PullHighR.WEAK;
            this.SlowPad = OptionSwitch.DISABLE;
        }

        public MicronPinType Type { get; set; }
        public OptionSwitch PullHigh { get; set; }
        public OptionSwitch LargeSink { get; set; }
        /// <summary>
        /// The NY4Plus converter does not encode this option, and decoding always sets it to
        /// DISABLE.
        /// </summary>
        public OptionSwitch ConstantSink { get; set; }
        public OptionSwitch RegisterPH { get; set; }
        public PullHighR PullHighR { get; set; }
        public OptionSwitch SlowPad { get; set; }
    }

}
