/*
 * Holds the chip-wide NY4Plus options that NY4PlusConfigBlockConverter encodes, on top of the pins
 * and identity kept by MicronMaskRomBase. ResetMaskOptions, called from the constructor, restores
 * the defaults: 37.04 IR at HIGH carry, 3.0 V, 2 MHz, normal PWM current, DAC and LVD on, high PWM
 * quality and buzzer output off. It also resets every pin's options.
 */
using System.Linq;

namespace Quaneno.Core
{
    public class NY4PlusMaskRom : MicronMaskRomBase
    {
        internal NY4PlusMaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile)
            : base(id, series, profile)
        {
            this.ResetMaskOptions();
        }

        public IrFreq IrFrequency { get; set; }
        public IrCarry IrCarry { get; set; }

        public VddVoltage VddVoltage { get; set; }
        public SystemClock SystemClock { get; set; }
        public PwmCurrent PwmCurrent { get; set; }
        public OptionSwitch DacEnable { get; set; }
        public OptionSwitch LvdEnable { get; set; }

        public OptionSwitch PwmHighQuality { get; set; }
        public OptionSwitch AudioOutputToBuzzer { get; set; }

        /// <summary>
        /// Sealed, so the constructor's call always runs this body and no subclass can override it.
        /// </summary>
        public sealed override void ResetMaskOptions()
        {
            this.IrFrequency = IrFreq.FREQ_37_04;
            this.IrCarry = IrCarry.HIGH;
            this.VddVoltage = VddVoltage.V3_0;
            this.SystemClock = SystemClock.CLOCK_2MHZ;
            this.PwmCurrent = PwmCurrent.NORMAL;
            this.DacEnable = OptionSwitch.ENABLE;
            this.LvdEnable = OptionSwitch.ENABLE;
            this.PwmHighQuality = OptionSwitch.DISABLE;
            this.AudioOutputToBuzzer = OptionSwitch.DISABLE;
            foreach (var pin in Pins.Select((mp) => mp as NY4PlusMicronPin))
            {
                // Pins that support PWM output default to PWM_OUTPUT; all others default to
                // bidirectional IO.
                pin.Type = pin.Supports(MicronPinFunction.PWM_OUTPUT) ? MicronPinType.PWM_OUTPUT : MicronPinType.BIDIR;
                pin.PullHigh = OptionSwitch.ENABLE;
                pin.RegisterPH = OptionSwitch.DISABLE;
                pin.LargeSink = OptionSwitch.DISABLE;
                pin.ConstantSink = OptionSwitch.DISABLE;
                pin.PullHighR = PullHighR.WEAK;
                pin.SlowPad = OptionSwitch.DISABLE;
            }
        }

        /// <summary>
        /// Copying is left to the base; this override only narrows the returned type.
        /// </summary>
        public override object Clone()
        {
            return (NY4PlusMaskRom)base.Clone();
        }
    }
}
