/*
 * Holds the mask options of one IxbeZo ROM body: chip-wide IR, voltage, clock, PWM and on/off
 * switches, plus per-pin settings on the pins the base class cloned from the profile. The
 * constructor runs after the base constructor has built Pins, then calls ResetMaskOptions to put
 * every option and every pin at its default. Clone relies on the base copy, which duplicates the
 * pins and copies these enum-valued properties by value.
 */
using System.Linq;

namespace Quaneno.Core
{
    public class IxbeZoMaskRom : MicronMaskRomBase
    {
        #region Constructor

        internal IxbeZoMaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile) :
            base(id, series, profile)
        {
            ResetMaskOptions();
        }

        #endregion

        #region Properties

        public IrFreq IrFrequency { get; set; }

        public IrCarry IrCarry { get; set; }

        public VddVoltage VddVoltage { get; set; }

        public SystemClock SystemClock { get; set; }

        public PwmCurrent PwmCurrent { get; set; }

        public OptionSwitch DacEnable { get; set; }

        public OptionSwitch LvdEnable { get; set; }

        public OptionSwitch PwmHighQuality { get; set; }

        public OptionSwitch AudioOutputToBuzzer { get; set; }

        public OptionSwitch LvrInHaltMode { get; set; }

        #endregion

        #region Base Abstract Members

        /// <summary>
        /// Sealed, so the call from the constructor always runs this body and never a subclass
        /// override.
        /// </summary>
        public sealed override void ResetMaskOptions()
        {
            IrFrequency = IrFreq.FREQ_37_04;
            IrCarry = IrCarry.HIGH;
            VddVoltage = VddVoltage.V3_0;
            SystemClock = SystemClock.CLOCK_2MHZ;
            PwmCurrent = PwmCurrent.NORMAL;
            DacEnable = OptionSwitch.ENABLE;
            LvdEnable = OptionSwitch.ENABLE;
            PwmHighQuality = OptionSwitch.DISABLE;
            AudioOutputToBuzzer = OptionSwitch.DISABLE;
            LvrInHaltMode = OptionSwitch.DISABLE;

            // Every pin must be an IxbeZoMicronPin, or the cast gives null and the loop throws.
            foreach (var pin in Pins.Select(mp => mp as IxbeZoMicronPin))
            {
                // PWM-capable pins default to PWM_OUTPUT; all others default to BIDIR.
                pin.Type = pin.Supports(MicronPinFunction.PWM_OUTPUT) ? MicronPinType.PWM_OUTPUT : MicronPinType.BIDIR;
                pin.PullHigh = OptionSwitch.ENABLE;
                pin.RegisterPH = OptionSwitch.DISABLE;
                pin.LargeSink = OptionSwitch.DISABLE;
                pin.ConstantSink = OptionSwitch.DISABLE;
                pin.PullHighR = PullHighR.WEAK;
                pin.SlowPad = OptionSwitch.DISABLE;
            }
        }

        #endregion

        #region Base Methods

        public override object Clone()
        {
            // The base copy comes from MemberwiseClone, which keeps the runtime type, so this cast
            // succeeds and the caller gets a copy with its own pins.
            return (IxbeZoMaskRom)base.Clone();
        }

        #endregion
    }
}
