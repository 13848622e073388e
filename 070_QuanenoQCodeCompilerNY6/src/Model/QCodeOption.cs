/*
 * Holds the options of a program's option section and answers queries for them. SetValue parses
 * each statement through the shared option manager's converters and records the value and
 * statement location. postParsing then reports missing mandatory options and options the selected
 * body does not accept, and fills body defaults into the value table. validate reports conflicts
 * between options and range errors. Most getters resolve a value in three steps: the value written
 * in source, then the body's default from its accept rule, then a fixed fallback. A getter can
 * therefore answer differently before and after postParsing has filled defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Model
{
    internal class QCodeOption
    {
        const int DEFAULT_DEBOUNCE = 16;
        const int DEFAULT_RANDOM = 0;
        const int DEFAULT_SCANKEY_INTERVAL = 4;
        /// <summary>
        /// Created once by the static constructor and shared by every instance. It supplies
        /// option-id lookup, converter types, mandatory ids and per-body accept rules.
        /// </summary>
        static OptionIdManager optionManager;

        static QCodeOption()
        {
            optionManager = new OptionIdManager();
        }

        /// <summary>
        /// Values come from three writers: converted source values from SetValue, the PushPullGain
        /// setter, and defaults copied in by postParsing. Locations come only from SetValue, so a
        /// key in optionLocations means the option was written in source, while a key in
        /// optionValues alone means it was defaulted or set internally.
        /// </summary>
        Dictionary<OptionId, Object> optionValues = new Dictionary<OptionId, object>();
        private Dictionary<OptionId, ITextLocation> optionLocations = new Dictionary<OptionId, ITextLocation>();
        /// <summary>
        /// Changed only when a Body statement converts successfully; until then family stays
        /// Unsupported and series keeps its default value.
        /// </summary>
        ChipFamily family = ChipFamily.Unsupported;
        ChipGroup series;
        /// <summary>
        /// Set by the first "pwm current" statement, whether or not its value is valid, so any
        /// later statement for it is reported as a duplicate.
        /// </summary>
        bool pwmSet;

        public string Client
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Client))
                {
                    return (string)optionValues[OptionId.Client];
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Without a stored Body this asks MaskRomManager for the body named "unknown", so callers
        /// always get a body object to ask for defaults and supports.
        /// </summary>
        public IMaskRom Body
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Body))
                {
                    return (IMaskRom)optionValues[OptionId.Body];
                }
                return MaskRomManager.GetBody("unknown");
            }
        }
        public ChipFamily ChipFamily
        {
            get
            {
                return family;
            }
        }
        public ChipGroup ChipSeries
        {
            get
            {
                return series;
            }
        }
        public VddVoltage Voltage
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Voltage))
                {
                    return (VddVoltage)optionValues[OptionId.Voltage];
                }

                // Reads Body straight from the value table rather than through the Body property,
                // so this fallback expects a Body value to be stored.
                var v = getDefaultValue(OptionId.Voltage, (IMaskRom)optionValues[OptionId.Body]);

                if (v != null)
                {
                    return (VddVoltage)v;
                }

                return VddVoltage.Unspecified;
            }
        }
        /// <summary>
        /// Resolution order: the source value, then the body's default when a Body is stored, then
        /// Unspecified when no Body is stored or its rule has no default.
        /// </summary>
        public ResetMode ResetMode
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.ResetMode))
                {
                    return (ResetMode)optionValues[OptionId.ResetMode];
                }
                if (!optionValues.ContainsKey(OptionId.Body))
                {
                    return ResetMode.Unspecified;
                }

                var v = getDefaultValue(OptionId.ResetMode, (IMaskRom)optionValues[OptionId.Body]);

                if (v != null)
                {
                    return (ResetMode)v;
                }

                return ResetMode.Unspecified;
            }
        }
        public Fd FD
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Fd))
                {
                    return (Fd)optionValues[OptionId.Fd];
                }
                return Fd.Unused;
            }
        }
        public VoiceOutput VoiceOutput
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.VoiceOutput))
                {
                    return (VoiceOutput)optionValues[OptionId.VoiceOutput];
                }
                if (!optionValues.ContainsKey(OptionId.Body))
                {
                    return VoiceOutput.Unspecified;
                }

                var v = getDefaultValue(OptionId.VoiceOutput, (IMaskRom)optionValues[OptionId.Body]);

                if (v != null)
                {
                    return (VoiceOutput)v;
                }

                return VoiceOutput.Unspecified;
            }
        }
        /// <summary>
        /// Returns -1 when random is absent from the value table, which validate never sees because
        /// it only range-checks random when the option was written in source.
        /// </summary>
        public int Random
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Random))
                {
                    return (int)GetValue(OptionId.Random);
                }
                else
                {
                    return -1;
                }
            }
        }
        public IR IR
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Ir))
                {
                    return (IR)optionValues[OptionId.Ir];
                }
                if (!optionValues.ContainsKey(OptionId.Body))
                {
                    return (IR)0;
                }

                var v = getDefaultValue(OptionId.Ir, (IMaskRom)optionValues[OptionId.Body]);

                if (v != null)
                {
                    return (IR)v;
                }

                return (IR)0;
            }
        }
        public IrBit IrMode
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.IrBitMode))
                {
                    return (IrBit)optionValues[OptionId.IrBitMode];
                }
                if (!optionValues.ContainsKey(OptionId.Body))
                {
                    return (IrBit)0;
                }

                var v = getDefaultValue(OptionId.IrBitMode, (IMaskRom)optionValues[OptionId.Body]);

                if (v != null)
                {
                    return (IrBit)v;
                }

                return (IrBit)0;
            }
        }
        /// <summary>
        /// Two option ids can carry this value and the plain IrFreq id wins when both are present.
        /// The body default is taken from the IrFreqInKhz rule, and the fixed number is used when
        /// there is no body or no default.
        /// </summary>
        public IrFreq IrFreq
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.IrFreq))
                {
                    return (IrFreq)optionValues[OptionId.IrFreq];
                }
                if (optionValues.ContainsKey(OptionId.IrFreqInKhz))
                {
                    return (IrFreq)optionValues[OptionId.IrFreqInKhz];
                }
                if (!optionValues.ContainsKey(OptionId.Body))
                {
                    return (IrFreq)14406;
                }

                var v = getDefaultValue(OptionId.IrFreqInKhz, (IMaskRom)optionValues[OptionId.Body]);

                if (v != null)
                {
                    return (IrFreq)v;
                }

                return (IrFreq)14406;
            }
        }
        /// <summary>
        /// Mirrors IrFreq: IrCarry first, then IrCarryInFreq, then the IrCarryInFreq default of the
        /// body, then the fixed fallback.
        /// </summary>
        public IrCarry IrCarry
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.IrCarry))
                {
                    return (IrCarry)optionValues[OptionId.IrCarry];
                }
                if (optionValues.ContainsKey(OptionId.IrCarryInFreq))
                {
                    return (IrCarry)optionValues[OptionId.IrCarryInFreq];
                }
                if (!optionValues.ContainsKey(OptionId.Body))
                {
                    return (IrCarry)2;
                }

                var v = getDefaultValue(OptionId.IrCarryInFreq, (IMaskRom)optionValues[OptionId.Body]);

                if (v != null)
                {
                    return (IrCarry)v;
                }

                return (IrCarry)2;
            }
        }
        public OscMode Oscillator
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.OscillatorMode))
                {
                    return (OscMode)optionValues[OptionId.OscillatorMode];
                }
                if (!optionValues.ContainsKey(OptionId.Body))
                {
                    return OscMode.Unspecified;
                }

                var v = getDefaultValue(OptionId.OscillatorMode, (IMaskRom)optionValues[OptionId.Body]);

                if (v != null)
                {
                    return (OscMode)v;
                }

                return OscMode.Unspecified;
            }
        }

        /// <summary>
        /// Kept apart from the option tables, so postParsing never checks it against accept rules;
        /// validate checks Large and Ultra against the body's hardware functions instead.
        /// </summary>
        PwmCurrent pwmCurrent = PwmCurrent.Unspecified;
        public PwmCurrent PwmCurrent
        {
            get
            {
                return pwmCurrent;
            }
            set
            {
                pwmCurrent = value;
            }

        }

        public ITextLocation PwmLocation
        {
            get { return pwmLocation; }
            set { pwmLocation = value; }
        }
        public ITextLocation PwmStmtLocation
        {
            get { return pwmStmtLocation; }
            set { pwmStmtLocation = value; }
        }
        /// <summary>
        /// Both stay NO_LOCATION until a "pwm current" statement is parsed, and validate reports
        /// pwm errors at pwmLocation.
        /// </summary>
        ITextLocation pwmLocation = Quaneno.QCode.Syntax.Location.NO_LOCATION;
        ITextLocation pwmStmtLocation = Quaneno.QCode.Syntax.Location.NO_LOCATION;

        /// <summary>
        /// Location of the ramp statement, or NO_LOCATION when ramp came only from a default.
        /// </summary>
        private ITextLocation RampStmtLocation
        {
            get
            {
                ITextLocation location;
                if (optionLocations.TryGetValue(OptionId.Ramp, out location))
                {
                    return location;
                }
                return Location.NO_LOCATION;
            }
        }

        /// <summary>
        /// Unlike most getters this tests IsOptionSet, so a ramp value that postParsing defaulted
        /// into the table is reached through the body default instead. The result is false when
        /// neither source nor body gives one.
        /// </summary>
        public bool Ramp
        {
            get
            {
                if (IsOptionSet(OptionId.Ramp))
                {
                    return (bool)GetOptionValue(OptionId.Ramp);
                }

                if (IsOptionSet(OptionId.Body))
                {
                    var v = getDefaultValue(OptionId.Ramp, this.Body);

                    if (v != null)
                    {
                        return (bool)v;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True only when the resolved value equals OptionSwitch.On. A missing source value falls
        /// back to the body default through GetValue.
        /// </summary>
        public bool PowerOnTrigger
        {
            get
            {
                return OptionSwitch.On.Equals(GetValue(OptionId.PowerOnTrigger));
            }
        }


        /// <summary>
        /// Returns a new empty model when the option was not written, so iterating it in validate
        /// does nothing.
        /// </summary>
        public PinsModel ShortDebouncePins
        {
            get
            {
                if (IsOptionSet(OptionId.ShortDebouncePins))
                {
                    return optionValues[OptionId.ShortDebouncePins] as PinsModel;
                }

                return new PinsModel();
            }
        }
        public int ActionFrameRate
        {
            // Goes through GetOptionValue, so without a source value it needs a stored Body to
            // supply the default.
            get { return (int)GetOptionValue(OptionId.ActionFrameRate); }
        }
        public ITextLocation ActionFrameRateLocaion
        {
            get { return GetOptionLocation(OptionId.ActionFrameRate); }
        }
        /// <summary>
        /// Converts the resolved SystemClock value to whole megahertz with SystemClockUtil.
        /// </summary>
        public int Clock { get { return SystemClockUtil.ConvertToMhzInt((SystemClock)GetOptionValue(OptionId.Clock)); } }

        public ITextLocation ClockStmtLocation
        {
            get { return GetOptionLocation(OptionId.Clock); }
        }

        /// <summary>
        /// -1 means no internal setting. Only values above zero override the body default.
        /// </summary>
        int _timebaseInternalSetting = -1;
        /// <summary>
        /// Order: the source timebase, then a positive value given to the setter, then the body
        /// default. For example, with no timebase statement and the setter given 8, the getter
        /// returns 8. With the setter given 0, it returns the body default.
        /// </summary>
        public int Timebase
        {
            get
            {
                object v;

                if (optionValues.TryGetValue(OptionId.Timebase, out v))
                {
                    return ClockTimeBaseUtil.ConvertToInt((ClockTimeBase)v);
                }

                if (_timebaseInternalSetting > 0)
                {
                    return _timebaseInternalSetting;
                }

                v = getDefaultValue(OptionId.Timebase, (IMaskRom)optionValues[OptionId.Body]);

                return ClockTimeBaseUtil.ConvertToInt((ClockTimeBase)v);
            }
            set
            {
                _timebaseInternalSetting = value;
            }
        }

        public ITextLocation TimebaseStmtLocation
        {
            get { return GetOptionLocation(OptionId.Timebase); }
        }
        public int ScankeyInterval
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.ScankeyInterval))
                {
                    return (int)optionValues[OptionId.ScankeyInterval];
                }
                // Reads Body from the table directly, so the default branch expects a Body to be
                // stored. The result is 0 when the body's rule gives no default.
                var v = getDefaultValue(OptionId.ScankeyInterval, (IMaskRom)optionValues[OptionId.Body]);
                if (v != null)
                {
                    return (int)v;

                }

                return 0;
            }
        }

        /// <summary>
        /// The internal setter writes only the value table, so a gain set this way is not counted
        /// by IsOptionSet and has no location.
        /// </summary>
        public PushPullGain PushPullGain
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.PushPullGain))
                {
                    return (PushPullGain)optionValues[OptionId.PushPullGain];
                }
                return (PushPullGain)getDefaultValue(OptionId.PushPullGain, this.Body);
            }
            internal set
            {
                optionValues[OptionId.PushPullGain] = value;
            }
        }
        public ITextLocation PushPullGainLocation
        {
            // Indexes the location table directly, so this is only usable when push-pull gain was
            // written in source; otherwise the dictionary throws KeyNotFoundException.
            get
            {
                return optionLocations[OptionId.PushPullGain];
            }
        }
        public InterruptService InterruptService
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.InterruptService))
                {
                    return (InterruptService)optionValues[OptionId.InterruptService];
                }
                if (!optionValues.ContainsKey(OptionId.Body))
                {
                    return (InterruptService)4;
                }

                var v = getDefaultValue(OptionId.InterruptService, (IMaskRom)optionValues[OptionId.Body]);

                if (v == null)
                {
                    return (InterruptService)4;
                }

                return (InterruptService)v;
            }
        }

        /// <summary>
        /// The body default is used only when a Body is stored; with no body the result is None.
        /// </summary>
        public MicronPort SPI
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Spi))
                {
                    return (MicronPort)optionValues[OptionId.Spi];
                }
                if (optionValues.ContainsKey(OptionId.Body))
                {
                    return (MicronPort)getDefaultValue(OptionId.Spi, this.Body);
                }
                return MicronPort.None;
            }
        }

        /// <summary>
        /// Returns the live dictionary itself, so callers see later additions and share it with
        /// this object.
        /// </summary>
        public Dictionary<OptionId, ITextLocation> Locations { get { return optionLocations; } }

        /// <summary>
        /// Unlike GetValue, the default path reads Body from the table and not through the Body
        /// property, so an unset option needs a stored Body here.
        /// </summary>
        object GetOptionValue(OptionId key)
        {
            object option;
            if (optionValues.TryGetValue(key, out option))
            {
                return option;
            }

            option = getDefaultValue(key, (IMaskRom)optionValues[OptionId.Body]);
            return option;
        }

        public ITextLocation GetOptionLocation(OptionId key)
        {
            ITextLocation result;
            if (optionLocations.TryGetValue(key, out result))
            {
                return result;
            }
            return Location.NO_LOCATION;
        }

        /// <summary>
        /// Tests the location table, so it answers whether the option was written in source;
        /// defaults filled by postParsing and internally set values do not count.
        /// </summary>
        public bool IsOptionSet(OptionId option)
        {
            return optionLocations.ContainsKey(option);
        }

        /// <summary>
        /// Parses one option statement. Errors for an unknown key, a duplicate or a disallowed key
        /// are placed at the statement, while converters receive the value location for their own
        /// errors.
        /// </summary>
        public void SetValue(ITextLocation location, ITextLocation stmtLocation, string key, string value, QCodeProgram prog)
        {
            IErrorCollect collect = prog.Context.ServiceProvider.GetService<IErrorCollect>();

            // Normalises the key before lookup, so "  SPI_EN " and "spi_en" find the same id; the
            // original key is still used in error messages.
            string sKey = key.Trim().ToLower();

            OptionId optionId = optionManager.FindOptionId(sKey, SectionId.Option);
            if (optionId == OptionId.Unexist)
            {
                collect.Add(stmtLocation, QCodeErrorId.E0105, key);
                return;
            }

            // Every option that has a value converter is stored here; whether the selected body
            // accepts it is judged later in postParsing. "pwm current" keeps its own handling below.
            // (A fixed list of ids here left most options this compiler reads, such as spi_en or
            // the IR and serial settings, impossible to set.)
            if (!"pwm current".Equals(sKey) && optionManager.GetConverterType(optionId) != null)
            {
                
                // A second statement for an option already in the table is reported and ignored,
                // so the first value wins.
                if (optionValues.ContainsKey(optionId))
                {
                    collect.Add(stmtLocation, QCodeErrorId.E0575, optionId.QcText());
                    return;
                }
                Type t = optionManager.GetConverterType(optionId);
                // A fresh converter is built through its parameterless constructor on each call;
                // the converter type must have one.
                IOptionValueConverter converter = (IOptionValueConverter)t.GetConstructor(Type.EmptyTypes).Invoke(null);
                object v;
                // When conversion fails nothing is stored, so a later statement with the same key
                // is converted again rather than reported as a duplicate.
                if (converter.TryConvertFrom(value, location, collect, out v))
                {
                    optionValues[optionId] = v;
                    // The statement location, not the value location, is recorded, and it is what
                    // IsOptionSet and the later error reports use.
                    optionLocations[optionId] = stmtLocation;
                    // Selecting a body also fixes the chip family and group and hands the body to
                    // the program's message set, so the Body statement has effects beyond the
                    // value table.
                    if (optionId == OptionId.Body)
                    {
                        IMaskRom rom = v as IMaskRom;
                        this.family = rom.Family;
                        this.series = Utility.GetChipGroup(rom);
                        prog.Messages.Body = rom as IMicronMaskRom;
                    }
                }
            }
            else if ("pwm current".Equals(sKey))
            {
                // Accepts "large", "normal" or "ultra" in any case and with surrounding spaces,
                // and "normal" maps to PwmCurrent.NONE. Any other value is reported and pwmCurrent
                // stays as it was.
                if (!pwmSet)
                {
                    if ("large".Equals(value.ToLower().Trim()))
                    {
                        pwmCurrent = PwmCurrent.Large;

                    }
                    else if ("normal".Equals(value.ToLower().Trim()))
                    {
                        pwmCurrent = PwmCurrent.NONE;
                    }
                    else if ("ultra".Equals(value.ToLower().Trim()))
                    {
                        pwmCurrent = PwmCurrent.Ultra;
                    }
                    else
                    {
                        collect.Add(location, QCodeErrorId.E0053, OptionId.PwmCurrent.QcText());
                    }

                    // The locations and the pwmSet flag are recorded even after an invalid value,
                    // so a second statement is still reported as a duplicate.
                    pwmLocation = location;
                    pwmStmtLocation = stmtLocation;
                    pwmSet = true;
                }
                else
                {
                    collect.Add(stmtLocation, QCodeErrorId.E0575, "pwm current");
                }
            }
            else
            {
                // The key is known to the option manager but has no value converter, so it is
                // reported as not allowed in this section.
                collect.Add(stmtLocation, QCodeErrorId.E0055, key);
            }
        }

        /// <summary>
        /// Judges the options stored by SetValue against the selected body and fills in defaults.
        /// After this, getters that read the value table directly also see the body defaults.
        /// </summary>
        public void postParsing(QCodeProgram prog)
        {
            IErrorCollect collect = prog.Context.ServiceProvider.GetService<IErrorCollect>();

            // Each mandatory id without a source statement is reported once, at the location of
            // the option section.
            var not_setted = optionManager.Mandatory.Where(o => { return !IsOptionSet(o); });
            foreach (var o in not_setted)
            {
                collect.Add(prog.GetSectionLocation(SectionId.Option), QCodeErrorId.E0054, o.QcText());
            }

            // Walks every option id except Unexist, whether or not it was written, because
            // defaults are filled for the unwritten ones.
            var option_switch = Enum.GetValues(typeof(OptionId)).OfType<OptionId>().Where(o => { return OptionId.Unexist != o; });
            foreach (OptionId o in option_switch)
            {
                // Body falls back to the "unknown" body, so accept rules are looked up even when
                // no Body statement was given.
                var accept = optionManager.GetAccept(o, Body);

                // A null rule means the option does not apply to this body. Writing it in source
                // is reported as not allowed, and no default is filled.
                if (accept == null)
                {
                    if (IsOptionSet(o))
                    {
                        collect.Add(optionLocations[o], QCodeErrorId.E0055, o.QcText());
                    }
                    continue;
                }

                // Only unwritten options with a non-null default are filled, and no location is
                // added, so they still count as unset for IsOptionSet.
                if (!IsOptionSet(o) && accept.DefaultValue != null)
                {
                    optionValues[o] = accept.DefaultValue;
                }

                // Only source values are tested against the rule; the error carries the option and
                // its value as text.
                if (IsOptionSet(o) && !accept.Accepts(optionValues[o]))
                {
                    collect.Add(optionLocations[o], QCodeErrorId.E0058, o.QcText(), optionValues[o].QcText());
                }
            }

        }
        /// <summary>
        /// Checks ranges and option combinations that no single accept rule covers. Errors are only
        /// collected; the stored values are left as they are.
        /// </summary>
        public void validate(QCodeProgram prog)
        {
            IErrorCollect collect = prog.Context.ServiceProvider.GetService<IErrorCollect>();


            // Every pin-valued entry, source or default, must name a pin of the body with the same
            // port and foot; otherwise it is reported at that option's location.
            foreach (var v in optionValues)
            {
                IMicronMaskRom body = Body as IMicronMaskRom;
                if (v.Value is PinName)
                {
                    var pinName = v.Value as PinName;
                    if (!body.Pins.Any(o => o.Port == pinName.Port && o.Feet == pinName.Feet))
                    {
                        collect.Add(optionLocations[v.Key], QCodeErrorId.E0053, v.Key.QcText());
                    }
                }
            }

            // A client string of 31 or more characters is reported; 30 is still allowed.
            if (optionValues.ContainsKey(OptionId.Client) && ((string)optionValues[OptionId.Client]).Length > 30)
            {
                collect.Add(optionLocations[OptionId.Client], QCodeErrorId.E0004);
            }

            // A timebase that resolves to 4096 is reported at the timebase statement, including
            // one that came from the setter or the body default.
            if (this.Timebase == 4096)
            {
                collect.Add(TimebaseStmtLocation, QCodeErrorId.E0053, OptionId.Timebase.QcText());
            }



            // Matrix, direct and plain debounce each allow 1 to 1000 inclusive, so 0 and 1001 are
            // reported and 1000 passes.
            if (IsOptionSet(OptionId.MatrixDebounce))
            {
                var matrix_debounce = (int)GetValue(OptionId.MatrixDebounce);
                if (matrix_debounce < 1 || matrix_debounce > 1000)
                {
                    collect.Add(optionLocations[OptionId.MatrixDebounce], QCodeErrorId.E0053, "matrix_debounce");
                }
            }

            if (IsOptionSet(OptionId.DirectDebounce))
            {
                var direct_debounce = (int)GetValue(OptionId.DirectDebounce);
                if (direct_debounce < 1 || direct_debounce > 1000)
                {
                    collect.Add(optionLocations[OptionId.DirectDebounce], QCodeErrorId.E0053, "direct_debounce");
                }
            }

            if (IsOptionSet(OptionId.Debounce))
            {
                var debounce = (int)GetValue(OptionId.Debounce);

                if (debounce < 1 || debounce > 1000)
                {
                    collect.Add(optionLocations[OptionId.Debounce], QCodeErrorId.E0053, "debounce");
                }

                // Plain debounce conflicts with either specific debounce, and each conflict is
                // reported at both statements.
                if (IsOptionSet(OptionId.MatrixDebounce))
                {
                    collect.Add(optionLocations[OptionId.MatrixDebounce], QCodeErrorId.E0052, "debounce", "matrix_debounce");
                    collect.Add(optionLocations[OptionId.Debounce], QCodeErrorId.E0052, "debounce", "matrix_debounce");
                }

                if (IsOptionSet(OptionId.DirectDebounce))
                {
                    collect.Add(optionLocations[OptionId.DirectDebounce], QCodeErrorId.E0052, "debounce", "direct_debounce");
                    collect.Add(optionLocations[OptionId.Debounce], QCodeErrorId.E0052, "debounce", "direct_debounce");
                }
            }

            // Plain powerontrigger conflicts with its direct and matrix forms in the same way,
            // with one error at each statement.
            if (IsOptionSet(OptionId.PowerOnTrigger))
            {
                if (IsOptionSet(OptionId.DirectPowerOnTrigger))
                {
                    collect.Add(optionLocations[OptionId.DirectPowerOnTrigger], QCodeErrorId.E0052, "powerontrigger", "direct_powerontrigger");
                    collect.Add(optionLocations[OptionId.PowerOnTrigger], QCodeErrorId.E0052, "powerontrigger", "direct_powerontrigger");

                }
                if (IsOptionSet(OptionId.MatrixPowerOnTrigger))
                {
                    collect.Add(optionLocations[OptionId.MatrixPowerOnTrigger], QCodeErrorId.E0052, "powerontrigger", "matrix_powerontrigger");
                    collect.Add(optionLocations[OptionId.PowerOnTrigger], QCodeErrorId.E0052, "powerontrigger", "matrix_powerontrigger");
                }
            }

            if (IsOptionSet(OptionId.Random))
            {
                // The valid range is 0 to 0xff; for example 300 is reported with the bounds 0 and
                // 0xff.
                if (this.Random < 0 || this.Random > 0xff)
                {
                    collect.Add(optionLocations[OptionId.Random], QCodeErrorId.E0087, 0, 0xff);
                }
            }


            // Ramp written in source conflicts with an increasing or decreasing voice output. The
            // voice output may be a source value or a default filled in by postParsing.
            if (IsOptionSet(OptionId.Ramp) && optionValues.ContainsKey(OptionId.VoiceOutput))
            {
                if (VoiceOutput.Increase.Equals(optionValues[OptionId.VoiceOutput]) ||
                     VoiceOutput.Decrease.Equals(optionValues[OptionId.VoiceOutput]))
                {
                    collect.Add(RampStmtLocation, QCodeErrorId.E0086);
                }
            }

            // if dir[n]( pins, p ) used without Body supports
            if (optionValues.ContainsKey(OptionId.Body) && !Body.Supports(HardwareFunction.DirectPort))
            {
                // Set by any bidirectional direct input pin in dir_p mode; one error is reported
                // for the whole section however many pins match.
                bool hasDirMode = false;
                foreach (var d in prog.IOPinMapping.DirectInputPins)
                {
                    if (d != null && d.IsBidirect && d.InputMode == PinInputMode.dir_p)
                    {
                        hasDirMode = true;
                    }
                }
                if (hasDirMode)
                {
                    collect.Add(prog.GetSectionLocation(SectionId.DirectSetting), QCodeErrorId.E0002);
                }
            }

            // Each pwm current level needs its own hardware function on the body: Large needs
            // PwmLarge and Ultra needs HighCurrent.
            if (optionValues.ContainsKey(OptionId.Body))
            {
                if (!Body.Supports(HardwareFunction.PwmLarge) && pwmCurrent == PwmCurrent.Large)
                {
                    collect.Add(pwmLocation, QCodeErrorId.E0058, OptionId.PwmCurrent.QcText(), "large");
                }

                if (!Body.Supports(HardwareFunction.HighCurrent) && pwmCurrent == PwmCurrent.Ultra)
                {
                    collect.Add(pwmLocation, QCodeErrorId.E0058, OptionId.PwmCurrent.QcText(), "ultra");
                }
            }

            // 检查Option Section的short_debounce_pins是否在配置pins中
            foreach (var i in ShortDebouncePins)
            {
                // Each pin is looked up on the body by port and foot and reported by name when the
                // body has no such pin.
                PinName name = i.Name;
                IMicronMaskRom body = this.Body as IMicronMaskRom;
                if (body.GetPin(name.Port, name.Feet) == null)
                {
                    collect.Add(i.Location, QCodeErrorId.E0386, name.ToString());
                }
            }

            if (IsOptionSet(OptionId.ActionFrameRate))
            {
                // Frame rates from 20 to 150 inclusive pass; 19 or 151 is reported.
                if (ActionFrameRate < 20 || ActionFrameRate > 150)
                {
                    collect.Add(ActionFrameRateLocaion, QCodeErrorId.E0017);
                }
            }

            // With DirectTwoPins, IR receiving conflicts with the serial mode and is reported at
            // both statements. Clock and clock-trigger options are not allowed, and a data pin is
            // required.
            if (IsOptionSet(OptionId.SerialControlMode))
            {
                if (SerialControlMode.DirectTwoPins.Equals(optionValues[OptionId.SerialControlMode]))
                {
                    if (IsOptionSet(OptionId.Ir))
                    {
                        if (IR.Receive.Equals(GetValue(OptionId.Ir)) ||
                            IR.SendReceive.Equals(GetValue(OptionId.Ir)))
                        {
                            collect.Add(GetOptionLocation(OptionId.Ir), QCodeErrorId.E0445);
                            collect.Add(GetOptionLocation(OptionId.SerialControlMode), QCodeErrorId.E0445);
                        }
                    }

                    if (IsOptionSet(OptionId.SerialRxClock))
                    {
                        collect.Add(optionLocations[OptionId.SerialRxClock], QCodeErrorId.E0055, OptionId.SerialRxClock.QcText());
                    }
                    if (IsOptionSet(OptionId.SerialRxClockTrigger))
                    {
                        collect.Add(optionLocations[OptionId.SerialRxClockTrigger], QCodeErrorId.E0055, OptionId.SerialRxClockTrigger.QcText());
                    }

                    if (!optionValues.ContainsKey(OptionId.SerialRxData))
                    {
                        collect.Add(optionLocations[OptionId.SerialControlMode], QCodeErrorId.E0054, "serial_rx_data");
                    }
                }
                else if (SerialControlMode.TwoPinsWithClock.Equals(optionValues[OptionId.SerialControlMode]))
                {
                    // With TwoPinsWithClock, data and clock pins and a clock trigger are required.
                    // When both pins are present they must share a port, and a mismatch is
                    // reported at both statements.
                    PinName dataName = null;
                    PinName clockName = null;
                    if (optionValues.ContainsKey(OptionId.SerialRxData))
                    {
                        dataName = (PinName)optionValues[OptionId.SerialRxData];
                    }
                    else
                    {
                        collect.Add(optionLocations[OptionId.SerialControlMode], QCodeErrorId.E0054, "serial_rx_data");
                    }

                    if (optionValues.ContainsKey(OptionId.SerialRxClock))
                    {
                        clockName = (PinName)optionValues[OptionId.SerialRxClock];
                    }
                    else
                    {
                        collect.Add(optionLocations[OptionId.SerialControlMode], QCodeErrorId.E0054, "serial_rx_clock");
                    }

                    if (dataName != null && clockName != null)
                    {
                        if (dataName.Port != clockName.Port)
                        {
                            collect.Add(GetOptionLocation(OptionId.SerialRxClock), QCodeErrorId.E0090);
                            collect.Add(GetOptionLocation(OptionId.SerialRxData), QCodeErrorId.E0090);
                        }
                    }

                    if (!optionValues.ContainsKey(OptionId.SerialRxClockTrigger))
                    {
                        collect.Add(optionLocations[OptionId.SerialControlMode], QCodeErrorId.E0054, "serial_rx_clocktrigger");
                    }
                }
            }
            else
            {
                // Without a serial control mode in source, any stored serial receive option is
                // reported as needing serial_rx.
                if (optionValues.ContainsKey(OptionId.SerialRxClock))
                {
                    collect.Add(GetOptionLocation(OptionId.SerialRxClock), QCodeErrorId.E0054, "serial_rx");
                }
                if (optionValues.ContainsKey(OptionId.SerialRxData))
                {
                    collect.Add(GetOptionLocation(OptionId.SerialRxData), QCodeErrorId.E0054, "serial_rx");
                }
                if (optionValues.ContainsKey(OptionId.SerialRxClockTrigger))
                {
                    collect.Add(GetOptionLocation(OptionId.SerialRxClockTrigger), QCodeErrorId.E0054, "serial_rx");
                }
            }

        }

        /// <summary>
        /// Public resolver: the stored value, otherwise the body default. It goes through the Body
        /// property, so it also works when no Body was stored.
        /// </summary>
        public object GetValue(OptionId option)
        {
            if (optionValues.ContainsKey(option))
            {
                return optionValues[option];
            }
            return getDefaultValue(option, Body);
        }

        /// <summary>
        /// Returns null both when the body has no rule for the option and when the rule has no
        /// default, so callers cannot tell these two cases apart.
        /// </summary>
        static object getDefaultValue(OptionId id, IMaskRom body)
        {
            OptionValueAttribute accept = optionManager.GetAccept(id, body);
            if (accept == null)
            {
                return null;
            }
            else
            {
                return accept.DefaultValue;
            }
        }
    }
}
