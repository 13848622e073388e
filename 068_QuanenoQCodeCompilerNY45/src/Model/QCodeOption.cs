/*
 * Holds the option section of a QCode program as typed values, keyed by option id. SetValue turns
 * each key/value text pair into a typed value using a converter chosen per option id, and stores
 * it together with its statement location. The typed properties read these values and fall back to
 * per-chip defaults from the mask ROM in Body, or to fixed values when no body is known.
 * postParsing then reports missing mandatory options, fills in defaults and checks written values
 * against what the body accepts, and validate runs checks that span several options. The two
 * dictionaries are the shared state: a key in optionLocations means the option was written in
 * source, while optionValues can also hold defaults added later.
 */
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using Quaneno.Tools;
using Quaneno.Md2FileConverter;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    class QCodeOption
    {
        /// <summary>
        /// Shared by every instance; it maps key text to an OptionId and supplies converter types,
        /// the mandatory list and the per-body accept attributes.
        /// </summary>
        private static OptionIdManager optionManager = new OptionIdManager();

        public string Client
        {
            get
            {
                // Uses GetValue, so a written option is returned as stored; the `as` cast gives
                // null if the stored value is not a string.
                if (IsOptionSet(OptionId.OPTION_CLIENT))
                    return GetValue(OptionId.OPTION_CLIENT) as string;
                else return string.Empty;
            }
        } // client is also a file name

        public IMaskRom Body
        {
            // Read straight from optionValues, so it stays null until the body option has been
            // converted; many properties below depend on it.
            get { if (optionValues.ContainsKey(OptionId.OPTION_BODY)) return optionValues[OptionId.OPTION_BODY] as IMaskRom; else return null; }
        }

        public ChipGroup Series
        {
            get
            {
                // SetValue writes optionValues and optionLocations together, so once the body
                // option is set, Body is non-null here.
                if (IsOptionSet(OptionId.OPTION_BODY))
                    return Body.GetChipGroup();
                else return ChipGroup.None;
            }
        }

        public ChipFamily ChipFamily
        {
            get { if (null != Body) return Body.Family; return ChipFamily.None; }
        }

        public ChipGroup ChipGroup
        {
            get { if (null != Body) return Body.GetChipGroup(); return ChipGroup.None; }
        }

        public VddVoltage Voltage
        {
            // Without a written voltage this falls back to TwoV5to4V0 whatever the body, and
            // validate reports the option as missing.
            get { if (IsOptionSet(OptionId.OPTION_VOLTAGE)) return (VddVoltage)GetValue(OptionId.OPTION_VOLTAGE); return VddVoltage.TwoV5to4V0; }
        }

        public PinName ResetPin
        {
            get
            {
                if (IsOptionSet(OptionId.OPTION_RESETPIN))
                    return (PinName)optionValues[OptionId.OPTION_RESETPIN];
                else return null;
            }
        }

        public VoiceOutput VoiceOutput
        {
            get {
                // Resolution order: the written value, then the body's default, then a value cast
                // from -1 when no body is known yet.
                if (IsOptionSet(OptionId.OPTION_VOICEOUTPUT))
                    return (VoiceOutput)optionValues[OptionId.OPTION_VOICEOUTPUT];
                if (IsOptionSet(OptionId.OPTION_BODY))// default
                    return (VoiceOutput)QCodeOption.getDefaultValue(OptionId.OPTION_VOICEOUTPUT, Body);
                else return (VoiceOutput)(-1); // preprocess
            }
        }

        private const int DEFAULT_DEBOUNCE = 16;

        private const int DEFAULT_RANDOM = 0;

        public int Random
        {
            get {
                // Checks optionValues rather than optionLocations, so a default filled in by
                // postParsing is also returned.
                if (optionValues.ContainsKey(OptionId.OPTION_RANDOM))
                    return (int)optionValues[OptionId.OPTION_RANDOM];
                else return DEFAULT_RANDOM;
            }
        }

        public IrFreq IrFreq
        {
            get
            {
                // OPTION_IRTIMING is read as a second key for the same setting when OPTION_IRFREQ
                // is absent; only then is the body default for OPTION_IRFREQ used.
                if (IsOptionSet(OptionId.OPTION_IRFREQ))
                    return (IrFreq)GetValue(OptionId.OPTION_IRFREQ);
                if (IsOptionSet(OptionId.OPTION_IRTIMING))
                    return (IrFreq)GetValue(OptionId.OPTION_IRTIMING);
                if (IsOptionSet(OptionId.OPTION_BODY))
                    return (IrFreq)getDefaultValue(OptionId.OPTION_IRFREQ, Body); //preprocess
                else return (IrFreq)(-1);
            }
        }

        public IrCarry IrActive
        {
            get
            {
                // Same order as IrFreq, with OPTION_IRMODE as the second key and IrCarry.Low when
                // there is no body.
                if (IsOptionSet(OptionId.OPTION_IRACTIVE))
                    return (IrCarry)GetValue(OptionId.OPTION_IRACTIVE);
                if (IsOptionSet(OptionId.OPTION_IRMODE))
                    return (IrCarry)GetValue(OptionId.OPTION_IRMODE);
                if (IsOptionSet(OptionId.OPTION_BODY))
                    return (IrCarry)getDefaultValue(OptionId.OPTION_IRACTIVE, Body);
                else return IrCarry.Low;
            }
        }

        public PinName IrRxPin
        {
            get
            {
                if (IsOptionSet(OptionId.OPTION_IRRXPIN))
                    return (PinName)optionValues[OptionId.OPTION_IRRXPIN];
                else return null;
            }
        }

        public PinName IrTxPin
        {
            get {
                if (IsOptionSet(OptionId.OPTION_IRTXPIN))
                    return (PinName)optionValues[OptionId.OPTION_IRTXPIN];
                else return null;
            }
        }

        public int Debounce
        {
            get {
                // Only a source-written value counts here, so a default stored by postParsing is
                // ignored in favour of DEFAULT_DEBOUNCE (16), which is inside validate's 1 to 1000
                // range.
                if (IsOptionSet(OptionId.OPTION_DEBOUNCE))
                    return (int)optionValues[OptionId.OPTION_DEBOUNCE];
                else return DEFAULT_DEBOUNCE;
            }
        }

        public bool Ramp
        {
            // default value is true.
            get
            {
                if (IsOptionSet(OptionId.OPTION_RAMP))
                    return (bool)optionValues[OptionId.OPTION_RAMP];
                else return true;
            }
        }

        public bool PowerOnTrigger
        {
            get
            {
                // Any stored value other than OptionSwitch.On gives false; an absent option gives
                // true.
                if (optionValues.ContainsKey(OptionId.OPTION_POWERONTRIGGER))
                    return OptionSwitch.On.Equals(optionValues[OptionId.OPTION_POWERONTRIGGER]);
                else
                    return true;
            }
        }

        public PinsModel ShortDebouncePins
        {
            get
            {
                // Tests optionLocations but reads optionValues; when unset, a new empty PinsModel
                // is returned on each call, so validate's pin loop does nothing.
                if (optionLocations.ContainsKey(OptionId.OPTION_SHORTDEBOUNCEPINS))
                    return optionValues[OptionId.OPTION_SHORTDEBOUNCEPINS] as PinsModel;
                else
                    return new PinsModel();
            }
        }

        public int ActionFrameRate_
        {
            get
            {
                // The stored value comes from OPTION_FRAMERATE, the body default from
                // OPTION_ACTIONFRAMERATE_; 80 is used when neither is available.
                if (optionValues.ContainsKey(OptionId.OPTION_FRAMERATE))
                    return (int)optionValues[OptionId.OPTION_FRAMERATE];
                else if (IsOptionSet(OptionId.OPTION_BODY))
                    return (int)QCodeOption.getDefaultValue(OptionId.OPTION_ACTIONFRAMERATE_, Body);
                else
                    return 80;
            }
        }

        public bool ActionCompression2
        {
            get {
                // The stored value is read from OPTION_ACTIONCOMPRESSION2, while the body default
                // is read from OPTION_ACTIONCOMPRESSION.
                if (optionValues.ContainsKey(OptionId.OPTION_ACTIONCOMPRESSION2))
                    return OptionSwitch.On.Equals(optionValues[OptionId.OPTION_ACTIONCOMPRESSION2]);
                if (IsOptionSet(OptionId.OPTION_BODY)) // default value
                    return OptionSwitch.On.Equals(QCodeOption.getDefaultValue(OptionId.OPTION_ACTIONCOMPRESSION, Body));
                else // preprocess
                    return true;
            }
        }

        public SystemClock Clock
        {
            get
            {
                if (IsOptionSet(OptionId.OPTION_CLOCK))
                    return (SystemClock)optionValues[OptionId.OPTION_CLOCK];
                else if (IsOptionSet(OptionId.OPTION_BODY))// default value
                    return (SystemClock)getDefaultValue(OptionId.OPTION_CLOCK, Body);
                else return (SystemClock)(-1);
            }
        }

        public ClockTimeBase Timebase
        {
            get {
                // Only the NV010 family takes its timebase from the body default; every other
                // family, or no body, gets Us512.
                if (optionValues.ContainsKey(OptionId.OPTION_TIMEBASE))
                    return (ClockTimeBase)optionValues[OptionId.OPTION_TIMEBASE];
                if(IsOptionSet(OptionId.OPTION_BODY) &&  Body.Family==ChipFamily.NV010)
                    return (ClockTimeBase)QCodeOption.getDefaultValue(OptionId.OPTION_TIMEBASE, Body);
                return ClockTimeBase.Us512;
            }
            // Writes only optionValues, so IsOptionSet still returns false for a timebase set this
            // way.
            set { optionValues[OptionId.OPTION_TIMEBASE] = value; }
        }

        public InterruptService InterruptService
        {
            get {
                if (optionValues.ContainsKey(OptionId.OPTION_INTERRUPTSERVICE))
                    return (InterruptService)optionValues[OptionId.OPTION_INTERRUPTSERVICE];
                else return InterruptService.Interrupt;
            }
        }

        public SerialControlMode SerialControlMode
        {
            get
            {
                // Reads the OPTION_SCSBIT key; when absent, a value cast from -1 is returned.
                if (optionValues.ContainsKey(OptionId.OPTION_SCSBIT))
                    return (SerialControlMode)optionValues[OptionId.OPTION_SCSBIT];
                else return (SerialControlMode)(-1);
            }
        }

        public PinName SerialControlClock
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.OPTION_SCKPIN))
                    return optionValues[OptionId.OPTION_SCKPIN] as PinName;
                else return null;
            }
        }

        public PinName SerialControlData
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.OPTION_SDAPIN))
                    return optionValues[OptionId.OPTION_SDAPIN] as PinName;
                else return null;
            }
        }

        public SerialControlSpiClockTrigger SerialControlSpiClockTrigger
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.OPTION_SPICLKTRIG))
                    return (SerialControlSpiClockTrigger)optionValues[OptionId.OPTION_SPICLKTRIG];
                else return (SerialControlSpiClockTrigger)(-1);
            }
        }

        /// <summary>
        /// True only for options written in source, including interruptservice set through the
        /// action, melody or qio shorthand, and never for defaults added by postParsing or values
        /// stored by validate.
        /// </summary>
        public bool IsOptionSet(OptionId option)
        {
            return optionLocations.ContainsKey(option);
        }

        public object GetValue(OptionId option)
        {
            if (optionValues.ContainsKey(option))
                return optionValues[option];
            // Returns null when the body has no accept attribute for the option or that attribute
            // has no default.
            return getDefaultValue(option, Body);
        }

        public ITextLocation GetOptionLocation(OptionId option)
        {
            if (optionLocations.ContainsKey(option))
                return optionLocations[option];
            // Lets errors be reported for options that were never written, without a dictionary
            // lookup failing.
            return Location.NO_LOCATION;
        }

        private Dictionary<OptionId, object> optionValues = new Dictionary<OptionId, object>();

        /// <summary>
        /// for source locations
        /// </summary>
        private Dictionary<OptionId, ITextLocation> optionLocations = new Dictionary<OptionId, ITextLocation>();

        private ITextLocation potStmtLocation = Location.NO_LOCATION;

        public QCodeOption()
        {
            optionValues.Clear();
            optionLocations.Clear();
        }

        /// <summary>
        /// location is handed to the converter for errors in the value text, while stmtLocation is
        /// the one stored and used for all later errors on this option.
        /// </summary>
        public void SetValue(ITextLocation location ,ITextLocation stmtLocation, string key, string value, IErrorCollect ec)
        {
            // Keys are trimmed and lower-cased before lookup in the OPTION section, so "Voice
            // Output" and "voice output" resolve alike only if the manager matches that form.
            string keyLower = key.Trim().ToLower();
            OptionId id = optionManager.FindOptionId(keyLower, SectionId.OPTION);
            if (OptionId.UNDEFINED != id)
            {
                // A repeated key reports COMPILING_STAGE1_575 and keeps the first value.
                if (optionValues.ContainsKey(id))
                    ec.Add(stmtLocation, QCodeErrorId.COMPILING_STAGE1_575,
                        id.QcText());
                else
                {
                    var converterType = optionManager.GetConverterType(id);
                    // A new converter is built through its parameterless constructor on every
                    // call; if conversion fails, nothing is stored and the option counts as unset.
                    var converter = converterType.GetConstructor(new System.Type[] { }).Invoke(new object[] { }) as IOptionValueConverter;
                    object convertedValue;
                    bool success = converter.TryConvertFrom(value, location, ec, out convertedValue);
                    if (success)
                    {
                        optionValues[id] = convertedValue;
                        optionLocations[id] = stmtLocation;
                    }
                }
            }
            else
            {
                // Unknown keys action, melody or qio with the value int are a shorthand for
                // interruptservice; for example "Melody = INT" gives keyLower "melody", value
                // becomes "melody" and InterruptService.Melody is stored.
                if ("action".Equals(keyLower) && "int".Equals(value.Trim().ToLower())
                    || "melody".Equals(keyLower) && "int".Equals(value.Trim().ToLower())
                    || "qio".Equals(keyLower) && "int".Equals(value.Trim().ToLower()))
                {
                    // allow to use lower case non-designated service withc designated interupt
                    if (0 == string.Compare("action", keyLower, true)) value = "action";
                    else if (0 == string.Compare("melody", keyLower, true)) value = "melody";
                    else if (0 == string.Compare("qio", keyLower, true)) value = "qio";

                    // Tested against optionValues, so an earlier interruptservice key or a second
                    // shorthand reports COMPILING_STAGE1_575.
                    if (!optionValues.ContainsKey(OptionId.OPTION_INTERRUPTSERVICE))
                    {
                        if (0 == string.Compare("action", value.Trim(), true)) optionValues[OptionId.OPTION_INTERRUPTSERVICE] = InterruptService.Action;
                        else if (0 == string.Compare("melody", value.Trim(), true)) optionValues[OptionId.OPTION_INTERRUPTSERVICE] = InterruptService.Melody;
                        else if (0 == string.Compare("qio", value.Trim(), true)) optionValues[OptionId.OPTION_INTERRUPTSERVICE] = InterruptService.Qio;
                        else ec.Add(stmtLocation, QCodeErrorId.COMPILER_ERROR_53, "interruptservice");

                        optionLocations[OptionId.OPTION_INTERRUPTSERVICE] = stmtLocation;
                    }
                    else
                        ec.Add(stmtLocation, QCodeErrorId.COMPILING_STAGE1_575,
                            "interruptservice");
                }
                else
                    ec.Add(stmtLocation, QCodeErrorId.COMPILER_ERROR_105, key);
            }
        }

        public void postParsing(QCodeProgramOld prog)
        {
            // The error collector is taken from the program's service provider instead of being
            // passed in as in validate.
            IErrorCollect ec = ((System.IServiceProvider)prog.Context.ServiceProvider).GetService<IErrorCollect>();

            // Each mandatory option not converted by SetValue is reported once, at the option
            // section's location.
            foreach (OptionId id in optionManager.Mandatory.Where(o => !optionValues.ContainsKey(o)))
                ec.Add(prog.GetSectionLocation(SectionId.OPTION), QCodeErrorId.COMPILING_STAGE1_54, id.QcText());
            // Walks every OptionId enum member, not only the ones written in source.
            foreach (OptionId id in System.Enum.GetValues(typeof(OptionId)).OfType<OptionId>())
            {
                // A null attribute means the current body does not accept this option at all.
                OptionValueAttribute attr = QCodeOption.optionManager.GetAccept(id, Body);
                if (null != attr)
                {
                    if (!IsOptionSet(id) && null != attr.DefaultValue)
                    {
                        // Defaults go into optionValues only, so properties that test ContainsKey
                        // see them while those using IsOptionSet do not.
                        optionValues[id] = attr.DefaultValue;
                    }
                    // Only source-written values are checked against the attribute; defaults are
                    // not.
                    if (IsOptionSet(id) && !attr.Accepts(optionValues[id]))
                    {
                        ec.Add(optionLocations[id], QCodeErrorId.OPTION_VALUE_2,
                            id.QcText(), optionValues[id].QcText());
                    }
                }
                else
                {
                    // An option written in source that the body does not accept reports
                    // OPTION_VALUE_1 at its statement.
                    if (IsOptionSet(id)) ec.Add(optionLocations[id], QCodeErrorId.OPTION_VALUE_1, id.QcText());
                }
            }
        }

        /// <summary>
        /// Dereferences Body without a null check, so a body option must have been converted first.
        /// </summary>
        public void validate(QCodeProgramOld prog, IErrorCollect ec)
        {
            if (IsOptionSet(OptionId.OPTION_CLIENT) && Client.Length > 30)
                ec.Add(GetOptionLocation(OptionId.OPTION_CLIENT), QCodeErrorId.OPTION_VALUE_4);

            //preprocess
            if (!IsOptionSet(OptionId.OPTION_VOLTAGE))
                ec.Add(prog.GetSectionLocation(SectionId.OPTION), QCodeErrorId.COMPILING_STAGE1_54, OptionId.OPTION_VOLTAGE.QcText());

            // The indexer is safe here because the unwritten default 16 is in range, so reaching
            // this line means the option was written.
            if (Debounce < 1 || Debounce > 1000)
            {
                ec.Add(optionLocations[OptionId.OPTION_DEBOUNCE], QCodeErrorId.RAMP_DEBOUNCE_2);
            }
            if (Random < 0 || Random > 255)
            {
                // GetOptionLocation is used because Random also reads a value stored by
                // postParsing, which has no location.
                ec.Add(GetOptionLocation(OptionId.OPTION_RANDOM), QCodeErrorId.RAMP_RANDOM_1, 0, 255);
            }
            // With RtcTick voice output, writing a ramp option at all is an error, whatever its
            // value.
            if (VoiceOutput.Equals(VoiceOutput.RtcTick) && IsOptionSet(OptionId.OPTION_RAMP))
            {
                ec.Add(optionLocations[OptionId.OPTION_RAMP], QCodeErrorId.RAMP_PARAMETER);
            }

            // Without two-reset support, bidirectional direct input pins left in the default input
            // mode are reported at the IO section.
            if (!Body.Supports(HardwareFunction.TwoReset))
            {
                if (prog.IOPinMapping.DirectInputPins
                    .Any(p => p.IsBidirect && p.InputMode == PinInputMode.Default))
                    ec.Add(prog.GetSectionLocation(SectionId.IO), QCodeErrorId.BIDIRECT);
            }

            foreach (var mb in ShortDebouncePins)
            {
                // Each short-debounce pin must exist on the body, looked up by port and feet
                // through the IMicronMaskRom view of Body.
                if (null == (Body as IMicronMaskRom).GetPin(mb.Name.Port, mb.Name.Feet))
                    ec.Add(mb.Location, QCodeErrorId.OPTION_VALUE_13, mb.Name);
            }

            switch (Series)
            {
                case ChipGroup.MM5:
                case ChipGroup.V7:
                case ChipGroup.M73:
                case ChipGroup.M75:
                    // For these four chip groups, ADSR mode needs the melody interrupt service: a
                    // different stored value reports OPTION_VALUE_10, otherwise Melody is stored
                    // without a location.
                    if (prog.hasAdsrMode)
                    {
                        if (optionValues.ContainsKey(OptionId.OPTION_INTERRUPTSERVICE)
                            && !InterruptService.Melody.Equals(optionValues[OptionId.OPTION_INTERRUPTSERVICE]))
                        {
                            ec.Add(optionLocations[OptionId.OPTION_INTERRUPTSERVICE], QCodeErrorId.OPTION_VALUE_10);
                        }
                        else
                            optionValues[OptionId.OPTION_INTERRUPTSERVICE] = InterruptService.Melody;
                    }
                    break;
            }

            // -32 NV010B only, others compiler set this
            if (Timebase == ClockTimeBase.Us128 && Clock != SystemClock.RC2M0)
                ec.Add(prog.GetSectionLocation(SectionId.OPTION), QCodeErrorId.COMPILER_ERROR_53, OptionId.OPTION_TIMEBASE.QcText());
        }

        /// <summary>
        /// Shared by the typed properties and GetValue; returns null when the body gives no accept
        /// attribute for the option.
        /// </summary>
        private static object getDefaultValue(OptionId id, IMaskRom body)
        {
            var attr = optionManager.GetAccept(id, body);
            if (null == attr) return null;
            return attr.DefaultValue;
        }
    }
}
