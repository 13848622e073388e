/*
 * Holds the mask options for TELTENIXMaskRom chips as many chip-wide properties, plus per-pin
 * settings on the TELTENIXMicronPin entries in Pins. The constructor calls ResetMaskOptions, which
 * assigns every property, builds fresh key strobe and tone arrays, and asks each pin to reset
 * itself. Four private helpers pick the defaults that vary with the model in Id. Clone gives the
 * copy its own arrays, so editing one object's array entries does not touch the other.
 */
using System.Linq;
using System.Xml.Serialization;
using Quaneno.Util;

namespace Quaneno.Core
{
    /// <summary>
    /// Mask options for the TELTENIX family; several defaults depend on the chip model given by Id.
    /// </summary>
    public class TELTENIXMaskRom : MicronMaskRomBase
    {
        internal TELTENIXMaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile)
            : base(id, series, profile)
        {
            this.ResetMaskOptions();
        }

        public IrFreq IrFrequecy { get; set; }

        public IrCarry IrCarrier { get; set; }

        public OptionSwitch IrOutput { get; set; }

        public MicronPinInputType ExtIntInput { get; set; }

        public MicronPinInputType ExtRstInput { get; set; }

        public KeyStrobePort KeyStrobeInputPort { get; set; }

        /// <summary>
        /// ResetMaskOptions fills this with eight entries; nothing here checks the length of an
        /// array assigned from outside.
        /// </summary>
        public KeyStrobeType[] KeyStrobeTypes { get; set; }

        public OptionSwitch ElBackLightEnable { get; set; }

        public OptionSwitch RfcEnable { get; set; }

        public OptionSwitch Rt1Enable { get; set; }

        public OptionSwitch SpiEnable { get; set; }
        public OptionSwitch NFCEnable { get; set; }
        public OptionSwitch NFCMonitorEnable { get; set; }
        public SlowClockSource SlowClockSource { get; set; }

        public SystemClock FastClockSource { get; set; }

        public OptionSwitch AdcEnable { get; set; }

        public int AdcChannelNum { get; set; }

        public OptionSwitch PwmSignBit { get; set; }

        public OptionSwitch NoiseFilterEnable { get; set; }

        public OptionSwitch RegulatorEnable { get; set; }

        public OptionSwitch LcdEnable { get; set; }

        public int LcdDuty { get; set; }

        public int LcdBias { get; set; }

        public OptionSwitch VLcdSourceFromChargePump { get; set; }

        public LcdVoltageType LcdVoltageType { get; set; }

        public PinConnectType LedConfiguration { get; set; }

        public OptionSwitch LedEnable { get; set; }

        public OptionSwitch WdtEnable { get; set; }

        public VolBiasSampleFreq VoltageBiasSampleFreq { get; set; }

        public VolBiasSampleWidth VoltageBiasSampleWidth { get; set; }

        public LvrVoltage LvrVoltage { get; set; }

        public VddVoltage VddVoltage { get; set; }

        /// <summary>
        /// ResetMaskOptions gives both tone arrays sixteen entries, all set to Percent100.
        /// </summary>
        public ToneSectionPattern[] Tone0SectionPatterns { get; set; }

        public ToneSectionPattern[] Tone1SectionPatterns { get; set; }

        public ELxtBuildInCap BuildInCap { get; set; }

        public OptionSwitch SyncBuzzer2 { get; set; }

        public OptionSwitch Buzzer2Enable { get; set; }

        public SinkDriveCurrentType BuzzerUltraCurrent { get; set; }

