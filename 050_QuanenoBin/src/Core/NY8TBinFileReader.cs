/*
 * Adapts the shared NY8 bin-file reader to NY8T-series chips by supplying the view object, option
 * register maps and config-block parser. It also chooses a body-constants object by the chip's OTP
 * part number. SpecialOptionSetting runs after the base option pass: it reads the oscillator and
 * version options, adds a fallback LVR option, and, when the part number is recognised, adds a
 * decoded LVR register and applies the per-chip optimisation steps. The body-constants classes
 * list each chip's options and special registers; NY8TM53D and NY8TE64A both derive from NY8TM52D
 * and extend or replace its lists.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Map;
using Quaneno.Bin.Core.Options;
using InputVoltageLevel = Quaneno.Bin.Core.Options.InputVoltageLevel;

namespace Quaneno.Bin.Core
{
    class NY8TBinFileReader : AbstractNY8BinFileReader
    {
        /// <summary>
        /// Forwards the file name to the shared reader; nothing NY8T-specific happens here.
        /// </summary>
        public NY8TBinFileReader(string fileName) : base(fileName)
        {

        }

        /// <summary>
        /// Forwards the stream and the releaseStream flag unchanged to the base reader.
        /// </summary>
        public NY8TBinFileReader(System.IO.Stream stream, bool releaseStream) : base(stream, releaseStream)
        {

        }

        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The null-conditional call means no conversion happens when GetObject returns null.
            // The chip id passed to the parser comes from the mask-ROM body looked up for
            // BinFileInfo.Chip.
            GetObject<NY8TViewBinFile>(BinFile)?.Convert(new Configure.Core.QuanenoRiffNY8TConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }

        /// <summary>
        /// Builds a new view each time the property is read, with this reader passed in.
        /// </summary>
        protected override IBinFile GetBinFile => new NY8TViewBinFile(this);
        /// <summary>
        /// Returns a fresh register map on every access, so callers do not share one instance.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY8T_OptionRegister();

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get
            {
                // Part numbers 7D06 and 7D08 share the TE64A map and 7D09 uses the TM53D map.
                // Every other part, including 7D00, gets the generic NY8T map, even though
                // SpecialOptionSetting gives 7D00 its own body constants.
                switch (BinFile.Chip.OtpPN)
                {
                    case OtpId.OtpN01_7D06_Identifier:
                    case OtpId.OtpN01_7D08_Identifier:
                        return new Map_NY8TE64A_PinsOptionRegister();

                    case OtpId.OtpN01_7D09_Identifier:
                        return new Map_NY8TM53D_PinsOptionRegister();

                    default:
                        return new Map_NY8T_PinsOptionRegister();
                }
            }
        }

        protected override void SpecialOptionSetting()
        {
            // The base pass runs first so the options queried below already exist when they are
            // looked up.
            base.SpecialOptionSetting();
            BaseViewBinFile.TryGetOption(OptionItem.HighOscillatorFrequency, out Option<OscillatorType> high);
            BaseViewBinFile.TryGetOption(OptionItem.LowOscillatorFrequency, out Option<OscillatorType> low);
            // Return values are ignored, so an option that is absent leaves its out variable at
            // its default; the version is later read as ver?.Value ?? 0, which treats a missing
            // version as 0.
            BaseViewBinFile.TryGetOption(OptionItem.Configuration_Version, out Option<int> ver);
            // Adds LVR with a V36 value and a config of 0, so the item is present even for parts
            // with no body constants below.
            BaseViewBinFile.Option.Add(OptionItem.LVR, VoltageType.V36, 0, BinFile.Chip.ChipSeries);
            // Stays null for any part number not matched in the switch, and every later
            // chip-specific step is then skipped.
            var bc = default(INY8BodyConstants);
            switch (BaseViewBinFile.Chip.OtpPN)
            {
                case OtpId.OtpN01_7D00_Identifier:
                    bc = new NY8TM52D_BodyConstants();
                    break;

                case OtpId.OtpN01_7D09_Identifier:
                    bc = new NY8TM53D_BodyConstants();
                    break;

                case OtpId.OtpN01_7D06_Identifier:
                case OtpId.OtpN01_7D08_Identifier:
                    bc = new NY8TE64A_BodyConstants();
                    break;
            }
            // The register is always requested with version 0, M6 and T4, whatever oscillator or
            // version options were read above. When bc is null, the null-conditional call leaves
            // lvr null.
            BaseRegister lvr = bc?.GetLvrRegister(BaseViewBinFile.Chip.OtpPN, 0, OscillatorClockType.M6, InstructionClockType.T4);
            if (lvr != default)
            {
                // The raw config word from WordEvData supplies the current LVR setting; this Add
                // targets the same item as the fallback Add above.
                BaseViewBinFile.Option.Add(OptionItem.LVR, lvr, GetConfig(WordEvData), BinFileInfo.ChipSeries);
            }
            if (bc != null)
            {
                // Order: the option list is applied first, then special registers using the
                // version (0 when absent), then pin options using the two oscillator options.
                // After that the chip's own hook runs, and the input-high voltage display is
                // adjusted last.
                OptimizationOption(bc);
                OptimizationSpecialRegister(bc, ver?.Value ?? 0);
                OptimizationPinOption(bc, high, low);
                bc.SpecialOptionSetting(BaseViewBinFile);
                ChangeInputHighVoltageDisplay(bc, BaseViewBinFile);
            }
        }
    }

    /// <summary>
    /// Describes the NY8TM52D part and serves as the base for the TM53D and TE64A descriptions.
    /// </summary>
    class NY8TM52D_BodyConstants : AbstractBodyConstants
    {
        /// <summary>
        /// Default V18; the voltage list comes from the TM52D LVR table for the given version and
        /// clocks, and a new table object is built on each call.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction) =>
            new Register<VoltageType>(VoltageType.V18,
                                        new NY8TM52DLvrList().GetLvrVoltageList(ver, osc, instruction),
                                        6, 6, 8);

        /// <summary>
        /// A new array is allocated on every access, so callers may change the returned array
        /// without affecting later reads.
        /// </summary>
        public override OptionItem[] Options => new OptionItem[] { OptionItem.Voltage,
                                                                   OptionItem.HighOscillatorFrequency,
                                                                   OptionItem.LowOscillatorFrequency,
                                                                   OptionItem.OscillatorClock,
                                                                   OptionItem.InstructionClock,
                                                                   OptionItem.WDT,
                                                                   OptionItem.WDTEvent,
                                                                   OptionItem.InputVoltageSchmittTrigger,
                                                                   OptionItem.VoltageInputLowLevel,
                                                                   OptionItem.VoltageInputHighLevel,
                                                                   OptionItem.Timer0Source,
                                                                   OptionItem.WDTTimeBase,
                                                                   OptionItem.LvrSetting,
                                                                   OptionItem.StartupClock,
                                                                   OptionItem.ExternalClockToInstClock,
                                                                   OptionItem.ReadOutputData,
                                                                   OptionItem.StartUpTime,
                                                                   OptionItem.Configuration_Version,
                                                                   OptionItem.CheckBit};

        /// <summary>
        /// TM53D inherits this list unchanged; TE64A replaces it.
        /// </summary>
        public override OptionItem[] PinOptions => new OptionItem[] { OptionItem.InstructionClock,
                                                                      OptionItem.Reset,
                                                                      OptionItem.PWM,
                                                                      OptionItem.BUZEN,
                                                                      OptionItem.ComparatorInput,
                                                                      OptionItem.LargeSink };
    }

    /// <summary>
    /// Keeps the TM52D pin options and supplies its own LVR table, extra options and special
    /// registers.
    /// </summary>
    class NY8TM53D_BodyConstants : NY8TM52D_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction) =>
            new Register<VoltageType>(VoltageType.V18,
                                        new NY8TM53DLvrList().GetLvrVoltageList(ver, osc, instruction),
                                        6, 6, 8);

        /// <summary>
        /// Appends NoiseFilter and InSystemPrograming to the inherited TM52D option list.
        /// </summary>
        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new OptionItem[] { OptionItem.NoiseFilter,
                                                                                                     OptionItem.InSystemPrograming });
        /// <summary>
        /// Holds seven pin-selection registers plus a TouchAntiInterference switch, where 0 means
        /// Disabled, 1 means Enabled, and the default is Enabled.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister => new Tuple<OptionItem, BaseRegister>[] {
            BuzzreOutputPin,
            PWM1OutputPin,
            PWM2OutputPin,
            PWM3OutputPin,
            IROutputPin,
            INT0InputPin,
            ExternalClock0InputPin,
            Tuple.Create(OptionItem.TouchAntiInterference, new Register<SwitchType>(SwitchType.Enabled, new Dictionary<int, SwitchType>
            {
                {0, SwitchType.Disabled },
                {1, SwitchType.Enabled }
            }, 8, 0, 1) as BaseRegister)
        };
        /// <summary>
        /// The buzzer and PWM1 registers take identical arguments (4, 4, 1) and the same map, 0 →
        /// PB7 and 1 → PB2, with PB2 as the default.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> BuzzreOutputPin => Tuple.Create(OptionItem.BuzzerOutputPin, new Register<PinType>(PinType.PB2, new Dictionary<int, PinType>(){
                { 0, PinType.PB7 },
                { 1, PinType.PB2 } },
            4, 4, 1) as BaseRegister);
        protected Tuple<OptionItem, BaseRegister> PWM1OutputPin => Tuple.Create(OptionItem.PwmOutputPin, new Register<PinType>(PinType.PB2, new Dictionary<int, PinType>()
            {
                { 0, PinType.PB7 },
                { 1, PinType.PB2 } },
            4, 4, 1) as BaseRegister);
        /// <summary>
        /// Maps 0 → PB6 and 1 → PB0. INT0InputPin uses the same pin map, but its middle argument is
        /// 8 instead of 5.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> PWM2OutputPin => Tuple.Create(OptionItem.Pwm2OutputPin, new Register<PinType>(PinType.PB0, new Dictionary<int, PinType>
             {
                { 0, PinType.PB6 },
                { 1, PinType.PB0 } },
            4, 5, 1) as BaseRegister);
        /// <summary>
        /// Identical to IROutputPin in arguments (12, 11, 1) and in its map, 0 → PB3 and 1 → PB1.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> PWM3OutputPin => Tuple.Create(OptionItem.Pwm3OutputPin, new Register<PinType>(PinType.PB3, new Dictionary<int, PinType>
             {
                { 0, PinType.PB3 },
                { 1, PinType.PB1 } },
            12, 11, 1) as BaseRegister);
        /// <summary>
        /// Virtual so that a derived description can give the IR pin different choices.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> IROutputPin => Tuple.Create(OptionItem.IROutputPin, new Register<PinType>(PinType.PB3, new Dictionary<int, PinType>
             {
                { 0, PinType.PB3 },
                { 1, PinType.PB1 } },
            12, 11, 1) as BaseRegister);
        /// <summary>
        /// Virtual like IROutputPin; it shares PWM2's pin map with a different middle argument.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> INT0InputPin => Tuple.Create(OptionItem.IntInputPin, new Register<PinType>(PinType.PB0, new Dictionary<int, PinType>
             {
                { 0, PinType.PB6 },
                { 1, PinType.PB0 } },
            4, 8, 1) as BaseRegister);

        /// <summary>
        /// Maps 0 → PB5 and 1 → PB2, with PB2 as the default.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> ExternalClock0InputPin => Tuple.Create(OptionItem.ExternalClockInputPin, new Register<PinType>(PinType.PB2, new Dictionary<int, PinType>
            {
                { 0, PinType.PB5 },
                { 1, PinType.PB2 } },
            7, 0, 1) as BaseRegister);
    }

    /// <summary>
    /// Derives from TM52D, not TM53D, so every pin register used below is declared here rather than
    /// inherited.
    /// </summary>
    class NY8TE64A_BodyConstants : NY8TM52D_BodyConstants
    {
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction) =>
            new Register<VoltageType>(VoltageType.V18,
                                        new NY8TE64ALvrList().GetLvrVoltageList(ver, osc, instruction),
                                        6, 6, 8);
        /// <summary>
        /// Appends NoiseFilter, EEPROMWriteMode and ElxtBackupControl to the TM52D option list.
        /// </summary>
        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new OptionItem[] { OptionItem.NoiseFilter,
                                                                                                     OptionItem.EEPROMWriteMode,
                                                                                                     OptionItem.ElxtBackupControl });

        /// <summary>
        /// Replaces the TM52D pin options: PWM and BUZEN are left out, and sink and drive strength
        /// items are added.
        /// </summary>
        public override OptionItem[] PinOptions => new OptionItem[] { OptionItem.InstructionClock,
                                                                      OptionItem.Reset,
                                                                      OptionItem.ComparatorInput,
                                                                      OptionItem.SmallSink,
                                                                      OptionItem.LargeSink,
                                                                      OptionItem.UltraSink,
                                                                      OptionItem.SmallDrive,
                                                                      OptionItem.UltraDrive };

        /// <summary>
        /// Twelve entries with no buzzer register, unlike TM53D. The input low and high level
        /// registers share the first argument 12 and the middle arguments 0 and 1; in each, 1
        /// selects CMOS and 0 selects TTL, and TTL is the default.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister => new Tuple<OptionItem, BaseRegister>[] {
            VHRCFrequency,
            PWM1OutputPin,
            PWM2OutputPin,
            PWM3OutputPin,
            INT0InputPin,
            INT1InputPin,
            INT2InputPin,
            ExternalClock1InputPin,
            IROutputPin,
            VREFHInputPin,
            Tuple.Create(OptionItem.VoltageInputLowLevel, new Register<InputVoltageLevel>(InputVoltageLevel.TTL_LowLevel, new Dictionary<int , InputVoltageLevel>{
                { 1, InputVoltageLevel.CMOS_LowLevel },
                { 0, InputVoltageLevel.TTL_LowLevel }
            }, 12, 0, 1) as BaseRegister),
            Tuple.Create(OptionItem.VoltageInputHighLevel, new Register<InputVoltageLevel>(InputVoltageLevel.TTL_HighLevel, new Dictionary<int, InputVoltageLevel>{
                { 1, InputVoltageLevel.CMOS_HighLevel },
                { 0, InputVoltageLevel.TTL_HighLevel }
            }, 12, 1, 1) as BaseRegister),
        };

        /// <summary>
        /// Four keyed choices, listed out of key order in the source: 0 → M13_6, 1 → M16, 2 → M20_8
        /// and 3 → M32, with M32 as the default. The last argument is 2 here, where the two-choice
        /// registers use 1.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> VHRCFrequency => new Tuple<OptionItem, BaseRegister>(OptionItem.VHRCFrequency, new Register<OscillatorClockType>(OscillatorClockType.M32, new Dictionary<int, OscillatorClockType>
            {
                { 0, OscillatorClockType.M13_6 },
                { 2, OscillatorClockType.M20_8 },
                { 3, OscillatorClockType.M32 },
                { 1, OscillatorClockType.M16 } },
            0, 12, 2));

        /// <summary>
        /// Maps 0 → PB4 and 1 → PB1, with PB1 as the default.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> PWM1OutputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.PwmOutputPin, new Register<PinType>(PinType.PB1, new Dictionary<int, PinType>
            {
                { 0, PinType.PB4 },
                { 1, PinType.PB1 } },
            4, 4, 1));
        /// <summary>
        /// Maps 0 → PB5 and 1 → PB3, with PB3 as the default.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> PWM2OutputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.Pwm2OutputPin, new Register<PinType>(PinType.PB3, new Dictionary<int, PinType>
            {
                { 0, PinType.PB5 },
                { 1, PinType.PB3 } },
            4, 5, 1));
        /// <summary>
        /// Maps 0 → PA7 and 1 → PA2, with middle argument 6.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> PWM3OutputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.Pwm3OutputPin, new Register<PinType>(PinType.PA2, new Dictionary<int, PinType>
            {
                { 0, PinType.PA7 },
                { 1, PinType.PA2 } },
            4, 6, 1));
        /// <summary>
        /// Maps 0 → PB5 and 1 → PA4, with middle argument 8.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> INT0InputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.IntInputPin, new Register<PinType>(PinType.PA4, new Dictionary<int, PinType>
            {
                { 0, PinType.PB5 },
                { 1, PinType.PA4 } },
            4, 8, 1));
        /// <summary>
        /// Maps 0 → PB1 and 1 → PA3, with middle argument 9.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> INT1InputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.Int1InputPin, new Register<PinType>(PinType.PA3, new Dictionary<int, PinType>
            {
                { 0, PinType.PB1 },
                { 1, PinType.PA3 } },
            4, 9, 1));
        /// <summary>
        /// Value 0 maps to GND rather than to a port pin, and value 1 maps to PA5.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> INT2InputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.Int2InputPin, new Register<PinType>(PinType.PA5, new Dictionary<int, PinType>
            {
                { 0, PinType.GND },
                { 1, PinType.PA5 } },
            4, 10, 1));
        /// <summary>
        /// Takes the same arguments (7, 0, 1) as TM53D's ExternalClock0InputPin, choosing PA1 for 0
        /// and PA2 for 1.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> ExternalClock1InputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.ExternalClock1InputPin, new Register<PinType>(PinType.PA2, new Dictionary<int, PinType>
           {
                { 0, PinType.PA1 },
                { 1, PinType.PA2 } },
           7, 0, 1));
        /// <summary>
        /// Unlike the other pin registers here, value 0 maps to the default pin PB1 and value 1
        /// maps to the alternative PA3.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> IROutputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.IROutputPin, new Register<PinType>(PinType.PB1, new Dictionary<int, PinType>
            {
                { 0, PinType.PB1 },
                { 1, PinType.PA3 } },
            12, 5, 1));
        /// <summary>
        /// Maps 0 → PB1 and 1 → PA0, with PA0 as the default.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> VREFHInputPin => new Tuple<OptionItem, BaseRegister>(OptionItem.VREFHInputPin, new Register<PinType>(PinType.PA0, new Dictionary<int, PinType>
            {
                { 0, PinType.PB1 },
                { 1, PinType.PA0 } },
            4, 3, 1));
    }
}
