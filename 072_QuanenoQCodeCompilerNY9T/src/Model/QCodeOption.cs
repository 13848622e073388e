/*
 * Stores the option statements of a QCode program's CODE section, keyed by OptionId, and answers
 * typed queries about them for the NY9T compiler model. SetValue converts each raw key and value
 * through a converter type supplied by the shared OptionIdManager, then records both the value and
 * the statement's location. An option counts as user-set only when it has a location. postParsing
 * reports missing mandatory options and options the body does not support, fills in body defaults
 * without locations, and derives SERIALCONTROL and TIMEBASE2. validate runs the cross-option
 * range, pin and serial checks and reports each problem to the given IErrorCollect, while several
 * getters fall back from the stored value to the body's default and then to a fixed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using System.Reflection;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
    /// <summary>
    /// Per-program state lives in two instance dictionaries, while the option metadata lookup is
    /// static and shared. IsOptionSet and the ContainsKey checks in the getters are not
    /// interchangeable. After postParsing, a default can be present in optionValues with no
    /// matching location.
    /// </summary>
    internal class QCodeOption
    {
        /// <summary>
        /// Converted option values keyed by OptionId. Entries come from SetValue, from body
        /// defaults written by postParsing, and from the patches in postParsing and validate. The
        /// stored type depends on the option's converter, so each getter casts to the type it
        /// expects.
        /// </summary>
        Dictionary<OptionId, object> optionValues = new Dictionary<OptionId,object>();
        /// <summary>
        /// Location of the statement that set each option, and only SetValue writes it. IsOptionSet
        /// reads this map, so an entry here means the user wrote the option. Error reports use
        /// these locations to point at that statement.
        /// </summary>
        Dictionary<OptionId, ITextLocation> optionLocations = new Dictionary<OptionId,ITextLocation>();

        /// <summary>
        /// Built once in the static constructor and shared by every instance. It maps option keys
        /// to OptionId values and supplies converter types, the mandatory list, accepted values and
        /// body defaults.
        /// </summary>
        static Quaneno.QCode.Compiler.Options.OptionIdManager optionManager;
        #region DEFAULT_OPTION_VALUE

        private const int DEFAULT_RANDOM = 0;
        /// <summary>
        /// Initial value of scankeyInterval below.
        /// </summary>
        private const int DEFAULT_SCANKEY_INTERVAL = 4;

        #endregion

        static QCodeOption()
        {
            optionManager = new Quaneno.QCode.Compiler.Options.OptionIdManager();
        }

        public QCodeOption()
        {

        }

        #region CLIENT
        /// <summary>
        /// Returns the stored client string, or an empty string when no client statement was
        /// converted. validate reports the missing client separately.
        /// </summary>
        public string Client
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.CLIENT))
                {
                    return (string)optionValues[OptionId.CLIENT];
                }

                return string.Empty;
            }
        }
        #endregion

        #region BODY
        /// <summary>
        /// Returns the stored mask ROM from the BODY option, or otherwise whatever MaskRomManager
        /// returns for the name "unknown". Callers that read Body without first checking BODY
        /// therefore get the manager's result instead of a missing-key lookup.
        /// </summary>
        public IMaskRom Body
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    return (IMaskRom)optionValues[OptionId.BODY];
                }

                return MaskRomManager.GetBody("unknown");
            }
        }
        #endregion

        #region CHIP_FAMILY
        /// <summary>
        /// This getter and ChipSeries read the family or group straight from the stored body. They
        /// do not use the fallback in Body, and return QUANENO_ChipNone or NY8 instead.
        /// </summary>
        public ChipFamily ChipFamily
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    return ((IMaskRom)optionValues[OptionId.BODY]).Family;
                }

                return ChipFamily.QUANENO_ChipNone;
            }
        }


        #endregion

        #region CHIP_SERIES
        public ChipGroup ChipSeries
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    return ((IMaskRom)optionValues[OptionId.BODY]).GetChipGroup();
                }

                return ChipGroup.NY8;
            }
        }
        #endregion

        #region VOLTAGE
        /// <summary>
        /// Resolution order: the user's value first. Next comes the option manager's default for
        /// the current body, used when a body is stored and the default is non-null. Last is
        /// VddVoltage.None. ResetMode below follows the same order, with RSTB_POWER as its last
        /// resort.
        /// </summary>
        public VddVoltage Voltage
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.VOLTAGE))
                {
                    return (VddVoltage)optionValues[OptionId.VOLTAGE];
                }

                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    object value = optionManager.GetDefaultValue(OptionId.VOLTAGE, Body);
                    if (value != null)
                    {
                        return (VddVoltage)value;
                    }
                }

                return VddVoltage.None;
            }
        }
        #endregion

        #region RESET_MODE

        public ResetMode ResetMode
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.RESET_MODE))
                {
                    return (ResetMode)optionValues[OptionId.RESET_MODE];
                }

                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    object value = optionManager.GetDefaultValue(OptionId.RESET_MODE, Body);
                    if (value != null)
                    {
                        return (ResetMode)value;
                    }
                }

                return ResetMode.RSTB_POWER;
            }
        }

        /// <summary>
        /// Held in a plain field with a settable property, outside the option dictionaries, so
        /// SetValue, postParsing and validate never touch it.
        /// </summary>
        PullHighR resetPullHigh = PullHighR.R1000k;
        public PullHighR ResetPullHigh
        {
            get
            {
                return resetPullHigh;
            }
            set
            {
                resetPullHigh = value;
            }
        }

        #endregion

        #region RANDOM
        /// <summary>
        /// The first check is IsOptionSet, so a body default copied into optionValues by
        /// postParsing is not read from the dictionary but fetched again from the option manager. A
        /// null default or a missing body yields -1. validate never range-checks that -1, because
        /// it only checks a user-set value.
        /// </summary>
        public int Random
        {
            get
            {
                if (IsOptionSet(OptionId.RANDOM))
                {
                    return (int)optionValues[OptionId.RANDOM];
                }

                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    object value = optionManager.GetDefaultValue(OptionId.RANDOM, Body);
                    return value == null ? -1 : (int)value;
                }

                return -1;
            }
        }
        #endregion

        #region DEBOUNCE
        /// <summary>
        /// Falls back to the body default only when the user wrote BODY, and unboxes that default
        /// directly. The manager must therefore return an int for DEBOUNCE on any body that reaches
        /// this point. Without a body the result is -1.
        /// </summary>
        public int Debounce
        {
            get
            {
                if (this.IsOptionSet(OptionId.DEBOUNCE))
                {
                    return (int)GetValue(OptionId.DEBOUNCE);
                }

                if (this.IsOptionSet(OptionId.BODY))
                {
                    return (int)optionManager.GetDefaultValue(OptionId.DEBOUNCE, Body);
                }

                return -1;
            }
        }

        #endregion

        #region  SHORT_DEBOUNCE_PINS

        /// <summary>
        /// Returns a new empty PinsModel when the user did not set the option, so the loop over
        /// these pins in validate does nothing. A default stored by postParsing is ignored here
        /// because the check is IsOptionSet.
        /// </summary>
        public QCode.Compiler.Model.PinsModel ShortDebouncePins
        {
            get
            {
                return IsOptionSet(OptionId.SHORT_DEBOUNCE_PINS) ? (QCode.Compiler.Model.PinsModel)optionValues[OptionId.SHORT_DEBOUNCE_PINS] : new QCode.Compiler.Model.PinsModel();
            }
        }
        #endregion

        #region ACTION_FRAMERATE
        /// <summary>
        /// Uses the same fallback chain as Debounce but keyed on ContainsKey, so after postParsing
        /// a stored default is returned directly. The -1 result appears only when neither a value
        /// nor a body is stored.
        /// </summary>
        public int ActionFrameRate
        {
            get
            {
                if (this.optionValues.ContainsKey(OptionId.ACTION_FRAMERATE))
                {
                    return (int)optionValues[OptionId.ACTION_FRAMERATE];
                }

                if (this.optionValues.ContainsKey(OptionId.BODY))
                {
                    return (int)optionManager.GetDefaultValue(OptionId.ACTION_FRAMERATE, Body);
                }

                return -1;
            }
        }
        #endregion

        #region MENU_COMPRESSION
        /// <summary>
        /// Returns the stored switch, else the body default cast without a null check, else the
        /// enum value -1. That last value need not be a named OptionSwitch member.
        /// </summary>
        public OptionSwitch ActionCompression
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.ACTION_COMPRESSION))
                {
                    return (OptionSwitch)optionValues[OptionId.ACTION_COMPRESSION];
                }

                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    return (OptionSwitch)optionManager.GetDefaultValue(OptionId.ACTION_COMPRESSION, Body);
                }

                return (OptionSwitch)(-1);
            }
        }
        #endregion

        #region CLOCK
        int clock = 1;
        /// <summary>
        /// Nothing in this class assigns clock after its initialiser, so this always returns 1.
        /// </summary>
        public int Clock
        {
            get
            {
                return (int)clock;
            }
        }

        #endregion

        #region TIMEBASE
        /// <summary>
        /// Falls back to ClockTimeBase._4 only when no body is stored. validate reads the timebase
        /// separately through GetValue and divides its integer value by 1000.
        /// </summary>
        public ClockTimeBase Timebase
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.TIMEBASE))
                {
                    return (ClockTimeBase)optionValues[OptionId.TIMEBASE];
                }

                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    return (ClockTimeBase)optionManager.GetDefaultValue(OptionId.TIMEBASE, Body);
                }

                return ClockTimeBase._4;
            }
        }

        #endregion

        #region SCANKEY_INTERVAL
        int scankeyInterval = DEFAULT_SCANKEY_INTERVAL;
        ITextLocation scankeyIntervalLocation = Location.NO_LOCATION;
        /// <summary>
        /// Returns the field initialised from DEFAULT_SCANKEY_INTERVAL. No member of this class
        /// changes it, so it is 4 for every instance.
        /// </summary>
        public int ScankeyInterval
        {
            get
            {
                return scankeyInterval;
            }
        }


        #endregion

        #region INTERRUPT_SERVICE

        /// <summary>
        /// When neither a user value nor a non-null body default exists, the raw enum value 4 is
        /// returned through a cast.
        /// </summary>
        public InterruptService InterruptService
        {
            get
            {
                if (this.IsOptionSet(OptionId.INTERRUPT_SERVICE))
                {
                    return (InterruptService)optionValues[OptionId.INTERRUPT_SERVICE];
                }

                if (optionValues.ContainsKey(OptionId.BODY))
                {
                    object value = optionManager.GetDefaultValue(OptionId.INTERRUPT_SERVICE, Body);
                    if (value != null)
                    {
                        return (InterruptService)value;
                    }
                }

                return (InterruptService)4;
            }
        }

        #endregion

        #region LOCATIONS

        /// <summary>
        /// Exposes the live location dictionary, not a copy. Any caller that adds or removes
        /// entries changes what IsOptionSet reports and which locations validate uses.
        /// </summary>
        public Dictionary<OptionId, ITextLocation> Locations
        {
            get
            {
                return optionLocations;
            }
        }

        #endregion

        #region AUTO_JUDGE_CALIBRATE_INTERVAL_IN_MS
        /// <summary>
        /// Only the stored value is consulted; unlike GetValue, no body default is looked up, so -1
        /// means the dictionary has no entry. EnforceCalibrateIntervalInMs below behaves the same
        /// way.
        /// </summary>
        public int AutoJudgeCalibrateIntervalInMs
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.AUTOJUDGE_CALIBRATENTERVAL))
                    return (int)optionValues[OptionId.AUTOJUDGE_CALIBRATENTERVAL];
                else
                    return -1;
            }
        }


        #endregion

        #region ENFORCE_CALIBRATE_INTERVAL_IN_MS

        public int EnforceCalibrateIntervalInMs 
        {
            get
            {
                if (optionValues.ContainsKey(OptionId.ENFORCE_CALIBRATENTERVAL))
                    return (int)optionValues[OptionId.ENFORCE_CALIBRATENTERVAL];
                else
                    return -1;
            }
        }
      

        #endregion

        /// <summary>
        /// True only for options written by a successful SetValue, because only SetValue adds
        /// locations. Defaults and patched values stored by postParsing or validate do not count.
        /// </summary>
        public bool IsOptionSet(OptionId option)
        {
            return optionLocations.ContainsKey(option);
        }

        /// <summary>
        /// Default touch key frame rate derived from the fast-mode option, where mode 1 means fast.
        /// GetValue must resolve TOUCHKEY_FASTMODE to an int, from a stored value or a body
        /// default, or the unboxing of a null throws.
        /// </summary>
        public int DefaultTouchkyeFrameRate
        {
            get
            {
                //  1=Fast response time
                //  2=slow response time

                int mode = (int)GetValue(OptionId.TOUCHKEY_FASTMODE);
                // Body.Id is cast to the ChipSeries enum to single out NY8B062B, which gets Ms16
                // in fast mode and Ms32 otherwise. Every other body gets Ms8 and Ms16
                // respectively.
                if (Body != null && (Quaneno.Core.ChipSeries)Body.Id == Quaneno.Core.ChipSeries.NY8B062B)
                {
                    if (mode == 1)
                    {
                        return (int)TouchkeyFrameRate.Ms16;
                    }
                    else
                    {
                        return (int)TouchkeyFrameRate.Ms32;
                    }
                }

                if (mode == 1)
                {
                    return (int)TouchkeyFrameRate.Ms8;
                }
                else
                {
                    return (int)TouchkeyFrameRate.Ms16;
                }
            }
        }

        /// <summary>
        /// Lookup order: a stored value first, then the computed touch key default for
        /// TOUCHKEY_FRAMERATE, then the option manager's default for the body when the user set
        /// BODY, and otherwise null. Because the touch key case comes first, the manager is never
        /// asked for that option's default. Callers that cast the result to a value type need one
        /// of the first three branches to produce a value.
        /// </summary>
        public object GetValue(OptionId option)
        {
            if (optionValues.ContainsKey(option))
            {
                return optionValues[option];
            }

            if (option == OptionId.TOUCHKEY_FRAMERATE)
            {
                return DefaultTouchkyeFrameRate;
            }

            if (IsOptionSet(OptionId.BODY))
            {
                return optionManager.GetDefaultValue(option, Body);
            }

            return null;
        }

        /// <summary>
        /// Handles one option statement. location goes to the converter for value errors, while
        /// stmtLocation is used for key errors and stored as the option's location. A key that maps
        /// to no CODE option, or an option already stored, is reported and ignored, so the first of
        /// two duplicate statements wins. If conversion fails nothing is stored, which leaves the
        /// option unset for postParsing's mandatory check.
        /// </summary>
        public void SetValue(ITextLocation location, ITextLocation stmtLocation, string key, string value, QCodeProgram prog)
        {
            // Keys match case-insensitively and without surrounding spaces, so " Client " and
            // "CLIENT" resolve to the same option. The untrimmed key is still what the
            // invalid-option message shows.
            string uKey = key.Trim().ToLower();
            IErrorCollect ec = prog.Context.ServiceProvider.GetService<IErrorCollect>();

            OptionId oid = optionManager.FindOptionId(uKey, SectionId.CODE);
            if (oid == OptionId.NONE)
            {
                ec.Add(stmtLocation, QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID, key);
                return;
            }

            if (optionValues.ContainsKey(oid))
            {
                ec.Add(stmtLocation, QCodeErrorId.QCBPO_COMP_NY9_OPTION_CONFLICTS, oid.QcText());
                return;
            }

            // Each option names its own converter type, which must have a public parameterless
            // constructor. A fresh instance is built for every statement, so no converter instance
            // is shared between statements.
            Type converterType = optionManager.GetConverterType(oid);
            ConstructorInfo constructor = converterType.GetConstructor(new Type[] { });
            IOptionValueConverter converter = (IOptionValueConverter)constructor.Invoke(new object[] { });

            object nvalue;
            if (converter.TryConvertFrom(value, location, ec, out nvalue))
            {
                // Value and location are stored together, and the location is what makes
                // IsOptionSet report the option as set.
                optionValues[oid] = nvalue;
                optionLocations[oid] = stmtLocation;

                // A BODY value is also handed to prog.Messages. The as cast leaves Messages.Body
                // null when the converted body is not an IMicronMaskRom.
                if (oid == OptionId.BODY)
                {
                    prog.Messages.Body = optionValues[oid] as IMicronMaskRom;
                }
            }
        }

        /// <summary>
        /// Works on the options SetValue has already stored. It reports mandatory options with no
        /// location, then walks every OptionId to check body support and accepted values and to
        /// fill body defaults. Finally it derives SERIALCONTROL and TIMEBASE2. Defaults and derived
        /// values go into optionValues only, so they never count as user-set.
        /// </summary>
        public void postParsing(QCodeProgram prog)
        {
            // Patch
            foreach (OptionId o in optionManager.Mandatory.Where(o => !this.IsOptionSet(o)))
            {
                // Each missing mandatory option is reported at the CODE section location, since
                // there is no statement to point at.
                prog.Messages.Add(prog.GetSectionLocation(SectionId.CODE), QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, o.QcText());
            }

            foreach (var o in Enum.GetValues(typeof(OptionId)).OfType<OptionId>())
            {
                // A null from GetAccept means the current body does not support the option at all.
                // A user-set value is then reported as unsupported, and no default is filled in.
                OptionValueAttribute valueAttr = optionManager.GetAccept(o, Body);
                if (valueAttr == null)
                {
                    if (IsOptionSet(o))
                    {
                        prog.Messages.Add(optionLocations[o], QCodeErrorId.QCBPO_COMP_NY9_OPTION_NOT_SUPPORTED, o.QcText());
                    }

                    continue;
                }

                if (!IsOptionSet(o))
                {
                    // An unset but supported option receives the body default, which may be null.
                    // From here on ContainsKey is true for every supported option, even though
                    // IsOptionSet stays false.
                    optionValues[o] = optionManager.GetDefaultValue(o, Body);
                }

                if (IsOptionSet(o))
                {
                    // Only user-set values are checked against the body's accepted values. The
                    // message names both the option and the offending value.
                    if (!valueAttr.Accepts(optionValues[o]))
                    {
                        prog.Messages.Add(optionLocations[o], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, o.QcText(), optionValues[o].QcText());
                    }

                    continue;
                }
            }

            // Patch
            if (IsOptionSet(OptionId.SERIALCONTROL_NY3_CLOCK)
                && IsOptionSet(OptionId.SERIALCONTROL_NY3_DATA)
                && !IsOptionSet(OptionId.SERIALCONTROL))
            {
                // When the user gives both NY3 clock and data pins but no serialcontrol statement,
                // a list holding only NY3 is stored as the serial mode. This overwrites any
                // default stored above for SERIALCONTROL, but stays without a location.
                List<SerialControlMode> modes = new List<SerialControlMode>();
                modes.Add(SerialControlMode.NY3);
                optionValues[OptionId.SERIALCONTROL] = modes;
            }

            // TIMEBASE2 is derived only when the user did not set it. Each rule below overwrites
            // the value, possibly a body default stored above, with ClockTimeBase2._1. When no
            // rule matches, whatever the loop above stored stays.
            if (!IsOptionSet(OptionId.TIMEBASE2))
            {
                if (IsOptionSet(OptionId.AUTOJUDGE_CALIBRATENTERVAL))
                {
                    // An auto-judge interval of MS500, MS1000, MS2000 or MS3000 selects
                    // ClockTimeBase2._1. Any other interval, such as 0, leaves the value alone.
                    int interval = (int)GetValue(OptionId.AUTOJUDGE_CALIBRATENTERVAL);
                    switch (interval)
                    {
                        case (int)TimebaseCommon.MS500:
                        case (int)TimebaseCommon.MS1000:
                        case (int)TimebaseCommon.MS2000:
                        case (int)TimebaseCommon.MS3000:
                            optionValues[OptionId.TIMEBASE2] = Quaneno.QCode.ClockTimeBase2._1;
                            break;
                        default:
                            break;
                    }
                }

                if (IsOptionSet(OptionId.ENFORCE_CALIBRATENTERVAL))
                {
                    // The enforce interval selects the same setting only for MS1000, MS2000 or
                    // MS3000.
                    int interval = (int)GetValue(OptionId.ENFORCE_CALIBRATENTERVAL);
                    switch (interval)
                    {
                        case (int)TimebaseCommon.MS1000:
                        case (int)TimebaseCommon.MS2000:
                        case (int)TimebaseCommon.MS3000:
                            optionValues[OptionId.TIMEBASE2] = Quaneno.QCode.ClockTimeBase2._1;
                            break;
                        default:
                            break;
                    }
                }
                // Any program path of type COMPUTED or STOP also forces ClockTimeBase2._1,
                // whatever the interval options hold.
                foreach (var path in prog.Paths)
                {
                    if (path.Value.Type == PathType.COMPUTED || path.Value.Type == PathType.STOP)
                    {
                        optionValues[OptionId.TIMEBASE2] = ClockTimeBase2._1;
                    }
                }
            }


        }

        /// <summary>
        /// Cross-checks the stored options against each other, the body and the program's pin
        /// mapping. Every problem goes to ec and none stops the method, so one call can report many
        /// issues. Checks that report at an option's own statement look its location up in
        /// optionLocations.
        /// </summary>
        public void validate(IErrorCollect ec, QCodeProgram prog)
        {
            #region PATCH voice output mode

            // The Pwm8 value added here for the NY3 and NY3230 groups is stored without a
            // location, so VOICE_OUTPUT still does not count as user-set.
            if (!optionValues.ContainsKey(OptionId.VOICE_OUTPUT))
            {
                if (this.ChipSeries == ChipGroup.NY3 || this.ChipSeries == ChipGroup.NY3230)
                {
                    // For backward compatible
                    optionValues[OptionId.VOICE_OUTPUT] = VoiceOutput.Pwm8;
                }
            }


            #endregion

            // Every stored value that is a PinName, whatever option it belongs to, must name a
            // port and foot found among the body's pins. Body is cast to IMicronMaskRom for its
            // pin list.
            foreach (var optionVal in optionValues)
            {
                if (optionVal.Value is PinName)
                {
                    PinName pinName = optionVal.Value as PinName;
                    if (!(Body as IMicronMaskRom).Pins.Any(o => o.Port == pinName.Port && o.Feet == pinName.Feet))
                    {
                        ec.Add(optionLocations[optionVal.Key], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MICRON_NOT_SUPPORT, optionVal.Key.QcText());
                    }
                }
            }

            // A missing client is reported at the CODE section. A present one may be at most 30
            // characters, so a 31-character name is rejected.
            if (!optionValues.ContainsKey(OptionId.CLIENT))
            {
                ec.Add(prog.GetSectionLocation(SectionId.CODE), QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "client");
            }
            else
            {
                if (((string)optionValues[OptionId.CLIENT]).Length > 30)
                {
                    ec.Add(optionLocations[OptionId.CLIENT], QCodeErrorId.QCBPO_COMP_NY9_OPTION_TOO_LONGER);
                }
            }

            #region DEBOUNCE

            // Debounce is checked only on the NYCS3X family and only when the user set it. The
            // value must lie in 1..1000 and be at least the timebase's integer value divided by
            // 1000. For example, a timebase value of 8000 gives 8, so a debounce of 5 reports the
            // limitation with "8ms", while 0 or 1200 report an invalid value.
            if (ChipFamily == ChipFamily.QUANENO_CHIP_NYCS3X && this.IsOptionSet(OptionId.DEBOUNCE))
            {
                var debounce = this.Debounce;
                var interval = ((int)GetValue(OptionId.TIMEBASE) / 1000);
                if (debounce < 1 || debounce > 1000)
                {
                    ec.Add(optionLocations[OptionId.DEBOUNCE], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, OptionId.DEBOUNCE.QcText(), debounce + "ms");
                }
                else if (debounce < interval)
                {
                    ec.Add(optionLocations[OptionId.DEBOUNCE], QCodeErrorId.QCBPO_COMP_NY9__OPTION_DEBOUNCE_LIMITATION, interval + "ms");
                }
            }

            #endregion

            #region RANDOM
            // Random must be 0 to 255 inclusive, so a user value of 256 is reported with those
            // bounds as arguments.
            if (this.IsOptionSet(OptionId.RANDOM))
            {
                if (Random < 0 || Random > 255)
                {
                    ec.Add(optionLocations[OptionId.RANDOM], QCodeErrorId.QCBPO_COMP_NY9_OPTION_RANGE, 0, 255);
                }
            }
            #endregion

            #region INOUT MODE

            // On a body without the INTERRUPT hardware function, bidirectional direct input pins
            // in WKUP mode lead to a single warning at the IOPORT section, however many such pins
            // exist.
            if (optionValues.ContainsKey(OptionId.BODY) && !Body.Supports(HardwareFunction.INTERRUPT))
            {
                bool usedWkup = false;
                foreach (NY9TPin p in prog.IOPinMapping.DirectInputPins)
                {
                    if (p != null && p.IsBidirect && p.InputMode == PinInputMode.WKUP)
                    {
                        usedWkup = true;
                    }
                }

                if (usedWkup)
                {
                    ec.Add(prog.GetSectionLocation(SectionId.IOPORT), QCodeErrorId.QCBPO_COMP_NY9__WKUP_UNSAFE);
                }
            }

            #endregion

            #region PinInterruptType

            // Each short-debounce pin must exist on the body, and each missing one is reported at
            // its own location.
            foreach (QCode.Compiler.Model.PinModel pin in ShortDebouncePins)
            {
                if ((Body as IMicronMaskRom).Pins.FirstOrDefault(o => o.Port == pin.Name.Port && o.Feet == pin.Name.Feet) == null)
                {
                    ec.Add(pin.Location, QCodeErrorId.QCBPO_COMP_NY9__OPTION_PIN_NOT_DEFINED, pin.ToString());
                }

            }
            #endregion

            // A user-set action frame rate must lie in 20..150 inclusive.
            if (IsOptionSet(OptionId.ACTION_FRAMERATE))
            {
                if (ActionFrameRate < 20 || ActionFrameRate > 150)
                {
                    ec.Add(optionLocations[OptionId.ACTION_FRAMERATE], QCodeErrorId.QCBPO_COMP_NY9_OPTION_BODY_RANGE_ACTION_FRAMERATE);
                }
            }

            #region TOUCHKEY_FRAMRATE

            // Fast mode is read for every body, so TOUCHKEY_FASTMODE must resolve through GetValue
            // even when no frame rate was set.
            int fastMode = (int)GetValue(OptionId.TOUCHKEY_FASTMODE);
            // With fast mode Yes, Ms32 is rejected on any body and Ms8 as well on NY8B062B. With
            // No, Ms8 is rejected on any body and Ms16 as well on NY8B062B. These rules match the
            // defaults DefaultTouchkyeFrameRate produces. A mode that is neither Yes nor No is not
            // checked.
            if (this.IsOptionSet(OptionId.TOUCHKEY_FRAMERATE))
            {
                int rate = (int)GetValue(OptionId.TOUCHKEY_FRAMERATE);
                if (fastMode == (int)TouchkeyFastMode.Yes && rate == (int)TouchkeyFrameRate.Ms8 && (Quaneno.Core.ChipSeries)Body.Id == Quaneno.Core.ChipSeries.NY8B062B)
                {
                    ec.Add(optionLocations[OptionId.TOUCHKEY_FRAMERATE], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, "framerate", rate + "ms");
                }
                else if (fastMode == (int)TouchkeyFastMode.Yes && rate == (int)TouchkeyFrameRate.Ms32)
                {
                    ec.Add(optionLocations[OptionId.TOUCHKEY_FRAMERATE], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, "framerate", rate + "ms");
                }
                else if ((fastMode == (int)TouchkeyFastMode.No) && rate == (int)TouchkeyFrameRate.Ms8)
                {
                    ec.Add(optionLocations[OptionId.TOUCHKEY_FRAMERATE], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, "framerate", rate + "ms");
                }
                else if ((fastMode == (int)TouchkeyFastMode.No) && rate == (int)TouchkeyFrameRate.Ms16 && (Quaneno.Core.ChipSeries)Body.Id == Quaneno.Core.ChipSeries.NY8B062B)
                {
                    ec.Add(optionLocations[OptionId.TOUCHKEY_FRAMERATE], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, "framerate", rate + "ms");
                }
            }

            #endregion

            #region AUTOJUDGE_CALIBRATE_INTERVAL

            // Accepted values are 0, MS500, MS1000, MS2000, MS3000, and multiples of MS4000 up to
            // 60000. Any other value below MS4000 fails the last test. The message gives the
            // interval in seconds, so 6500 would appear as "6.5s".
            if (IsOptionSet(OptionId.AUTOJUDGE_CALIBRATENTERVAL))
            {

                int interval = (int)optionValues[OptionId.AUTOJUDGE_CALIBRATENTERVAL];
                switch (interval)
                {
                    case (int)TimebaseCommon.MS0:
                    case (int)TimebaseCommon.MS500:
                    case (int)TimebaseCommon.MS1000:
                    case (int)TimebaseCommon.MS2000:
                    case (int)TimebaseCommon.MS3000:
                        break;
                    default:
                        if (interval > 60000 ||
                            (interval >= TimebaseCommon.MS4000 && interval % TimebaseCommon.MS4000 != 0) ||
                            (interval < TimebaseCommon.MS4000 && interval != TimebaseCommon.MS500
                                                              && interval != TimebaseCommon.MS1000
                                                              && interval != TimebaseCommon.MS2000
                                                              && interval != TimebaseCommon.MS3000))
                        {
                            ec.Add(optionLocations[OptionId.AUTOJUDGE_CALIBRATENTERVAL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, OptionId.AUTOJUDGE_CALIBRATENTERVAL.QcText(), (float)(interval / (float)1000f) + "s");
                        }
                        break;
                }
            }
            #endregion

            #region ENFORCE_CALIBRATE_INTERVAL
            // MS1000 to MS3000 are always rejected and 0 is accepted. Other values must be
            // multiples of MS4000 up to 60000, and multiples of MS8000 above it, with no upper
            // limit.
            if (IsOptionSet(OptionId.ENFORCE_CALIBRATENTERVAL))
            {
                int interval = (int)optionValues[OptionId.ENFORCE_CALIBRATENTERVAL];
                switch (interval)
                {
                    case (int)TimebaseCommon.MS1000:
                    case (int)TimebaseCommon.MS2000:
                    case (int)TimebaseCommon.MS3000:
                        ec.Add(optionLocations[OptionId.ENFORCE_CALIBRATENTERVAL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, OptionId.ENFORCE_CALIBRATENTERVAL.QcText(), (float)(interval / (float)1000) + "s");
                        break;
                    case (int)TimebaseCommon.MS0:
                        break;
                    default:
                        if (
                               (interval <= 60000 && interval % TimebaseCommon.MS4000 != 0) ||
                               (interval > 60000 && interval % TimebaseCommon.MS8000 != 0))
                        {
                            ec.Add(optionLocations[OptionId.ENFORCE_CALIBRATENTERVAL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_INVALID_FOR_BODY, OptionId.ENFORCE_CALIBRATENTERVAL.QcText(), (float)(interval / (float)1000) + "s");
                        }
                        break;
                }
            }
            #endregion

            #region serial control

            // The mode list stays empty unless the user wrote serialcontrol. Each mode block below
            // then takes its not-referenced branch for any stray pin options.
            List<SerialControlMode> serialModes = new List<SerialControlMode>();
            if (this.IsOptionSet(OptionId.SERIALCONTROL))
            {
                serialModes = (List<SerialControlMode>)GetValue(OptionId.SERIALCONTROL);
            }

            // MFI must be the only mode and needs three pins, and when all three are given they
            // must share one port. Missing pins are reported at the serialcontrol statement, whose
            // location exists because the list is only non-empty when SERIALCONTROL is user-set.
            if (serialModes.Contains(SerialControlMode.MFI))
            {
                if (serialModes.Contains(SerialControlMode.MFI) && serialModes.Count > 1)
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_SERIALCONTROL_MORE, new object[] { });
                }

                if (!IsOptionSet(OptionId.SERIALCONTROL_PIN1))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_pin1");
                }

                if (!IsOptionSet(OptionId.SERIALCONTROL_PIN2))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_pin2");
                }

                if (!IsOptionSet(OptionId.SERIALCONTROL_PIN3))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_pin3");
                }

                PinName pin1 = null;
                PinName pin2 = null;
                PinName pin3 = null;

                if (IsOptionSet(OptionId.SERIALCONTROL_PIN1))
                {
                    pin1 = (PinName)GetValue(OptionId.SERIALCONTROL_PIN1);
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_PIN2))
                {
                    pin2 = (PinName)GetValue(OptionId.SERIALCONTROL_PIN2);
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_PIN3))
                {
                    pin3 = (PinName)GetValue(OptionId.SERIALCONTROL_PIN3);
                }


                if (pin1 != null && pin2 != null && pin3 != null && (pin1.Port != pin2.Port || pin2.Port != pin3.Port))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_PIN1], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MFI_TOGETHER);
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_PIN2], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MFI_TOGETHER);
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_PIN3], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MFI_TOGETHER);
                }
            }
            else  // no MFI
            {
                // Without MFI, each MFI pin the user set gets a not-referenced warning at its own
                // statement.
                if (IsOptionSet(OptionId.SERIALCONTROL_PIN1))
                {
                    // warning unused
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_PIN1], QCodeErrorId.QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED, "auto");
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_PIN2))
                {
                    // warning unused
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_PIN2], QCodeErrorId.QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED, "auto");
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_PIN3))
                {
                    // warning unused
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_PIN3], QCodeErrorId.QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED, "auto");
                }
            }

            // SPI needs clock, data and clock-trigger options, with the data and clock pins on the
            // same port. Without SPI, each of those options that was set is flagged as not
            // referenced.
            if (serialModes.Contains(SerialControlMode.SPI))
            {
                if (!IsOptionSet(OptionId.SERIALCONTROL_SPI_CLOCK))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_spi_clock");
                }

                if (!IsOptionSet(OptionId.SERIALCONTROL_SPI_DATA))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_spi_data");
                }

                if (!IsOptionSet(OptionId.SERIALCONTROL_SPI_COLOCKTRIGGER))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_spi_clocktrigger");
                }

                PinName dataPin = null;
                PinName clkPin = null;

                if (IsOptionSet(OptionId.SERIALCONTROL_SPI_DATA))
                {
                    dataPin = (PinName)GetValue(OptionId.SERIALCONTROL_SPI_DATA);
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_SPI_CLOCK))
                {
                    clkPin = (PinName)GetValue(OptionId.SERIALCONTROL_SPI_CLOCK);
                }

                if (dataPin != null && clkPin != null && dataPin.Port != clkPin.Port)
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_SPI_DATA], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MFI_TOGETHER);
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_SPI_CLOCK], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MFI_TOGETHER);
                }

            }
            else
            {
                if (IsOptionSet(OptionId.SERIALCONTROL_SPI_CLOCK))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_SPI_CLOCK], QCodeErrorId.QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED, "spi_like");
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_SPI_DATA))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_SPI_DATA], QCodeErrorId.QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED, "spi_like");
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_SPI_COLOCKTRIGGER))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_SPI_COLOCKTRIGGER], QCodeErrorId.QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED, "spi_like");
                }
            }

            // These checks run when NY3 is a mode or when either NY3 pin was set. Each set pin
            // must appear in the program's IO pin mapping. A missing pin is reported at the
            // serialcontrol statement when NY3 is a mode, and otherwise at the other NY3 pin's
            // statement, which the block condition then guarantees was set.
            if (serialModes.Contains(SerialControlMode.NY3) ||
                IsOptionSet(OptionId.SERIALCONTROL_NY3_CLOCK) ||
                IsOptionSet(OptionId.SERIALCONTROL_NY3_DATA))
            {
                // Pin trigger

                if (IsOptionSet(OptionId.SERIALCONTROL_NY3_CLOCK))
                {
                    PinName pin = (PinName)optionValues[OptionId.SERIALCONTROL_NY3_CLOCK];
                    if (prog.IOPinMapping.Pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet) == null)
                    {
                        ec.Add(optionLocations[OptionId.SERIALCONTROL_NY3_CLOCK], QCodeErrorId.QCBPO_COMP_NY9__OPTION_PIN_NOT_DEFINED, pin.ToString());
                    }
                }
                else
                {
                    if (serialModes.Contains(SerialControlMode.NY3))
                    {
                        ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_ny3_data");
                    }
                    else
                    {
                        ec.Add(optionLocations[OptionId.SERIALCONTROL_NY3_DATA], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_ny3_data");
                    }
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_NY3_DATA))
                {
                    PinName pin = (PinName)optionValues[OptionId.SERIALCONTROL_NY3_DATA];
                    if (prog.IOPinMapping.Pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet) == null)
                    {
                        ec.Add(optionLocations[OptionId.SERIALCONTROL_NY3_DATA], QCodeErrorId.QCBPO_COMP_NY9__OPTION_PIN_NOT_DEFINED, pin.ToString());
                    }
                }
                else
                {
                    if (serialModes.Contains(SerialControlMode.NY3))
                    {
                        ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_ny3_reset");
                    }
                    else
                    {
                        ec.Add(optionLocations[OptionId.SERIALCONTROL_NY3_CLOCK], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_ny3_reset");
                    }
                }
            }

            // IR mode needs both the data and data-busy options. Without IR, each of them that was
            // set is reported as not referenced.
            if (serialModes.Contains(SerialControlMode.IR))
            {
                if (!IsOptionSet(OptionId.SERIALCONTROL_IR_DATA))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_ir_data");
                }

                if (!IsOptionSet(OptionId.SERIALCONTROL_IR_DATABUSY))
                {
                    ec.Add(optionLocations[OptionId.SERIALCONTROL], QCodeErrorId.QCBPO_COMP_NY9_OPTION_MISSED, "serialcontrol_ir_databusy");
                }
            }
            else
            {
                if (IsOptionSet(OptionId.SERIALCONTROL_IR_DATA))
                {
                    // warning unused
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_IR_DATA], QCodeErrorId.QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED, "ir_trigger");
                }

                if (IsOptionSet(OptionId.SERIALCONTROL_IR_DATABUSY))
                {
                    // warning unused
                    ec.Add(optionLocations[OptionId.SERIALCONTROL_IR_DATABUSY], QCodeErrorId.QCBPO_COMP_NY9_SERIAL_NOT_REFERENCED, "ir_trigger");
                }
            }

            #endregion
        }
    }
}
