/*
 * Adds NY8 per-pin option switches, a pin type and an output current setting to MicronPin. The
 * constructor hands port and feet to the base and then applies ResetPinOptions. NY8MaskRom calls
 * ResetPinOptions on every pin during its own reset before switching on body-specific functions.
 */
namespace Quaneno.Core
{
    public class NY8MicronPin:MicronPin
    {
        public MicronPinType Type { get; set; }
        public OptionSwitch PullHigh { get; set; }
        public OptionSwitch LargeSink { get; set; }
        public OptionSwitch ConstantSink { get; set; }
        public OptionSwitch SmallSink { get; set; }
        public OptionSwitch UltraSink { get; set; }
        public OptionSwitch SuperSink { get; set; }
        public OptionSwitch AnalogInput { get; set; }
        public OptionSwitch IrTx { get; set; }
        public OptionSwitch BuzzerOutput { get; set; }
        public OptionSwitch PwmOutput { get; set; }
        public OptionSwitch ExtIntInput { get; set; }
        public OptionSwitch ExtClkInput { get; set; }
        public OptionSwitch ExVHRef { get; set; }
        public OptionSwitch LargeDrive { get; set; }
        public OutputCurrentType OutputCurrent {get;set;}
        public OptionSwitch InputTypeRegisterControl { get; set; }

        /// <summary>
        /// With no arguments the pin has port UNKNOWN and feet 0.
        /// </summary>
        internal NY8MicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0):base(port,feet)
        {
            ResetPinOptions();
        }

        /// <summary>
        /// Puts every switch to DISABLE except InputTypeRegisterControl, and sets the pin to
        /// bidirectional with A160000 output current.
        /// </summary>
        public void ResetPinOptions()
        {
            ConstantSink = OptionSwitch.DISABLE;
            LargeSink = OptionSwitch.DISABLE;
            PullHigh = OptionSwitch.DISABLE;
            AnalogInput = OptionSwitch.DISABLE;
            IrTx = OptionSwitch.DISABLE;
            BuzzerOutput = OptionSwitch.DISABLE;
            PwmOutput = OptionSwitch.DISABLE;
            ExtIntInput = OptionSwitch.DISABLE;
            ExtClkInput = OptionSwitch.DISABLE;
            ExVHRef = OptionSwitch.DISABLE;

            Type = MicronPinType.BIDIR;
            LargeDrive = OptionSwitch.DISABLE;
            SmallSink = OptionSwitch.DISABLE;
            UltraSink = OptionSwitch.DISABLE;
            SuperSink = OptionSwitch.DISABLE;
            OutputCurrent = OutputCurrentType.A160000;
            // This is the only switch whose reset value is ENABLE.
            InputTypeRegisterControl = OptionSwitch.ENABLE;
        }
    }
}