        /// <summary>
        /// Sealed, so the constructor always runs this body. It runs after base(id, series,
        /// profile), so the Id-based helpers read Id as the base constructor left it. Calling it
        /// again replaces the three arrays with new ones instead of refilling them, so references
        /// taken earlier keep their old values.
        /// </summary>
        public sealed override void ResetMaskOptions()
        {
            this.IrFrequecy = IrFreq.FREQ_38_46;
            this.IrCarrier = IrCarry.HIGH;
            this.IrOutput = OptionSwitch.DISABLE;
            this.ExtIntInput = MicronPinInputType.DISABLE;
            this.ExtRstInput = MicronPinInputType.DISABLE;
            this.KeyStrobeInputPort = KeyStrobePort.PC;
            this.KeyStrobeTypes = new KeyStrobeType[8];
            for (int i = 0; i < 8; i++)
            {
                this.KeyStrobeTypes[i] = KeyStrobeType.Key;
            }
            this.ElBackLightEnable = OptionSwitch.DISABLE;
            this.RfcEnable = OptionSwitch.DISABLE;
            // Only NY8LP11A starts with NFC on. It is in none of the helper lists below, so it
            // also gets LCD duty 12, bias 4, V3_0 and CLOCK_4MHZ.
            this.NFCEnable = this.Id == MaskRomId.NY8LP11A ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            this.NFCMonitorEnable = OptionSwitch.DISABLE;
            this.Rt1Enable = OptionSwitch.DISABLE;
            this.SpiEnable = OptionSwitch.DISABLE;
            this.SlowClockSource = SlowClockSource.Osc;
            this.FastClockSource = this.GetFastClockDefaultValue();
            this.AdcEnable = OptionSwitch.DISABLE;
            this.AdcChannelNum = 1;
            this.PwmSignBit = OptionSwitch.ENABLE;
            this.NoiseFilterEnable = OptionSwitch.ENABLE;
            this.RegulatorEnable = OptionSwitch.ENABLE;
            this.LcdEnable = OptionSwitch.ENABLE;
            // Duty and bias are picked per model, e.g. NY8LP10A gives duty 6 and bias 3, and
            // TELTENIX020A gives duty 8 and bias 3.
            this.LcdDuty = this.GetLcdDutyDefaultValue();
            this.LcdBias = this.GetLcdBiasDefaultValue();
            this.VLcdSourceFromChargePump = OptionSwitch.ENABLE;
            this.LcdVoltageType = LcdVoltageType.V1X;
            this.LedConfiguration = PinConnectType.SINK;
            this.LedEnable = OptionSwitch.DISABLE;
            this.WdtEnable = OptionSwitch.ENABLE;
            this.VoltageBiasSampleFreq = VolBiasSampleFreq.Hz256;
            this.VoltageBiasSampleWidth = VolBiasSampleWidth.Us60;
            this.LvrVoltage = LvrVoltage.V19;
            this.VddVoltage = this.GetVddVoltageDefaultValue();
            this.BuildInCap = ELxtBuildInCap.Pf_24;
            this.SyncBuzzer2 = OptionSwitch.DISABLE;
            this.Buzzer2Enable = OptionSwitch.DISABLE;
            this.BuzzerUltraCurrent = SinkDriveCurrentType.LARGE;
            this.Tone0SectionPatterns = new ToneSectionPattern[16];
            this.Tone1SectionPatterns = new ToneSectionPattern[16];
            for (int j = 0; j < 16; j++)
            {
                this.Tone0SectionPatterns[j] = ToneSectionPattern.Percent100;
                this.Tone1SectionPatterns[j] = ToneSectionPattern.Percent100;
            }
            // OfType skips any pin that is not an TELTENIXMicronPin, so a mismatched pin is left
            // unchanged instead of throwing.
            foreach (TELTENIXMicronPin pin in this.Pins.OfType<TELTENIXMicronPin>())
            {
                pin.ResetPinOptions();
            }
            return;
        }

        /// <summary>
        /// Checks three model groups in order and falls back to 12. NY8LP05A, NY8LP05B and NY8LP08A
        /// give 4, and a model absent from every list, such as NY8LP11A, gets 12.
        /// </summary>
        private int GetLcdDutyDefaultValue()
        {
            if (new[] { MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A }.Any(item => item == this.Id))
            {
                return 4;
            }
            if (new[] { MaskRomId.NY8LP10A, MaskRomId.NY8LP10B }.Any(item => item == this.Id))
            {
                return 6;
            }
            if (this.Id == MaskRomId.TELTENIX020A)
            {
                return 8;
            }
            return 12;
        }

        /// <summary>
        /// Uses two groups instead of the duty helper's three. NY8LP05A, NY8LP05B and NY8LP08A give
        /// 2, so NY8LP05B gets duty 4 with bias 2; any model outside both groups gets 4.
        /// </summary>
        private int GetLcdBiasDefaultValue()
        {
            if (new[] { MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A }.Any(item => item == this.Id))
            {
                return 2;
            }
            if (new[] { MaskRomId.NY8LP10A, MaskRomId.NY8LP10B, MaskRomId.TELTENIX020A }.Any(item => item == this.Id))
            {
                return 3;
            }
            return 4;
        }

        /// <summary>
        /// The six models listed are exactly the ones the duty and bias helpers name. They default
        /// to V1_5, and every other model, NY8LP11A included, defaults to V3_0.
        /// </summary>
        private VddVoltage GetVddVoltageDefaultValue()
        {
            if (!new[] { MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A,
                MaskRomId.NY8LP10A, MaskRomId.NY8LP10B, MaskRomId.TELTENIX020A }.Any(item => item == this.Id))
            {
                return VddVoltage.V3_0;
            }
            return VddVoltage.V1_5;
        }

        /// <summary>
        /// Uses the same six-model list as GetVddVoltageDefaultValue, so a model that starts at
        /// V1_5 also starts at CLOCK_500KHZ, and one at V3_0 starts at CLOCK_4MHZ. The two lists
        /// must change together to keep that pairing.
        /// </summary>
        private SystemClock GetFastClockDefaultValue()
        {
            if (!new[] { MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A,
                MaskRomId.NY8LP10A, MaskRomId.NY8LP10B, MaskRomId.TELTENIX020A }.Any(item => item == this.Id))
            {
                return SystemClock.CLOCK_4MHZ;
            }
            return SystemClock.CLOCK_500KHZ;
        }

        /// <summary>
        /// After the base copy, each non-null array is replaced with a copy of its own. The
        /// elements are enums, so the shallow copy from Array.Clone already makes the two objects
        /// independent. If an array is null, the clone keeps whatever base.Clone gave it.
        /// </summary>
        public override object Clone()
        {
            TELTENIXMaskRom mr = (TELTENIXMaskRom)base.Clone();
            if (this.KeyStrobeTypes != null)
            {
                mr.KeyStrobeTypes = (KeyStrobeType[])this.KeyStrobeTypes.Clone();
            }
            if (this.Tone0SectionPatterns != null)
            {
                mr.Tone0SectionPatterns = (ToneSectionPattern[])this.Tone0SectionPatterns.Clone();
            }
            if (this.Tone1SectionPatterns != null)
            {
                mr.Tone1SectionPatterns = (ToneSectionPattern[])this.Tone1SectionPatterns.Clone();
            }
            return mr;
        }
    }
}
