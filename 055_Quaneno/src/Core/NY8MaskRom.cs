/*
 * Holds the mask option settings of one NY8 chip body as public properties on top of
 * MicronMaskRomBase, and keeps pull-high strength per port in PinsPhr. The constructor runs
 * ResetMaskOptions. That method fills every option with a default, some fixed and some chosen by
 * Id through inline body lists or the GetDefault helpers. It rebuilds PinsPhr under _lock, clears
 * each NY8MicronPin, then switches on the pin functions that a given body has by default. Clone
 * copies PinsPhr under the same lock into a new dictionary. NY8CodeConverterUseOnly reads
 * CompatibleBodyHistory, which the reset leaves empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Core
{
    public class NY8MaskRom : MicronMaskRomBase
    {
        public OscMode HighOsc { get; set; }
        public OscMode LowOsc { get; set; }
        public IrcFreq IrcFreq { get; set; }
        public IrcFreq HighXTFreq { get; set; }
        public PwmCurrent IrCurrect { get; set; }
        public InstructionClockSelection InstructionClock { get; set; }
        public OptionSwitch Wdt { get; set; }
        public WdtEvent WdtEvent { get; set; }
        public TimeBase WdtTimeBase { get; set; }
        public OptionSwitch NoiseFilter { get; set; }
        public LvrSetting LvrSetting { get; set; }
        public TimeBase StartUpTime { get; set; }
        public TimerSource Timer0Source { get; set; }
        public LvrVoltage LvrVoltage { get; set; }
        public VddVoltage VddVoltage { get; set; }
        public TrimOffset TrimSetting { get; set; }
        public Dictionary<MicronPort, PullHighR> PinsPhr { get; set; }
        public OptionSwitch ExCkiSyncMode { get; set; }
        public PowerOnClock PowerOnClock { get; set; }
        public ReadIoSource ReadIoSource { get; set; }
        public OptionSwitch Timer16BitMode { get; set; }
        public OptionSwitch Xtl32KSpeedUp { get; set; }
        public InputVoltageLevel InputVoltageHighLevel { get; set; }
        public InputVoltageLevel InputVoltageLowLevel { get; set; }
        public InputVoltageLevel InputVoltagePbHighLevel { get; set; }
        public InputVoltageLevel InputVoltagePbLowLevel { get; set; }
        public OptionSwitch PwmAtPb2 { get; set; }
        public OptionSwitch BuzzerAtPb2 { get; set; }
        public OptionSwitch BrownOutReset { get; set; }
        public NegativeEFTSensitivity NegativeEFTSensitivity { get; set; }
        public OptionSwitch Int1AtPb1 { get; set; }
        public LXtalCurrentEnhance LXtalCurrentEnhance { get; set; }
        public ELxtBuildInCap ELxtBuildInCap { get; set; }
        public OptionSwitch OscClamper { get; set; }
        public LvrControlInHaltMode LvrControlInHaltMode { get; set; }
        public OptionSwitch Pwm1Pwm2AtDefaultLocation { get; set; }
        public FrequencyDivider FreqDivider { get; set; }
        public OptionSwitch Schmit { get; set; }
        public SinkDriveCurrentType SinkDriveCurrent { get; set; }
        public EEPROMWriteMode EEPROMWriteMode { get; set; }
        public OptionSwitch ADCChannelAtPB0to5 { get; set; }
        public OptionSwitch Use_TMx_HRC { get; set; }
        public MaskRomId CompatibleIcBody { get; set; }
        public List<System.Tuple<MaskRomId, MaskRomId>> CompatibleBodyHistory { get; set; }
        /// <summary>
        /// Held while ResetMaskOptions replaces and fills PinsPhr and while Clone copies it, so a
        /// copy never sees a half-built map.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// True only when the history has at least one pair whose source or target lies outside
        /// NY8A051A–F; for example [(NY8A051A, NY8A051C)] gives false and [(NY8A051A, NY8A051G)]
        /// gives true. It reads CompatibleBodyHistory directly, relying on ResetMaskOptions having
        /// assigned a list.
        /// </summary>
        public bool NY8CodeConverterUseOnly
        {
            get
            {
                // An empty history gives false; All would also be true on an empty list, so the
                // later branch returns the same result.
                if (CompatibleBodyHistory.Count == 0)
                    return false;

                MaskRomId[] noOptionChangedBodies = new[]
                {
                    MaskRomId.NY8A051A,
                    MaskRomId.NY8A051B,
                    MaskRomId.NY8A051C,
                    MaskRomId.NY8A051D,
                    MaskRomId.NY8A051E,
                    MaskRomId.NY8A051F
                };

                // Both bodies of every recorded pair must be in the list for the history to count
                // as having no option change.
                var inAList = CompatibleBodyHistory.All(
                    item => noOptionChangedBodies.Contains(item.Item1) && noOptionChangedBodies.Contains(item.Item2));
                if (inAList)
                    return false;
                return true;
            }
        }

        //for NY8A059B
        public OptionSwitch IrAtDefaultLocation { get; set; }
        public PlugMode PlugMode { get; set; }
        //for NY8A050A
        public OptionSwitch Timer10BitMode { get; set; }
        //for NY8A050B
        public OptionSwitch AdcPwmAtPB45 { get; set; }
        public PackageType PackageType { get; set; }
        //only for NY8BM84A
        public IrcFreq IVRCFreq { get; set; }
        public OptionSwitch SpecialIVRCFreq { get; set; }
        public OptionSwitch EEPROMWriteTimeout { get; set; }
        public OptionSwitch EEPROMLongTimeoutPeriod { get; set; }
        public bool IsNY8TE64AVersionC { get; set; }
        //for non-pwm body
        public MaskRomId PwmMappingBody { get; set; }
        public OptionSwitch IspFunciton { get; set; }
        public OptionSwitch UsingQuanenoCompiler { get; set; }
        public OptionSwitch UsingDefaultComparatorPad { get; set; }
        public OptionSwitch UsingDefaultUARTPins { get; set; }
        public OptionSwitch UsingDefaultI2CPins { get; set; }
        public OptionSwitch UsingDefaultPwmDeadbandPair { get; set; }
        public OptionSwitch UsingDefaultFullBridgePair { get; set; }
        public OptionSwitch TouchAntiInterference { get; set; }
        public OptionSwitch CCPFunction { get; set; }

        /// <summary>
        /// Base construction runs first, so Pins already holds whatever the base left in it when
        /// ResetMaskOptions walks the pins. ResetMaskOptions is sealed here, so a class derived
        /// from NY8MaskRom cannot replace the reset that this constructor calls.
        /// </summary>
        internal NY8MaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile) : base(id, series, profile)
        {
            ResetMaskOptions();
        }

        public sealed override void ResetMaskOptions()
        {
            //
            // Oscillator Source Select , Oscillator Frequency Select
            //
            HighOsc = OscMode.IRC;
            LowOsc = OscMode.IRC;
            // Takes the body-specific default, either FREQ_16 or FREQ_4 depending on Id.
            IrcFreq = GetDefaultIrcFreq();
            HighXTFreq = IrcFreq.FREQ_8;
            IrCurrect = PwmCurrent.NORMAL;
            //
            // Oscillator Divider Selection
            //
            InstructionClock = InstructionClockSelection.Clock4;
            //
            // WDT Option
            //
            Wdt = OptionSwitch.ENABLE;
            WdtEvent = WdtEvent.Reset;
            WdtTimeBase = TimeBase.Ms15;
            // The listed bodies start with the noise filter off; every other body starts with it
            // on.
            NoiseFilter = Id is MaskRomId.NY8A050D or MaskRomId.NY8A050E or MaskRomId.NY8A050E1 or MaskRomId.NY8A051C or MaskRomId.NY8A051D or MaskRomId.NY8A051E or MaskRomId.NY8A051F or MaskRomId.NY8A051G or MaskRomId.NY8A051H or
                MaskRomId.NY8A051H1 or MaskRomId.NY8A051J or MaskRomId.NY8A051K or MaskRomId.NY8A051L or MaskRomId.NY8A053D or MaskRomId.NY8A053E or MaskRomId.NY8AE51D or MaskRomId.NY8AE51F or MaskRomId.NY8TM52D ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            LvrSetting = LvrSetting.AlwaysOn;
            StartUpTime = TimeBase.Ms18;
            Timer0Source = TimerSource.External;
            LvrVoltage = GetDefaultLVRVoltage();
            VddVoltage = VddVoltage.V5_0;
            TrimSetting = TrimOffset.NoChange;
            // A new dictionary is assigned instead of clearing the old one, so any reference taken
            // earlier keeps its old entries.
            lock (_lock)
            {
                PinsPhr = new Dictionary<MicronPort, PullHighR>();
                //
                // All port pins pull high resister
                //
                foreach (var pin in Pins.OfType<NY8MicronPin>().Where(pin => !PinsPhr.ContainsKey(pin.Port)))
                {
                    // The Where filter is evaluated pin by pin as Add runs, so only the first pin
                    // of each port adds an entry; pins PA0, PA1 and PB0 give two entries, PA and
                    // PB, both STRONG.
                    PinsPhr.Add(pin.Port, PullHighR.STRONG);
                }
            }

            // Each pin is cleared first and then receives body-specific enables, so the enables
            // below survive; the blocks are separate ifs that only set switches to ENABLE.
            foreach (var pin in Pins.OfType<NY8MicronPin>())
            {
                //
                // Pin Options
                //
                pin.ResetPinOptions();

                //NY8A054A NY8A054D NY8A054E NY8A054E1
                if (new[] { MaskRomId.NY8A054A, MaskRomId.NY8A054D, MaskRomId.NY8A054E, MaskRomId.NY8A054E1 }.Any(id => id == Id))
                {
                    // && binds tighter than ||, so each clause is one port-and-feet pair: PA4,
                    // PA0, PB4, PB5 and PB0 get PWM output on these bodies.
                    if (pin.Port == MicronPort.PA && pin.Feet == 4 || pin.Port == MicronPort.PA && pin.Feet == 0 ||
                        pin.Port == MicronPort.PB && pin.Feet == 4 || pin.Port == MicronPort.PB && pin.Feet == 5 ||
                        pin.Port == MicronPort.PB && pin.Feet == 0)
                        pin.PwmOutput = OptionSwitch.ENABLE;
                }

                // NY8A052E
                if (new[] { MaskRomId.NY8A052E, MaskRomId.NY8A053E }.Any(id => id == Id))
                {
                    // On NY8A052E and NY8A053E, PWM output defaults on for PA1, PB0, PB1 and PB6.
                    if (pin.Port == MicronPort.PA && pin.Feet == 1 || pin.Port == MicronPort.PB && pin.Feet == 0 ||
                        pin.Port == MicronPort.PB && pin.Feet == 1 || pin.Port == MicronPort.PB && pin.Feet == 6)
                        pin.PwmOutput = OptionSwitch.ENABLE;
                }

                //NY8BM72A
                if (new[] { MaskRomId.NY8BM72A }.Any(id => id == Id))
                {
                    if (pin.Port == MicronPort.PA && pin.Feet == 5)
                        pin.ExtIntInput = OptionSwitch.ENABLE;
                }

                //NY8TE64A
                if (new[] { MaskRomId.NY8TE64A }.Any(id => id == Id))
                {
                    if (pin.Port == MicronPort.PB && pin.Feet == 0)
                        pin.LargeSink = OptionSwitch.ENABLE;
                }
                
                //NY8BM61D NY8BM62D
                if (new[] { MaskRomId.NY8BM61D, MaskRomId.NY8BM62D }.Any(id => id == Id))
                {
                    if (pin.Port == MicronPort.PB && pin.Feet == 0 || pin.Port == MicronPort.PB && pin.Feet == 1)
                        pin.ExtIntInput = OptionSwitch.ENABLE;
                }
                
                //NY8BM84A NY8F1241 NY8F2241 NY8F2481
                if (new[] { MaskRomId.NY8BM84A, MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481 }.Any(id => id == Id))
                {
                    // For this group PA0 gets ExVHRef, PB1 IR transmit and PA2 external clock
                    // input. PB1 and PB4 take external interrupt input. PWM is on for PB5, PB4,
                    // PA6 and PB2.
                    if (pin.Port == MicronPort.PA && pin.Feet == 0) pin.ExVHRef = OptionSwitch.ENABLE;
                    if (pin.Port == MicronPort.PB && pin.Feet == 1) pin.IrTx = OptionSwitch.ENABLE;
                    if (pin.Port == MicronPort.PA && pin.Feet == 2) pin.ExtClkInput = OptionSwitch.ENABLE;
                    if (pin.Port == MicronPort.PB && pin.Feet == 1 || pin.Port == MicronPort.PB && pin.Feet == 4) //NY8F2481 PB1 PB4
                        pin.ExtIntInput = OptionSwitch.ENABLE;
                    if (pin.Port == MicronPort.PB && pin.Feet == 5 || pin.Port == MicronPort.PB && pin.Feet == 4 ||
                        pin.Port == MicronPort.PA && pin.Feet == 6 || pin.Port == MicronPort.PB && pin.Feet == 2)
                        pin.PwmOutput = OptionSwitch.ENABLE;
                    // The one extra PWM pin depends on the body: PA4 for NY8F1241 and NY8F2241,
                    // PC3 for NY8BM84A and NY8F2481.
                    if (new[] { MaskRomId.NY8F1241, MaskRomId.NY8F2241 }.Any(body => body == Id))
                    {
                        if (pin.Port == MicronPort.PA && pin.Feet == 4)
                            pin.PwmOutput = OptionSwitch.ENABLE;
                    }
                    else
                    {
                        if (pin.Port == MicronPort.PC && pin.Feet == 3)
                            pin.PwmOutput = OptionSwitch.ENABLE;
                    }
                }
                
                //NY8A051J,NY8A051K,NY8A051L
                if (new[] { MaskRomId.NY8A051J, MaskRomId.NY8A051K, MaskRomId.NY8A051L }.Any(id => id == Id))
                {
                    if (pin.Port == MicronPort.PB && pin.Feet == 2)
                        pin.PwmOutput = OptionSwitch.ENABLE;
                }
                
                // These bodies default PB1 to IR transmit; NY8B061F and NY8B062F1 also enable PWM
                // on PB0.
                if (new[] { MaskRomId.NY8B062D, MaskRomId.NY8B061E, MaskRomId.NY8B062E, MaskRomId.NY8B062F, MaskRomId.NY8B061F, MaskRomId.NY8B062F1 }.Any(id => id == Id))
                {
                    if (pin.Port == MicronPort.PB && pin.Feet == 1)
                        pin.IrTx = OptionSwitch.ENABLE;
                    if (new[] { MaskRomId.NY8B061F, MaskRomId.NY8B062F1 }.Any(id => id == Id))
                    {
                        if(pin.Port == MicronPort.PB && pin.Feet == 0)
                            pin.PwmOutput = OptionSwitch.ENABLE;
                    }
                }

            }

            ExCkiSyncMode = OptionSwitch.ENABLE;
            PowerOnClock = PowerOnClock.High;
            ReadIoSource = ReadIoSource.FromRegister;
            Timer16BitMode = OptionSwitch.DISABLE;
            Xtl32KSpeedUp = OptionSwitch.DISABLE;
            InputVoltageHighLevel = InputVoltageLevel.CMOS;
            InputVoltageLowLevel = InputVoltageLevel.CMOS;
            InputVoltagePbHighLevel = InputVoltageLevel.CMOS;
            InputVoltagePbLowLevel = InputVoltageLevel.CMOS;
            // Only NY8TM53D starts with PWM routed to PB2.
            PwmAtPb2 = Id == MaskRomId.NY8TM53D ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            BuzzerAtPb2 = OptionSwitch.DISABLE;
            BrownOutReset = OptionSwitch.ENABLE;
            NegativeEFTSensitivity = NegativeEFTSensitivity.Normal;
            Int1AtPb1 = OptionSwitch.ENABLE;
            LXtalCurrentEnhance = LXtalCurrentEnhance.Enhance;
            ELxtBuildInCap = ELxtBuildInCap.Pf_24;
            OscClamper = OptionSwitch.DISABLE;
            LvrControlInHaltMode = LvrControlInHaltMode.LvrSetting;
            Pwm1Pwm2AtDefaultLocation = OptionSwitch.ENABLE;
            Schmit = OptionSwitch.ENABLE;
            SinkDriveCurrent = SinkDriveCurrentType.NORMAL;
            FreqDivider = FrequencyDivider.Div4;
            EEPROMWriteMode = EEPROMWriteMode.OneByte;
            //for NY8A053D
            EEPROMWriteTimeout = OptionSwitch.DISABLE;
            EEPROMLongTimeoutPeriod = OptionSwitch.ENABLE;
            ADCChannelAtPB0to5 = OptionSwitch.DISABLE;
            CompatibleIcBody = MaskRomId.UNKNOWN;
            IrAtDefaultLocation = OptionSwitch.ENABLE;
            PlugMode = PlugMode.Disable;
            Timer10BitMode = OptionSwitch.ENABLE;
            AdcPwmAtPB45 = OptionSwitch.ENABLE;
            PackageType = PackageType.SOP20;
            // Same four-body group as the pin block above: they start at FREQ_20_8 and all others
            // at FREQ_16.
            IVRCFreq = new[] { MaskRomId.NY8BM84A, MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481 }.Any(item => item == Id) ? IrcFreq.FREQ_20_8 : IrcFreq.FREQ_16;
            SpecialIVRCFreq = OptionSwitch.DISABLE;
            IsNY8TE64AVersionC = false;
            // Gives NY8BM62D for NY8BM61D/NY8BM62D, NY8BE64A for the NY8BM84A/NY8F group, and
            // UNKNOWN otherwise.
            PwmMappingBody = GetDefaultPwmMappingBody();
            IspFunciton = OptionSwitch.DISABLE;
            Use_TMx_HRC = OptionSwitch.ENABLE;
            UsingQuanenoCompiler = OptionSwitch.ENABLE;
            UsingDefaultComparatorPad = OptionSwitch.ENABLE;
            UsingDefaultUARTPins = OptionSwitch.ENABLE;
            UsingDefaultI2CPins = OptionSwitch.ENABLE;
            // NY8F1241 and NY8F2241 start with the non-default deadband pair; every other body
            // uses the default pair.
            UsingDefaultPwmDeadbandPair = new[] { MaskRomId.NY8F1241, MaskRomId.NY8F2241 }.Any(item => item == Id) ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            UsingDefaultFullBridgePair = OptionSwitch.ENABLE;
            TouchAntiInterference = OptionSwitch.ENABLE;
            CCPFunction = OptionSwitch.ENABLE;
            // An empty history makes NY8CodeConverterUseOnly return false until pairs are added.
            CompatibleBodyHistory = new List<System.Tuple<MaskRomId, MaskRomId>>();
        }

        /// <summary>
        /// The result of base.Clone gets its own PinsPhr holding the same port-to-strength entries,
        /// so editing the copy's map leaves the source unchanged. When PinsPhr is null, the copy
        /// keeps whatever base.Clone gave it.
        /// </summary>
        public override object Clone()
        {
            var maskRom = (NY8MaskRom)base.Clone();
            lock (_lock)
            {
                if (PinsPhr != null)
                {
                    maskRom.PinsPhr = new Dictionary<MicronPort, PullHighR>();
                    foreach (var item in PinsPhr)
                    {
                        maskRom.PinsPhr.Add(item.Key, item.Value);
                    }
                }
            }

            return maskRom;
        }

        /// <summary>
        /// NY8B062A, NY8BM72A and NY8BE62D default to FREQ_16; every other body defaults to FREQ_4.
        /// </summary>
        public IrcFreq GetDefaultIrcFreq()
        {
            if (new[] { MaskRomId.NY8B062A, MaskRomId.NY8BM72A, MaskRomId.NY8BE62D }.Any(body => body == Id))
                return IrcFreq.FREQ_16;
            return IrcFreq.FREQ_4;
        }
        
        /// <summary>
        /// Lists are checked in order and the first match wins. For example, NY8TM53D gives V22,
        /// NY8AE51F gives V24 and NY8BE64A gives V22 via the last test. An unlisted body falls
        /// through to V18.
        /// </summary>
        private LvrVoltage GetDefaultLVRVoltage()
        {
            if (new[]
                    { MaskRomId.NY8A051F, MaskRomId.NY8A051G, MaskRomId.NY8A051H, MaskRomId.NY8A050D }
                .Any(id => id == Id))
                return LvrVoltage.V16;
            if (new[] { MaskRomId.NY8TM52D, MaskRomId.NY8TM53D, MaskRomId.NY8BE62D }.Any(id => id == Id))
                return LvrVoltage.V22;
            if (new[] { MaskRomId.NY8AE51D, MaskRomId.NY8AE51F }.Any(id => id == Id))
                return LvrVoltage.V24;
            return new[] { MaskRomId.NY8BE64A, MaskRomId.NY8TE64A, MaskRomId.NY8TM64A }.Any(id => id == Id) ? LvrVoltage.V22 :LvrVoltage.V18;
        }

        private MaskRomId GetDefaultPwmMappingBody()
        {
            if (new[] { MaskRomId.NY8BM61D, MaskRomId.NY8BM62D }.Any(id => id == Id))
                return MaskRomId.NY8BM62D;
            if(new[] { MaskRomId.NY8BM84A, MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481 }.Any(id => id == Id))
                return MaskRomId.NY8BE64A;
            return MaskRomId.UNKNOWN;
        }

        /// <summary>
        /// Sets much the same options as ResetMaskOptions but with fixed values that ignore Id. It
        /// differs in IrcFreq FREQ_8, noise filter off, register-controlled LVR, Ms0_14 start-up,
        /// low power-on clock, reading I/O from the pin, TTL low input level and IVRCFreq
        /// FREQ_20_8. It leaves LvrVoltage, PinsPhr, pin options, CompatibleBodyHistory and the
        /// options after IVRCFreq untouched.
        /// </summary>
        private void ResetNY8A051HIcInitOption()
        {
            //
            // Oscillator Source Select , Oscillator Frequency Select
            //
            HighOsc = OscMode.IRC;
            LowOsc = OscMode.IRC;
            IrcFreq = IrcFreq.FREQ_8;
            HighXTFreq = IrcFreq.FREQ_8;
            IrCurrect = PwmCurrent.NORMAL;
            //
            // Oscillator Divider Selection
            //
            InstructionClock = InstructionClockSelection.Clock4;
            //
            // WDT Option
            //
            Wdt = OptionSwitch.ENABLE;
            WdtEvent = WdtEvent.Reset;
            WdtTimeBase = TimeBase.Ms15;
            NoiseFilter = OptionSwitch.DISABLE;
            LvrSetting = LvrSetting.RegisterControl;
            StartUpTime = TimeBase.Ms0_14;
            Timer0Source = TimerSource.External;
            VddVoltage = VddVoltage.V5_0;
            TrimSetting = TrimOffset.NoChange;
            //
            // ICE
            //
            ExCkiSyncMode = OptionSwitch.ENABLE;
            PowerOnClock = PowerOnClock.Low;
            ReadIoSource = ReadIoSource.FromPin;
            Timer16BitMode = OptionSwitch.DISABLE;
            Xtl32KSpeedUp = OptionSwitch.DISABLE;
            InputVoltageHighLevel = InputVoltageLevel.CMOS;
            InputVoltageLowLevel = InputVoltageLevel.TTL;
            InputVoltagePbHighLevel = InputVoltageLevel.CMOS;
            InputVoltagePbLowLevel = InputVoltageLevel.CMOS;
            PwmAtPb2 = OptionSwitch.DISABLE;
            BuzzerAtPb2 = OptionSwitch.DISABLE;
            BrownOutReset = OptionSwitch.ENABLE;
            NegativeEFTSensitivity = NegativeEFTSensitivity.Normal;
            Int1AtPb1 = OptionSwitch.ENABLE;
            LXtalCurrentEnhance = LXtalCurrentEnhance.Enhance;
            ELxtBuildInCap = ELxtBuildInCap.Pf_24;
            OscClamper = OptionSwitch.DISABLE;
            LvrControlInHaltMode = LvrControlInHaltMode.LvrSetting;
            Pwm1Pwm2AtDefaultLocation = OptionSwitch.ENABLE;
            Schmit = OptionSwitch.ENABLE;
            SinkDriveCurrent = SinkDriveCurrentType.NORMAL;
            FreqDivider = FrequencyDivider.Div4;
            EEPROMWriteMode = EEPROMWriteMode.OneByte;
            ADCChannelAtPB0to5 = OptionSwitch.DISABLE;
            CompatibleIcBody = MaskRomId.UNKNOWN;
            IrAtDefaultLocation = OptionSwitch.ENABLE;
            PlugMode = PlugMode.Disable;
            Timer10BitMode = OptionSwitch.ENABLE;
            AdcPwmAtPB45 = OptionSwitch.ENABLE;
            PackageType = PackageType.SOP20;
            IVRCFreq = IrcFreq.FREQ_20_8;
        }
    }
}
