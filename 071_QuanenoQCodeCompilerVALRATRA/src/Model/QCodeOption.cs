/*
 * Collects the option statements of a QCode program, keyed by OptionId, and answers typed queries
 * about them for the rest of the compiler. Each statement goes through SetValue, which finds the
 * id for the key, turns the text into a typed value with a converter from the shared
 * OptionIdManager, and stores the value together with the statement location. When the BODY option
 * is stored, the chosen mask ROM's family and chip group are cached, and its defaults then fill
 * any gaps. postParsing runs once all statements are stored: it reports mandatory options that are
 * missing, fills in defaults and reports values the body does not accept. validate then checks
 * rules that span several options or need the body's pins. Most property getters use the same
 * order: an explicit value, then the body default, then a fixed fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode;
using Quaneno.Action;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    /// <summary>
    /// A value that sits in optionValues without an entry in optionLocations was filled in by code
    /// rather than written in the source, and IsOptionSet reports it as not set. Several getters
    /// rely on this difference.
    /// </summary>
    class QCodeOption
    {
        /// <summary>
        /// Static and shared by every instance. It maps option names to ids for each section, and
        /// supplies the converters, the body defaults, the accepted values and the list of
        /// mandatory options.
        /// </summary>
        private static OptionIdManager optionManager = new OptionIdManager();

        /// <summary>
        /// Holds values from source statements, defaults filled in by postParsing and validate, and
        /// values written through the internal setters.
        /// </summary>
        Dictionary<OptionId, object> optionValues = new Dictionary<OptionId, object>();
        /// <summary>
        /// Filled only by SetValue from a source statement, so it records which options the user
        /// actually wrote.
        /// </summary>
        Dictionary<OptionId, ITextLocation> optionLocations = new Dictionary<OptionId, ITextLocation>();
        /// <summary>
        /// Assigned when BODY is stored, after NY7AX, NY7BX and NY7CX are mapped to NY7A, NY7B and
        /// NY7C.
        /// </summary>
        Quaneno.QCode.ChipGroup series;
        /// <summary>
        /// Stays Unknown until a BODY statement has been converted successfully.
        /// </summary>
        ChipFamily family = ChipFamily.Unknown;
        
        /// <summary>
        /// -1 means that no value was given through the internal IrFreq setter.
        /// </summary>
        IrFreq _internalIrFreqSetting = (IrFreq)(-1);
        /// <summary>
        /// -1 means that no value was given through the internal IrCarry setter.
        /// </summary>
        IrCarry _internalIrCarrierSetting = (IrCarry)(-1);

        /// <summary>
        /// Any value of zero or less counts as not set. The public Timebase setter writes it.
        /// </summary>
        int _timebaseInternalSetting = -1;

        public QCodeOption()
        {

        }
        #region read option
        /// <summary>
        /// Returns an empty string when no client option is stored.
        /// </summary>
        public String Client
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Client)) return (String)optionValues[OptionId.Client];
                else return String.Empty;
            }
        }
        /// <summary>
        /// Falls back to the body that MaskRomManager returns for "unknown" when BODY is not
        /// stored, so callers such as GetValue and PushPullGain always get a body to query.
        /// </summary>
        public IMaskRom Body
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.BODY))
                    return (IMaskRom)optionValues[OptionId.BODY];
                else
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

        public Quaneno.QCode.ChipGroup ChipSeries
        {
            get
            {
                return series;
            }
        }

        /// <summary>
        /// Uses the stored value first, then the body default. If neither exists it returns the -1
        /// sentinel.
        /// </summary>
        public VddVoltage Voltage
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.VddSelect)) return (VddVoltage)optionValues[OptionId.VddSelect];
                else
                    if (IsOptionSet(OptionId.BODY))
                    {
                        // Reached only when BODY came from a source statement. A BODY value stored
                        // by other code is not consulted here.
                        var option_value = getDefaultValue(OptionId.VddSelect, (IMaskRom)optionValues[OptionId.BODY]);
                        if (option_value != null)
                            return (VddVoltage)option_value;
                    }
                return (VddVoltage)(-1);
            }
        }

        /// <summary>
        /// Falls back to R2V8 both when there is no body and when the body has no default.
        /// </summary>
        public ResetMode ResetMode
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Reset)) return (ResetMode)optionValues[OptionId.Reset];
                else
                    if (optionValues.ContainsKey(OptionId.BODY))
                    {
                        var option_value = getDefaultValue(OptionId.Reset, (IMaskRom)optionValues[OptionId.BODY]);
                        if (option_value != null) return (ResetMode)option_value;
                        else return ResetMode.R2V8;
                    }
                    else
                        return ResetMode.R2V8;
            }
        }

        /// <summary>
        /// Does not look at the body. An unset Fd is always _10K.
        /// </summary>
        public Quaneno.QCode.Fd FD
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Fd)) return (Quaneno.QCode.Fd)optionValues[OptionId.Fd];
                return Fd._10K;
            }
        }

        public VoiceOutput VoiceOutput
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.VoiceOutput)) return (VoiceOutput)optionValues[OptionId.VoiceOutput];
                else if (!optionValues.ContainsKey(OptionId.BODY)) return VoiceOutput.None;
                else
                {
                    var option_value = getDefaultValue(OptionId.VoiceOutput, (IMaskRom)optionValues[OptionId.BODY]);
                    if (option_value != null) return (VoiceOutput)option_value;
                    else return VoiceOutput.None;
                }
            }
        }

        /// <summary>
        /// Checks IsOptionSet, so a value filled in by postParsing is ignored and 0 is returned
        /// unless the user wrote the option.
        /// </summary>
        public int Random
        {
            get
            {
                if (IsOptionSet(OptionId.Random))
                    return (int)GetValue(OptionId.Random);
                else
                    return 0;
            }
        }

        /// <summary>
        /// The fallback is enum value 0, both when there is no body and when the body has no
        /// default.
        /// </summary>
        public Quaneno.QCode.IR IR
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.IR)) return (Quaneno.QCode.IR)optionValues[OptionId.IR];
                else if (!optionValues.ContainsKey(OptionId.BODY)) return (Quaneno.QCode.IR)(0);
                else
                {
                    var option_value = getDefaultValue(OptionId.IR, (IMaskRom)optionValues[OptionId.BODY]);
                    if (option_value != null) return (Quaneno.QCode.IR)option_value;
                    else return (Quaneno.QCode.IR)(0);
                }
            }
        }

        public IrBit IrMode
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Irdataformat)) return (IrBit)optionValues[OptionId.Irdataformat];
                else if (!optionValues.ContainsKey(OptionId.BODY)) return (Quaneno.QCode.IrBit)(0);
                else
                {
                    var option_value = getDefaultValue(OptionId.Irdataformat, (IMaskRom)optionValues[OptionId.BODY]);
                    if (option_value != null) return (Quaneno.QCode.IrBit)option_value;
                    else return (Quaneno.QCode.IrBit)(0);
                }
            }
        }

        /// <summary>
        /// Precedence: ircarrierfmax, then the options carrier frequency, then the internal
        /// setting, then the body default, then Fmax_7p2k. The options value wins over the internal
        /// setting only when it came from source. For example, if the source omits it, postParsing
        /// fills default X, and the setter later assigns Y, the getter returns Y. ircarrierfmax is
        /// excluded from postParsing's default fill, so it is only present when written in source
        /// or forced for a custom syscode.
        /// </summary>
        public IrFreq IrFreq
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Ircarrierfmax)) return (IrFreq)optionValues[OptionId.Ircarrierfmax];
                else if (optionValues.ContainsKey(OptionId.OptionsIrCarrierFreq) && (IsOptionSet(OptionId.OptionsIrCarrierFreq) || _internalIrFreqSetting == (IrFreq)(-1))) return (IrFreq)optionValues[OptionId.OptionsIrCarrierFreq];
                else if (_internalIrFreqSetting != (IrFreq)(-1)) return _internalIrFreqSetting;
                else if (optionValues.ContainsKey(OptionId.BODY))
                {
                    var option_value = getDefaultValue(OptionId.OptionsIrCarrierFreq, (IMaskRom)optionValues[OptionId.BODY]);
                    if (option_value != null) return (IrFreq)option_value;
                }
                return IrFreq.Fmax_7p2k;
            }
            internal set
            {
                // Internal only. It has no effect on ircarrierfmax or on a carrier frequency the
                // user wrote.
                _internalIrFreqSetting = value;
            }
        }

        /// <summary>
        /// Same precedence chain as IrFreq: ircarriercarryfreq, then the options carrier carry (a
        /// source value, or a filled default when there is no internal value), then the internal
        /// value, then the body default, then Frac3.
        /// </summary>
        public IrCarry IrCarry
        {
            get 
            {
                if (optionValues.ContainsKey(OptionId.Ircarriercarryfreq)) return (IrCarry)optionValues[OptionId.Ircarriercarryfreq];
                else if (optionValues.ContainsKey(OptionId.OptionsIrCarrierCarry) && (IsOptionSet(OptionId.OptionsIrCarrierCarry) || _internalIrCarrierSetting == (IrCarry)(-1))) return (IrCarry)optionValues[OptionId.OptionsIrCarrierCarry];
                else if (_internalIrCarrierSetting != (IrCarry)(-1)) return _internalIrCarrierSetting;
                else if (optionValues.ContainsKey(OptionId.BODY))
                {
                    var option_value = getDefaultValue(OptionId.OptionsIrCarrierCarry, (IMaskRom)optionValues[OptionId.BODY]);
                    if (option_value != null) return (IrCarry)option_value;
                }
                return IrCarry.Frac3;
            }
            internal set
            {
                _internalIrCarrierSetting= value;
            }
        }

        /// <summary>
        /// Returns the -1 sentinel when neither a value nor a body default exists.
        /// </summary>
        public OscMode Oscillator
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.Oscillator)) return (OscMode)optionValues[OptionId.Oscillator];
                else if (!optionValues.ContainsKey(OptionId.BODY)) return (OscMode)(-1);
                else
                {
                    var option_value = getDefaultValue(OptionId.Oscillator, (IMaskRom)optionValues[OptionId.BODY]);
                    if (option_value != null) return (OscMode)option_value;
                    else return (OscMode)(-1);
                }
            }
        }

        /// <summary>
        /// Checks IsOptionSet rather than the stored values, so defaults filled in by postParsing
        /// are skipped and the body default is asked again. It returns -1 when BODY was not written
        /// in source.
        /// </summary>
        public PwmCurrent PwmCurrent
        {
            get
            {
                if (IsOptionSet(OptionId.PwmCurrent)) return (PwmCurrent)GetValue(OptionId.PwmCurrent);
                else if (!IsOptionSet(OptionId.BODY)) return (PwmCurrent)(-1);
                else
                {
                    var option_value = getDefaultValue(OptionId.PwmCurrent, (IMaskRom)GetValue(OptionId.BODY));
                    if (option_value != null) return (PwmCurrent)option_value;
                    else return (PwmCurrent)(-1);
                }
            }
        }

        /// <summary>
        /// Gives Location.NO_LOCATION when ramp was not written, so error reports still have a
        /// location.
        /// </summary>
        private ITextLocation RampStmtLocation
        {
            get
            {
                ITextLocation _l;
                if (optionLocations.TryGetValue(OptionId.Ramp, out _l))//表示有设置
                    return _l;
                return Location.NO_LOCATION;
            }
        }

        public bool Ramp
        {
            get
            {
                // Uses the stored value or, when a body is stored, the body default.
                return (bool)GetOptionValue(OptionId.Ramp);
            }
        }

        public bool PowerOnTrigger
        {
            get
            {
                
                // Any value other than OptionSwitch.On, including the body default or null, gives
                // false.
                return OptionSwitch.On.Equals(GetValue(OptionId.DirectPowerOnTrigger));
            }
        }

        /// <summary>
        /// A PinsModel stored under this id is only returned when the user wrote the option.
        /// Otherwise an empty model is returned, so validate's loop over the pins has nothing to
        /// check.
        /// </summary>
        public PinsModel ShortDebouncePins
        {
            get
            {
                if (IsOptionSet(OptionId.ShortDebouncePin))
                {
                    return optionValues[OptionId.ShortDebouncePin] as PinsModel;
                }
                else
                {
                    return new PinsModel();
                }
            }
        }

        #endregion

        public int ActionFrameRate
        {
            get
            {
                // Gives 0 when there is neither a stored value nor a body default.
                var v = GetOptionValue(OptionId.ActionFrameRate);
                return v == null ? 0 : (int)v;
            }
        }

        /// <summary>
        /// Gives NO_LOCATION when the option was not written in source.
        /// </summary>
        public ITextLocation ActionFrameRateLocaion
        {
            get
            {
                return GetOptionLocation(OptionId.ActionFrameRate);
            }
        }

        public bool ActionCompression
        {
            get 
            {
                // A written option is compared with On. An unwritten one uses the body default
                // only when BODY came from source, and otherwise it is false.
                if (IsOptionSet(OptionId.ActionCompression))
                {
                    return OptionSwitch.On.Equals(GetValue(OptionId.ActionCompression));
                }
                else
                {
                    if (IsOptionSet(OptionId.BODY))
                    {
                        object oo = getDefaultValue(OptionId.ActionCompression, (IMaskRom)GetValue(OptionId.BODY));
                        return OptionSwitch.On.Equals(oo);
                    }

                    return false;
                }
            }
        }

        public int Clock
        {
            get
            {
                // The stored or default SystemClock is converted to a whole number of MHz by
                // SystemClockUtil.
                return SystemClockUtil.ConvertToMhzInt((SystemClock) GetOptionValue(OptionId.Clock));
            }
        }

        public int Timebase
        {
            get 
            {
                object clockTimeBase ;
                // A stored timebase wins if the user wrote it, or if no positive internal value
                // exists. For example, if the source omits timebase, postParsing fills a default,
                // and the setter assigns 8, the getter returns 8, not the default.
                if (optionValues.TryGetValue(OptionId.Timebase, out clockTimeBase) && (IsOptionSet(OptionId.Timebase) || _timebaseInternalSetting <= 0))
                {
                    return ClockTimeBaseUtil.ConvertToInt((ClockTimeBase)clockTimeBase);
                }
                else
                {
                    // if TIMEBASE is not set
                    // 1. system timebase is set
                    if(_timebaseInternalSetting > 0)
                    {
                        return _timebaseInternalSetting;
                    }
                    // 2. default value of mask ROM
                    else
                    {
                        // This path reads BODY by index, so it expects a BODY value to be stored.
                        clockTimeBase = getDefaultValue(OptionId.Timebase, (IMaskRom)optionValues[OptionId.BODY]);
                        return ClockTimeBaseUtil.ConvertToInt((ClockTimeBase)clockTimeBase);
                    }
                }
            }
            set
            {
                // Public setter. It only changes the result while no timebase was written in
                // source.
                _timebaseInternalSetting = value;
            }
        }

        public ITextLocation TimebaseStmtLocation
        {
            get
            {
                 return GetOptionLocation(OptionId.Timebase);
            }
        }

        public int ScankeyInterval
        {
            get
            {
                // Uses a stored value if there is one, whether it came from source or from a
                // filled default.
                if (optionValues.ContainsKey(OptionId.ScanintRate))
                {
                    return (int)(optionValues[OptionId.ScanintRate]);
                }
                // The body default is read by indexing BODY, so this needs a stored body. Without
                // a default the result is 0.
                var option_value = getDefaultValue(OptionId.ScanintRate, (IMaskRom)optionValues[OptionId.BODY]);
                if (option_value != null) return (int)option_value;
                else return 0;
            }
        }

        public PushPullGain PushPullGain
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.DirectPushPullGain))
                {
                    return (PushPullGain)optionValues[OptionId.DirectPushPullGain];
                }
                else
                {
                    // Asks for the default through the Body property, so an unset BODY means the
                    // "unknown" body is asked. The result is Push100u_Pull400u if that body has no
                    // default.
                    var option_value = optionManager.GetDefaultValue(OptionId.DirectPushPullGain, Body);
                    if (option_value != null) return (PushPullGain)option_value;
                    return PushPullGain.Push100u_Pull400u;
                }
            }
            internal set
            {
                // Writes a value without a location, so IsOptionSet stays false. If this runs
                // before the source statement is parsed, SetValue will report that statement as a
                // repeated option.
                optionValues[OptionId.DirectPushPullGain] = value;
            }
            
        }

        public ITextLocation PushPullGainLocation
        {
            get
            {
                // Indexes the location table directly, so it is only usable when the option was
                // written in source.
                return optionLocations[OptionId.DirectPushPullGain];
            }
        }

        public InterruptService InterruptService
        {
            get
            {
                // EachClock is the fallback both without a body and when the body has no default.
                if (optionValues.ContainsKey(OptionId.InterruptService)) return (InterruptService)optionValues[OptionId.InterruptService];
                else if (!optionValues.ContainsKey(OptionId.BODY)) return InterruptService.EachClock;
                else
                {
                    var option_value = getDefaultValue(OptionId.InterruptService, (IMaskRom)optionValues[OptionId.BODY]);
                    if (option_value != null) return (InterruptService)option_value;
                    else return InterruptService.EachClock;
                }
            }
        }


        public MicronPort SPI1
        {
            get
            {
                // The SPI port comes only from an explicit spi_mosi value. -1 means no SPI1 port.
                if  (optionValues.ContainsKey(OptionId.SPIMosi) ) {
                    return (MicronPort)optionValues[OptionId.SPIMosi];
                }
                else {
                    return((MicronPort)(-1));
                }
            }
        }

        public MicronPort SPI2
        {
            get
            {
                // Same rule as SPI1, with the spi2 mosi option. -1 means absent.
                if (optionValues.ContainsKey(OptionId.SPI2Mosi))
                {
                    return (MicronPort)optionValues[OptionId.SPI2Mosi];
                }
                else
                {
                    return ((MicronPort)(-1));
                }
            }
        }




        public bool PackageTest
        {
            get
            {
                // Package test is on unless the user wrote the option with a value other than On.
                if (!IsOptionSet(OptionId.PackageTest))
                    return true;
                return OptionSwitch.On.Equals(GetValue(OptionId.PackageTest));
            }
        }

        public PinName PackageTestInputPin
        {
            get
            {
                // Default input pin is bit 0 of PortA.
                if (!IsOptionSet(OptionId.PackageTestInputPin)) return PinName.Get(MicronPort.PortA, 0);
                return (PinName)GetValue(OptionId.PackageTestInputPin);
            }
        }

        public PinName PackageTestOutputPin
        {
            get
            {
                // Default output pin is bit 1 of PortA.
                if (!IsOptionSet(OptionId.PackageTestOutputPin)) return PinName.Get(MicronPort.PortA, 1);
                return (PinName)GetValue(OptionId.PackageTestOutputPin);
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by callers affect IsOptionSet.
        /// </summary>
        public Dictionary<OptionId, ITextLocation> Locations { get { return this.optionLocations; } }

        /// <summary>
        /// Unlike GetValue, this asks for a body default only when BODY is stored, and returns null
        /// otherwise instead of asking the "unknown" body.
        /// </summary>
        private object GetOptionValue(OptionId key)
        {
            object option_value;
            if (optionValues.TryGetValue(key, out option_value))
            {
                return option_value;
            }
            else if (optionValues.ContainsKey(OptionId.BODY))
            {
                option_value = getDefaultValue(key, (IMaskRom)optionValues[OptionId.BODY]);
                return option_value;
            }

            return null;
        }

        /// <summary>
        /// Returns NO_LOCATION for options not written in source, including defaults filled in by
        /// code.
        /// </summary>
        public ITextLocation GetOptionLocation(OptionId key)
        {
            ITextLocation lo;
            if (optionLocations.TryGetValue(key, out lo))
                return lo;
            else
                return Location.NO_LOCATION;
        }

        #region read option
        public bool IsOptionSet(OptionId option)
        {
            // True only for options written in source. Values stored by postParsing, by validate
            // or by the internal setters do not count.
            return optionLocations.ContainsKey(option);
        }

        /// <summary>
        /// Internal write-once store with no location. It throws ArgumentException when the id
        /// already holds a value, including a filled default.
        /// </summary>
        internal void SetValue(OptionId option, object value)
        {
            if (optionValues.ContainsKey(option))
            {
                throw new ArgumentException("set option cannot be overridden");
            }
            optionValues[option] = value;
        }

        #endregion

        /// <summary>
        /// The key is trimmed and lowercased before lookup, so " BODY " becomes "body". The lookup
        /// uses the section, so the same name can map to different ids in different sections. Value
        /// and location are stored only if conversion succeeds, so a failed statement leaves the
        /// option unset and a later one for the same id is accepted.
        /// </summary>
        public void SetValue(ITextLocation location, ITextLocation stmtLocation, string key, string value, QCodeProgram prog, SectionId section = SectionId.Options)
        {

            // Errors go to the location of the whole statement, while the converter receives the
            // location of the value.
            string k = key.Trim().ToLower();
            IErrorCollect err = prog.Context.ServiceProvider.GetService<IErrorCollect>();
            OptionId id = optionManager.FindOptionId(k, section);
            if (id == OptionId.Invalid)
            {
                //ERROR
                err.Add(stmtLocation, QCodeErrorId.UnknownOption, key);
                return;
            }
            if (id != OptionId.Invalid)
            {
                // Any stored value blocks the statement, even one placed there by the internal
                // SetValue or the PushPullGain setter.
                if (optionValues.ContainsKey(id))
                {
                    err.Add(stmtLocation, QCodeErrorId.ErrorRepeatOption, id.QcText());
                    return;
                }

                // Creates a new converter of the manager's registered type through its public
                // parameterless constructor on every call.
                IOptionValueConverter converter = (IOptionValueConverter)(optionManager.GetConverterType(id).GetConstructor(new Type[0]).Invoke(new object[0]));
                // convert
                object v;
                if (converter.TryConvertFrom(value, location, err, out v))
                {
                    optionValues[id] = v;
                    optionLocations[id] = stmtLocation;

                    if (id == OptionId.BODY)
                    {
                        // Cached here because later properties read family and series without
                        // going back to the body.
                        IMaskRom body = optionValues[id] as IMaskRom;
                        //读取信息
                        family = body.Family;
                        series = body.GetChipGroup();
                        // The body names give the groups NY7AX, NY7BX and NY7CX; the profiles,
                        // validators and renderer of this compiler switch on NY7A, NY7B and NY7C.
                        if (series == Quaneno.QCode.ChipGroup.NY7AX) series = Quaneno.QCode.ChipGroup.NY7A;
                        else if (series == Quaneno.QCode.ChipGroup.NY7BX) series = Quaneno.QCode.ChipGroup.NY7B;
                        else if (series == Quaneno.QCode.ChipGroup.NY7CX) series = Quaneno.QCode.ChipGroup.NY7C;


                        // The messages get the body as an IMicronMaskRom, which is null when the
                        // body is not a micron mask ROM.
                        prog.Messages.Body = body as IMicronMaskRom;
                    }
                }
            }
            else {
                err.Add(stmtLocation, QCodeErrorId.UnknownOption, key);
            }
        }

        #region other methods

        /// <summary>
        ///  Check the logic afterwards all assignments are completed.
        /// </summary>
        public void postParsing(QCodeProgram prog)
        {
            // Meant to run once, after the last SetValue call. validate then reads the defaults it
            // fills in.
            IErrorCollect err = prog.Context.ServiceProvider.GetService<IErrorCollect>();

            // mandatory
            foreach (OptionId option in optionManager.Mandatory.Where(o => !optionValues.ContainsKey(o)))
            {
                // Missing options have no statement of their own, so the error points at the
                // Options section.
                err.Add(prog.GetSectionLocation(SectionId.Options), QCodeErrorId.MandatoryOptionNeeded, option.QcText());
            }

            // Every id except Invalid is checked against the accept rules of the current Body,
            // which is the "unknown" body when none was stored.
            foreach (OptionId option in 
                Enum.GetValues(typeof(OptionId)).OfType<OptionId>()
                .Where(o=>o != OptionId.Invalid))
            {
                OptionValueAttribute attr = optionManager.GetAccept(option, Body);
                if (attr != null)
                {
                    // Defaults go only into optionValues, not into locations. Ircarrierfmax and
                    // Ircarriercarryfreq are left unfilled so the IrFreq and IrCarry getters can
                    // tell whether they were written.
                    if (!optionValues.ContainsKey(option) && attr.DefaultValue != null &&
                        option != OptionId.Ircarrierfmax && option != OptionId.Ircarriercarryfreq)
                    {
                        optionValues[option] = attr.DefaultValue;
                    }
                    // A written or filled value is checked against the body's accepted values. An
                    // unaccepted value is reported with the option name and the value text.
                    if (optionValues.ContainsKey(option) && !attr.Accepts(optionValues[option]))
                    {
                        err.Add(optionLocations[option], QCodeErrorId.UnacceptedOptionValue, option.QcText(), optionValues[option].QcText());
                    }
                }
                else if (attr == null && optionValues.ContainsKey(option))
                {
                    // No accept rule for this body means the option is no longer accepted, so any
                    // value for it is reported as deprecated.
                    err.Add(optionLocations[option], QCodeErrorId.DeprecatedOption, option.QcText());
                }
            }

            // Runs after the default fill, so a filled CustomSyscode default also counts. It
            // forces the 36.0k fmax only when neither carrier frequency option was written.
            // Because ircarrierfmax is excluded from the default fill, nothing overwrites this
            // value.
            if (
                OptionSwitch.On.Equals(GetValue(OptionId.CustomSyscode)) && 
                !IsOptionSet(OptionId.OptionsIrCarrierFreq) &&
                !IsOptionSet(OptionId.Ircarrierfmax))
            {
                optionValues[OptionId.Ircarrierfmax] = IrFreq.Fmax_36p0k;
            }
            
        }


        public void validate(QCodeProgram prog)
        {
            // Expected to run after postParsing, because several checks read defaults that
            // postParsing filled in.
            IErrorCollect err = prog.Context.ServiceProvider.GetService<IErrorCollect>();

            // Only applies when neither the source nor postParsing's default fill supplied a voice
            // output. Azoth200 and Azoth250 then use Dac.
            if (!optionValues.ContainsKey(OptionId.VoiceOutput))
            {
                if (series == ChipGroup.SeriesAzoth200 || series==ChipGroup.SeriesAzoth250)
                {
                    optionValues[OptionId.VoiceOutput] = VoiceOutput.Dac;
                }
            }

            foreach (var pair in optionValues)
            {
                // Each pin-valued option must match a body pin on both Port and Feet.
                if (pair.Value is PinName)
                {
                    PinName pin = pair.Value as PinName;
                    if (!(Body as IMicronMaskRom).Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet))
                    {
                        err.Add(optionLocations[pair.Key], QCodeErrorId.OptionUnsupportedByBody, pair.Key.QcText());
                    }
                }
            }

            //check length
            if (optionValues.ContainsKey(OptionId.Client) && ((string)optionValues[OptionId.Client]).Length > 30)
            {
                // The limit is more than 30 characters.
                err.Add(optionLocations[OptionId.Client], QCodeErrorId.SourceNameTooLong);
            }

            // 验证timebase
            if(this.Timebase == 4096)
            {
                // A resolved timebase of 4096 is reported as unsupported, whether it came from
                // source, the setter or the body default.
                err.Add(this.TimebaseStmtLocation, QCodeErrorId.OptionUnsupportedByBody, OptionId.Timebase.QcText());
                
            }

            // 验证quaneno 3.4的debounce相关option
            if(this.ChipFamily == ChipFamily.Quaneno3_4)
            {
                if(this.IsOptionSet(OptionId.MatrixDebounce))
                {
                    // Each debounce value must lie between 1 and 1000 inclusive.
                    int debounce = (int)this.GetValue(OptionId.MatrixDebounce);
                    if( debounce < 1|| debounce > 1000)
                    {
                        err.Add(optionLocations[OptionId.MatrixDebounce], QCodeErrorId.OptionUnsupportedByBody, "matrix_debounce");
                    }
                }
                if (this.IsOptionSet(OptionId.DirectDebounce))
                {
                    int debounce = (int)this.GetValue(OptionId.DirectDebounce);
                    if (debounce < 1 || debounce > 1000)
                    {
                        err.Add(optionLocations[OptionId.DirectDebounce], QCodeErrorId.OptionUnsupportedByBody, "direct_debounce");
                    }
                }
                if (this.IsOptionSet(OptionId.DebounceTime))
                {
                    int debounce = (int)this.GetValue(OptionId.DebounceTime);
                    if (debounce < 1 || debounce > 1000)
                    {
                        err.Add(optionLocations[OptionId.DebounceTime], QCodeErrorId.OptionUnsupportedByBody, "debounce");
                    }
                    // Writing the general debounce option together with a matrix or direct one is
                    // reported at both statements.
                    if (IsOptionSet(OptionId.MatrixDebounce))
                    {
                        err.Add(optionLocations[OptionId.MatrixDebounce], QCodeErrorId.DeprectatedOption2, "debounce", "matrix_debounce");
                        err.Add(optionLocations[OptionId.DebounceTime], QCodeErrorId.DeprectatedOption2, "debounce", "matrix_debounce");
                    }
                    if (IsOptionSet(OptionId.DirectDebounce))
                    {
                        err.Add(optionLocations[OptionId.DirectDebounce], QCodeErrorId.DeprectatedOption2, "debounce", "direct_debounce");
                        err.Add(optionLocations[OptionId.DebounceTime], QCodeErrorId.DeprectatedOption2, "debounce", "direct_debounce");
                    }
                }
            }

            // 验证powerontrigger
            if (IsOptionSet(OptionId.DirectPowerOnTrigger))
            {
                if (IsOptionSet(OptionId.PowerOnTrigger))
                {
                    // direct_powerontrigger conflicts with both powerontrigger and
                    // matrix_powerontrigger. Each clash is reported at both statements.
                    err.Add(optionLocations[OptionId.PowerOnTrigger], QCodeErrorId.DeprectatedOption2, "powerontrigger", "direct_powerontrigger");
                    err.Add(optionLocations[OptionId.DirectPowerOnTrigger], QCodeErrorId.DeprectatedOption2, "powerontrigger", "direct_powerontrigger");
                }
                if (IsOptionSet(OptionId.MatrixPowerOnTrigger))
                {
                    err.Add(optionLocations[OptionId.MatrixPowerOnTrigger], QCodeErrorId.DeprectatedOption2, "powerontrigger", "matrix_powerontrigger");
                    err.Add(optionLocations[OptionId.DirectPowerOnTrigger], QCodeErrorId.DeprectatedOption2, "powerontrigger", "matrix_powerontrigger");
                }
            }


            if (IsOptionSet(OptionId.Random))
            {
                if (this.Random < 0 || this.Random > 255)
                {
                    // The accepted range is 0 to 255 inclusive.
                    err.Add(this.GetOptionLocation(OptionId.Random),QCodeErrorId.OutOfOptionRange, 0, 255);
                }
            }

            if (IsOptionSet(OptionId.Ramp) && optionValues.ContainsKey(OptionId.VoiceOutput))
            {
                // Reads VoiceOutput from the stored values, so a default from postParsing or the
                // Azoth Dac fill also triggers this error.
                if (VoiceOutput.Pwm.Equals(optionValues[OptionId.VoiceOutput]))
                {
                    err.Add(this.RampStmtLocation, QCodeErrorId.PwmOutputUnsupportedByRamp);
                }
            }

            if (optionValues.ContainsKey(OptionId.BODY))
            {
                // One error at the DirectInput section covers every bidirectional direct input pin
                // in push-pull mode, however many there are.
                if (!Body.Supports(HardwareFunction.PushPull))
                {
                    bool containPushpull = false;
                    foreach (var pin in prog.IOPinMapping.DirectInputPins)
                    {
                        if (pin != null && pin.IsBidirect && pin.InputMode == PinInputMode.PushPull)
                        {
                            containPushpull = true;
                        }
                    }

                    if (containPushpull)
                    {
                        err.Add(prog.GetSectionLocation(SectionId.DirectInput), QCodeErrorId.PushPullUnsupportedByBody);
                    }
                }
            }

            if (optionValues.ContainsKey(OptionId.BODY))
            {
                // Large needs Pwm support and Ultra needs PwmArea6. The current is compared
                // through GetValue, so the body default takes part.
                if (!Body.Supports(HardwareFunction.Pwm) && PwmCurrent.Large.Equals(GetValue(OptionId.PwmCurrent)))
                {
                    err.Add(GetOptionLocation(OptionId.PwmCurrent), QCodeErrorId.UnacceptedOptionValue, OptionId.PwmCurrent, "large");
                }
                if (!Body.Supports(HardwareFunction.PwmArea6) && PwmCurrent.Ultra.Equals(GetValue(OptionId.PwmCurrent)))
                {
                    err.Add(GetOptionLocation(OptionId.PwmCurrent), QCodeErrorId.UnacceptedOptionValue, OptionId.PwmCurrent, "ultra");
                }
            }


            foreach (PinModel pin in this.ShortDebouncePins)
            {
                // Every pin the user listed must exist on the body, or it is reported by name at
                // its own location.
                if (((IMicronMaskRom)Body).GetPin(pin.Name.Port, pin.Name.Feet) == null)
                    err.Add(pin.Location, QCodeErrorId.ShortDebouncePinsNotSupported, pin.Name.ToString());
            }

            // SPI2 needs SPI1, and the error is placed on the spi2 statement.
            if (SPI1 == (MicronPort)(-1) && SPI2 != (MicronPort)(-1)) {
                err.Add(optionLocations[OptionId.SPI2Mosi], QCodeErrorId.SPI2noSPI1);
            }

            // Gives false when the body is not a micron mask ROM or its family is Unknown.
            // Otherwise it checks that at least one pin exists on the given port.
            Func<MicronPort, bool> checkSPIport = (MicronPort o) => {
                var statement_body = Body as IMicronMaskRom;
                if (statement_body == null || ((IMaskRom)statement_body).Family == ChipFamily.Unknown) {
                    return false;
                }
                return statement_body.Pins.Any(pin => pin.Port == o);
            };
            if (SPI1 != (MicronPort)(-1) && !checkSPIport(SPI1))
            {
                // hint: cannot find SPI control port with option spi_mosi on the chip.
                err.Add(optionLocations[OptionId.SPIMosi], QCodeErrorId.CannotFindSPIcontrolportOptionOn, SPI1.ToString());
            }
            if (SPI2 != (MicronPort)(-1) && !checkSPIport(SPI2))
            {
                err.Add(optionLocations[OptionId.SPI2Mosi], QCodeErrorId.CannotFindSPIcontrolportOptionOn, SPI2.ToString());
            }

            if (IsOptionSet(OptionId.ActionFrameRate))
            {
                // Accepted frame rates are 20 to 150 inclusive.
                if (this.ActionFrameRate < 20 || this.ActionFrameRate > 150)
                {
                    err.Add(this.ActionFrameRateLocaion, QCodeErrorId.OutOfActionFrameRateRange);
                }
            }

            // PC link
            if (IsOptionSet(OptionId.SerialControl))
            {
                // Bit-bang mode conflicts with the IR and IRandUIP modes. It ignores the tx clock
                // and tx trigger pins as deprecated, and needs an rx data pin.
                if (SerialControlMode.BitBang.Equals(optionValues[OptionId.SerialControl]))
                {
                    // IR만 불능
                    if (this.IR == Quaneno.QCode.IR.IR || this.IR == Quaneno.QCode.IR.IRandUIP)
                    {
                        err.Add(GetOptionLocation(OptionId.IR),QCodeErrorId.PCLinkFunctionConflict);
                        err.Add(optionLocations[OptionId.SerialControl], QCodeErrorId.PCLinkFunctionConflict);
                    }
                    if (IsOptionSet(OptionId.SerialTxClock))
                        err.Add(optionLocations[OptionId.SerialTxClock], QCodeErrorId.DeprecatedOption, OptionId.SerialTxClock.QcText());
                    if (IsOptionSet(OptionId.SerialTxTrigger))
                        err.Add(optionLocations[OptionId.SerialTxTrigger], QCodeErrorId.DeprecatedOption, OptionId.SerialTxTrigger.QcText());
                    if (!optionValues.ContainsKey(OptionId.SerialRxData))
                        err.Add(optionLocations[OptionId.SerialControl], QCodeErrorId.MandatoryOptionNeeded, "serial_rx_data");
                }
                else if (SerialControlMode.DoubleLine.Equals(optionValues[OptionId.SerialControl]))
                {
                    // Double-line mode needs rx data, clock and trigger. The rx and clock pins are
                    // compared only when both exist.
                    PinName serial_rx_pin_name =  null;
                    PinName serial_clock_pin_name = null;

                    if (!optionValues.ContainsKey(OptionId.SerialRxData))
                        err.Add(optionLocations[OptionId.SerialControl], QCodeErrorId.MandatoryOptionNeeded, "serial_rx_data");
                    else
                        serial_rx_pin_name = (PinName)optionValues[OptionId.SerialRxData];

                    if (!optionValues.ContainsKey(OptionId.SerialTxClock))
                        err.Add(optionLocations[OptionId.SerialControl], QCodeErrorId.MandatoryOptionNeeded, "serial_rx_clock");
                    else
                        serial_clock_pin_name = (PinName)optionValues[OptionId.SerialTxClock];

                    if (serial_rx_pin_name != null && serial_clock_pin_name != null)
                    {
                    //PC Link에서 serial_rx와 serial_rx_clock은 같은 PORT에 있어야함.
                        if (serial_rx_pin_name.Port != serial_clock_pin_name.Port)
                        {
                            err.Add(optionLocations[OptionId.SerialTxClock], QCodeErrorId.RxandClockerror);
                            err.Add(optionLocations[OptionId.SerialRxData], QCodeErrorId.RxandClockerror);
                        }
                    }

                    if (!optionValues.ContainsKey(OptionId.SerialTxTrigger))
                        err.Add(optionLocations[OptionId.SerialControl], QCodeErrorId.MandatoryOptionNeeded, "serial_rx_clocktrigger");

                }
            }
            else
            {
                // Without serial_control, each serial pin that has a stored value is reported as
                // needing it.
                if (optionValues.ContainsKey(OptionId.SerialTxClock)) 
                    err.Add(optionLocations[OptionId.SerialTxClock], QCodeErrorId.MandatoryOptionNeeded, "serial_rx");
                if (optionValues.ContainsKey(OptionId.SerialRxData))
                    err.Add(optionLocations[OptionId.SerialRxData], QCodeErrorId.MandatoryOptionNeeded, "serial_rx");
                if (optionValues.ContainsKey(OptionId.SerialTxTrigger))
                    err.Add(optionLocations[OptionId.SerialTxTrigger], QCodeErrorId.MandatoryOptionNeeded, "serial_rx");
            }

            if(IsOptionSet(OptionId.IrPwmDuty))
            {
                // The duty must lie between 0 and 255 inclusive.
                int duty = (int)GetValue(OptionId.IrPwmDuty);
                if(duty <0 ||  duty>255)
                {
                    err.Add(optionLocations[OptionId.IrPwmDuty], QCodeErrorId.UnacceptedOptionValue, OptionId.IrPwmDuty.QcText(), duty);
                }
            }

        }
        #endregion

        /// <summary>
        /// 读取设置的option value.
        /// 如果未设置读取去body的default值.
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public object GetValue(OptionId option)
        {
            // Stored values win. Otherwise the Body property gives the default, which means the
            // "unknown" body when no BODY is stored.
            if (optionValues.ContainsKey(option)) return optionValues[option];
            return getDefaultValue(option, Body);

        }

        /// <summary>
        /// 取得选择body的  中括号放置的默认值.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        static object getDefaultValue(OptionId id, IMaskRom body)
        {
            // Only hands off to the shared manager, which also serves the static and property
            // paths that have no instance state.
            return optionManager.GetDefaultValue(id, body);
        }

    }
}
