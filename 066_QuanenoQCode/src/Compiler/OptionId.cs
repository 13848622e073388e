/*
 * Defines every option id a QCode script can name, with each member's metadata carried as
 * attributes; the Supports extension at the end asks OptionIdManager whether an option has an
 * entry for a given body. A member without an explicit value takes the previous member's value
 * plus one, so the number behind every implicit member depends on its position. UNKNOWN and None
 * are 0, old_IR_CARRY is 1, ACTION_COMPRESSION 2 and ACTION_FRAMERATE 3. The explicit assignments
 * after NORMAL_MODE create no new options; they only add further C# names for values already
 * defined.
 */
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Options.Converters;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Options of the script. OptionIdManager reads each member's OptionAttribute (name, section,
    /// converter) and OptionValueAttributes (accepted values and defaults by chip).
    /// </summary>
    enum OptionId
    {
        /// <summary>
        /// Zero is default(OptionId), so an unassigned field or a new array element reads as
        /// UNKNOWN. None, Invalid, NONE, UNDEFINED, Undefined and Unexist all share this value and
        /// compare equal to it.
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// No option: the same value as UNKNOWN, which a failed lookup returns.
        /// </summary>
        None = UNKNOWN,

        /// <summary>
        /// IR carrier frequency under its old name "ir_carrier".
        /// </summary>
        [Option(Name = "ir_carrier", ConverterType = typeof(IrCarryConverter))]
        old_IR_CARRY,
        // Names the chip compilers (068-072) and the editor (076) use. Each option a compiler reads
        // carries its script name (Option.Name, then the other spellings as QcText), the converter of
        // its value and a value entry that accepts every body; the entry gives a default where a
        // compiler reads the value without checking that it is set. An option of the action IO,
        // QFID or PWM-IO section has an Option attribute for that section too.
        [Option(Name = "ActionCompression", ConverterType = typeof(OptionSwitchConverter))]
        [Option(Name = "ActionCompression", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.ACTION_IO)]
        [QcText("ActionCompression"), QcText("Action_Compression")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.ENABLE)]
        ACTION_COMPRESSION,
        /// <summary>
        /// Value 3. ACTION_FRAME_RATE, ActionFrameRate, OPTION_ACTIONFRAMERATE_ and
        /// QCODE_OPTION_ID_AIO_ACTION_FRAME_RATE below are the same value under other C# names. The
        /// three QcText entries cover the script spellings with and without underscores. The
        /// default is 80, while FRAMERATE records none.
        /// </summary>
        [Option(Name = "Action_FrameRate", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "Action_FrameRate", ConverterType = typeof(IntegerConverter), Section = SectionId.ACTION_IO)]
        [QcText("Action_FrameRate"), QcText("ActionFrameRate"), QcText("Action_Frame_Rate")]
        [OptionValue(true, DefaultValue = 80)]
        ACTION_FRAMERATE,
        /// <summary>
        /// Value 4. From here on, most members follow one pattern: Option.Name, the single QcText
        /// and the member name are the same string, StringConverter is the converter, and no
        /// default is recorded.
        /// </summary>
        [Option(Name = "ACTION_TIMER", ConverterType = typeof(StringConverter))]
        [QcText("ACTION_TIMER")]
        [OptionValue(true)]
        ACTION_TIMER,
        /// <summary>
        /// ADC_HOLD_VALUE, ADC_LEVEL and ADC_SHIFT_RIGHT_BIT (values 5 to 7) record no
        /// DefaultValue, so these attributes supply no value for them when a script leaves them
        /// out.
        /// </summary>
        [Option(Name = "ADC_HOLD_VALUE", ConverterType = typeof(StringConverter))]
        [QcText("ADC_HOLD_VALUE")]
        [OptionValue(true)]
        ADC_HOLD_VALUE,
        [Option(Name = "ADC_LEVEL", ConverterType = typeof(StringConverter))]
        [QcText("ADC_LEVEL")]
        [OptionValue(true)]
        ADC_LEVEL,
        [Option(Name = "ADC_SHIFT_RIGHT_BIT", ConverterType = typeof(StringConverter))]
        [QcText("ADC_SHIFT_RIGHT_BIT")]
        [OptionValue(true)]
        ADC_SHIFT_RIGHT_BIT,
        /// <summary>
        /// Carries no attribute at all, so there is no script name, converter or value entry to
        /// read for it. It still holds value 8, and deleting it would renumber ANALOG_TRIM (9) and
        /// every implicit member after it.
        /// </summary>
        AFCVref,
        [Option(Name = "ANALOG_TRIM", ConverterType = typeof(StringConverter))]
        [QcText("ANALOG_TRIM")]
        [OptionValue(true)]
        ANALOG_TRIM,
        /// <summary>
        /// Value 10, an integer option with default 0. The member name already matches the
        /// mixed-case script name, so no alias is defined for it.
        /// </summary>
        [Option(Name = "AnalogInput", ConverterType = typeof(IntegerConverter))]
        [QcText("AnalogInput")]
        [OptionValue(true, DefaultValue = 0)]
        AnalogInput,
        /// <summary>
        /// Value 11. Uses BoolSwitchConverter with a plain bool default of false rather than an
        /// OptionSwitch value, as OPTION_RAMP does with true. The alias oid_AutoRamp below refers
        /// to this member.
        /// </summary>
        [Option(Name = "AUTO_RAMP", ConverterType = typeof(BoolSwitchConverter))]
        [QcText("AUTO_RAMP")]
        [OptionValue(true, DefaultValue = false)]
        AUTO_RAMP,
        [Option(Name = "AUTO_STANDBY", ConverterType = typeof(StringConverter))]
        [QcText("AUTO_STANDBY")]
        [OptionValue(true)]
        AUTO_STANDBY,
        /// <summary>
        /// Value 13. Shares NY9TCalibrationTimeConverter and the default -1 with
        /// ENFORCE_CALIBRATENTERVAL. The member name differs from the script name
        /// AutoJudge_CalibrateInterval, so Enum.Parse on the script text finds nothing and the
        /// mapping has to come from the attributes.
        /// </summary>
        [Option(Name = "AutoJudge_CalibrateInterval", ConverterType = typeof(NY9TCalibrationTimeConverter))]
        [QcText("AutoJudge_CalibrateInterval")]
        [OptionValue(true, DefaultValue = -1)]
        AUTOJUDGE_CALIBRATENTERVAL,
        /// <summary>
        /// Unattributed like AFCVref and holding value 14; it exists only as a name and a number.
        /// </summary>
        AutoLadtMode,
        [Option(Name = "AvoidPwmFrameRateChange", ConverterType = typeof(StringConverter))]
        [QcText("AvoidPwmFrameRateChange")]
        [OptionValue(true)]
        AvoidPwmFrameRateChange,
        /// <summary>
        /// BANK_LOAD, Baud and BIT_DATA_LENGTH (values 16 to 18) follow the plain StringConverter
        /// pattern, with no default and no alias.
        /// </summary>
        [Option(Name = "BANK_LOAD", ConverterType = typeof(StringConverter))]
        [QcText("BANK_LOAD")]
        [OptionValue(true)]
        BANK_LOAD,
        [Option(Name = "Baud", ConverterType = typeof(StringConverter))]
        [QcText("Baud")]
        [OptionValue(true)]
        Baud,
        [Option(Name = "BIT_DATA_LENGTH", ConverterType = typeof(StringConverter))]
        [QcText("BIT_DATA_LENGTH")]
        [OptionValue(true)]
        BIT_DATA_LENGTH,
        /// <summary>
        /// Value 19 and the only member marked IsMandatory. Its script name is ICBody with Body as
        /// a second spelling, and the aliases Body and OPTION_BODY below equal it. Chip and
        /// MaskCode name the same BodyOptionConverter but are separate ids.
        /// </summary>
        [Option(Name = "ICBody", ConverterType = typeof(BodyOptionConverter), IsMandatory = true)]
        [QcText("ICBody"), QcText("Body")]
        [OptionValue(true)]
        BODY,
        /// <summary>
        /// Reads through IrModeConverter, the converter type also named by ECOSWITCH, IoOutDy,
        /// IR_FORMAT, IR_RX, IR_TYPE, IrArmbios, IrDatUsed, irr, MULTI, OPTION_IRMODE, OTHER_IR and
        /// SerialDevice. None of these is an alias of another; each has its own value.
        /// </summary>
        [Option(Name = "BrainChip", ConverterType = typeof(IrModeConverter))]
        [QcText("BrainChip")]
        [OptionValue(true)]
        BrainChip,
        [Option(Name = "BYTE_LOAD_CYCLE", ConverterType = typeof(StringConverter))]
        [QcText("BYTE_LOAD_CYCLE")]
        [OptionValue(true)]
        BYTE_LOAD_CYCLE,
        /// <summary>
        /// Value 22, with IntegerConverter and no default, while BYTE_LOAD_CYCLE (21) beside it
        /// uses StringConverter. The two are unrelated ids.
        /// </summary>
        [Option(Name = "BYTE_LOAD_SIZE", ConverterType = typeof(IntegerConverter))]
        [QcText("BYTE_LOAD_SIZE")]
        [OptionValue(true)]
        BYTE_LOAD_SIZE,
        /// <summary>
        /// Value 23. One of the separate ids read through IrCarryConverter, together with
        /// old_IR_CARRY, IR_Carry1, IR_CarryLogic, IrCarrier, Ircarriercarryfreq, IrCarry,
        /// IrCarryInFreq, OPTION_IRACTIVE and OptionsIrCarrierCarry. Of these, only OPTION_IRACTIVE
        /// records a default.
        /// </summary>
        [Option(Name = "CarryFreq", ConverterType = typeof(IrCarryConverter))]
        [QcText("CarryFreq")]
        [OptionValue(true)]
        CarryFreq,
        [Option(Name = "Cgrom23M", ConverterType = typeof(StringConverter))]
        [QcText("Cgrom23M")]
        [OptionValue(true)]
        Cgrom23M,
        /// <summary>
        /// Value 25. Names the same BodyOptionConverter as BODY, but it is a separate id that is
        /// neither mandatory nor aliased.
        /// </summary>
        [Option(Name = "Chip", ConverterType = typeof(BodyOptionConverter))]
        [QcText("Chip")]
        [OptionValue(true)]
        Chip,
        /// <summary>
        /// Uses OscModeConverter, as do OSC, OSC_MODE, Oscillator and OscillatorMode; all five are
        /// distinct values.
        /// </summary>
        [Option(Name = "CHIPLET", ConverterType = typeof(OscModeConverter))]
        [QcText("CHIPLET")]
        [OptionValue(true)]
        CHIPLET,
        /// <summary>
        /// Value 27, script name Client. The aliases Client and OPTION_CLIENT give it two more C#
        /// names with the same value.
        /// </summary>
        [Option(Name = "Client", ConverterType = typeof(StringConverter))]
        [QcText("Client")]
        [OptionValue(true)]
        CLIENT,
        [Option(Name = "ClientVersion", ConverterType = typeof(StringConverter))]
        [QcText("ClientVersion")]
        [OptionValue(true)]
        ClientVersion,
        /// <summary>
        /// Value 29. The default SystemClock.CLOCK_4MHZ is written fully qualified because, inside
        /// these attributes, a bare name is looked up among this enum's members first, and names
        /// such as IR, ResetMode, VoiceOutput or LvdSelect are members as well as types. Aliases
        /// Clock and OPTION_CLOCK equal 29.
        /// </summary>
        [Option(Name = "Clock", ConverterType = typeof(SystemClockConverter))]
        [QcText("Clock")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.SystemClock.CLOCK_4MHZ)]
        CLOCK,
        [Option(Name = "CLOCK_CORRECT", ConverterType = typeof(StringConverter))]
        [QcText("CLOCK_CORRECT")]
        [OptionValue(true)]
        CLOCK_CORRECT,
        /// <summary>
        /// Value 31, with no attributes, like CodeExportMode (34) a little further down.
        /// </summary>
        ClockLatch,
        /// <summary>
        /// Value 32. OptionValueConverter over ClockTimeBase2, which is a different type from the
        /// ClockTimeBase default of TIMEBASE. Because this member is named ClockTimeBase, TIMEBASE
        /// has to qualify that type name.
        /// </summary>
        [Option(Name = "ClockTimeBase", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.ClockTimeBase2>))]
        [QcText("ClockTimeBase")]
        [OptionValue(true)]
        ClockTimeBase,
        [Option(Name = "CmdMI", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("CmdMI")]
        [OptionValue(true)]
        CmdMI,
        CodeExportMode,
        [Option(Name = "COMMENT", ConverterType = typeof(StringConverter))]
        [QcText("COMMENT")]
        [OptionValue(true)]
        COMMENT,
        /// <summary>
        /// COMPARATOR (36) and COMPARATOR_MODE (37) both use OptionSwitchConverter with no default,
        /// and they are separate ids.
        /// </summary>
        [Option(Name = "COMPARATOR", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("COMPARATOR")]
        [OptionValue(true)]
        COMPARATOR,
        [Option(Name = "COMPARATOR_MODE", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("COMPARATOR_MODE")]
        [OptionValue(true)]
        COMPARATOR_MODE,
        [Option(Name = "ComparatorIndex", ConverterType = typeof(StringConverter))]
        [QcText("ComparatorIndex")]
        [OptionValue(true)]
        ComparatorIndex,
        /// <summary>
        /// Value 39. Carries an ACTION_IO-scoped attribute just as ACTION_COMPRESSION does, but it
        /// is a different id and records no default, where ACTION_COMPRESSION has ENABLE. Alias
        /// Compression.
        /// </summary>
        [Option(Name = "Compression", ConverterType = typeof(OptionSwitchConverter))]
        [Option(Name = "Compression", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.ACTION_IO)]
        [QcText("Compression")]
        [OptionValue(true)]
        COMPRESSION,
        /// <summary>
        /// Value 40, an integer option defaulting to 0, with no alias.
        /// </summary>
        [Option(Name = "Core", ConverterType = typeof(IntegerConverter))]
        [QcText("Core")]
        [OptionValue(true, DefaultValue = 0)]
        Core,
        [Option(Name = "CPU_MT", ConverterType = typeof(StringConverter))]
        [QcText("CPU_MT")]
        [OptionValue(true)]
        CPU_MT,
        [Option(Name = "CustomSyscode", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("CustomSyscode")]
        [OptionValue(true)]
        CustomSyscode,
        [Option(Name = "D", ConverterType = typeof(IntegerConverter))]
        [QcText("D")]
        [OptionValue(true)]
        D,
        /// <summary>
        /// Value 44, default 16 through DebounceTimeConverter, the same default as DKeyDebounceTime
        /// and MATRIX_DEBOUNCE. DebounceTime, DIRECT_DEBOUNCE_TIME, DirectDebounce,
        /// DirectKeyDebounceTime, LvdDebounceTime, MATRIX_DEBOUNCE_TIME and QOP_LVD_DEBOUNCE name
        /// the same converter without a default. Aliases Debounce and OPTION_DEBOUNCE.
        /// </summary>
        [Option(Name = "Debounce", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("Debounce")]
        [OptionValue(true, DefaultValue = 16)]
        DEBOUNCE,
        /// <summary>
        /// Value 45, a separate id from DEBOUNCE. The alias oid_DebounceTime points here, not at
        /// DEBOUNCE.
        /// </summary>
        [Option(Name = "DebounceTime", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("DebounceTime")]
        [OptionValue(true)]
        DebounceTime,
        [Option(Name = "DedicatedPin_NewSpiSelect", ConverterType = typeof(StringConverter))]
        [QcText("DedicatedPin_NewSpiSelect")]
        [OptionValue(true)]
        DedicatedPin_NewSpiSelect,
        /// <summary>
        /// SerialControlModeConverter, also named by OPTION_SCSBIT, QOP_SERIAL_OUT, SC_CTRL,
        /// SERIAL_CONTROL, SERIAL_CONTROL_MODE and SERIAL_MODE.
        /// </summary>
        [Option(Name = "DedicatedPin_SerialControl", ConverterType = typeof(SerialControlModeConverter))]
        [QcText("DedicatedPin_SerialControl")]
        [OptionValue(true)]
        DedicatedPin_SerialControl,
        /// <summary>
        /// The two DedicatedPin_SerialControl pin ids use PinConverter, whereas
        /// DirectKey_LowTrigger and the short-debounce ids use PinsConverter.
        /// </summary>
        [Option(Name = "DedicatedPin_SerialControlIrData", ConverterType = typeof(PinConverter))]
        [QcText("DedicatedPin_SerialControlIrData")]
        [OptionValue(true)]
        DedicatedPin_SerialControlIrData,
        [Option(Name = "DedicatedPin_SerialControlSpiClock", ConverterType = typeof(PinConverter))]
        [QcText("DedicatedPin_SerialControlSpiClock")]
        [OptionValue(true)]
        DedicatedPin_SerialControlSpiClock,
        /// <summary>
        /// One of four separate integer ids with ramp-down delay in their names, together with
        /// QOP_RAMP_DOWN_DELAY, RAMP_DOWN_DELAY_TIME and RAMPDNDELAY. None aliases another and none
        /// has a default.
        /// </summary>
        [Option(Name = "DELEY_TO_A_RAMP_DOWN", ConverterType = typeof(IntegerConverter))]
        [QcText("DELEY_TO_A_RAMP_DOWN")]
        [OptionValue(true)]
        DELEY_TO_A_RAMP_DOWN,
        /// <summary>
        /// The alias oid_DirectDebounceTime refers to this member.
        /// </summary>
        [Option(Name = "DIRECT_DEBOUNCE_TIME", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("DIRECT_DEBOUNCE_TIME")]
        [OptionValue(true)]
        DIRECT_DEBOUNCE_TIME,
        /// <summary>
        /// DIRECT_POT_LB, MATRIX_POT_LB and POT_LB_ALL carry no attributes.
        /// </summary>
        DIRECT_POT_LB,
        [Option(Name = "DirectDebounce", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("DirectDebounce")]
        [OptionValue(true)]
        DirectDebounce,
        /// <summary>
        /// PinsConverter, also named by KeyDbDisabledPin, OPTION_SHORTDEBOUNCEPINS,
        /// QOP_DIRECT_INPUT_SHORT_DEBOUNCE, SHORT_DEBOUNCE_INPUT_PINS, SHORT_DEBOUNCE_PIN and
        /// shortDeboundPin.
        /// </summary>
        [Option(Name = "DirectKey_LowTrigger", ConverterType = typeof(PinsConverter))]
        [QcText("DirectKey_LowTrigger")]
        [OptionValue(true)]
        DirectKey_LowTrigger,
        [Option(Name = "DirectKeyDebounceTime", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("DirectKeyDebounceTime")]
        [OptionValue(true)]
        DirectKeyDebounceTime,
        /// <summary>
        /// DirectPowerOnTrigger uses OptionSwitchConverter, while DirectPowerTrigger beside it uses
        /// StringConverter. They are separate ids, as are MatrixPowerOnTrigger and
        /// MatrixPowerTrigger.
        /// </summary>
        [Option(Name = "DirectPowerOnTrigger", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("DirectPowerOnTrigger")]
        [OptionValue(true)]
        DirectPowerOnTrigger,
        [Option(Name = "DirectPowerTrigger", ConverterType = typeof(StringConverter))]
        [QcText("DirectPowerTrigger")]
        [OptionValue(true)]
        DirectPowerTrigger,
        /// <summary>
        /// PushPullGainConverter without a default, whereas PushPullGain records GAIN_MAX.
        /// </summary>
        [Option(Name = "DirectPushPullGain", ConverterType = typeof(PushPullGainConverter))]
        [QcText("DirectPushPullGain")]
        [OptionValue(true)]
        DirectPushPullGain,
        /// <summary>
        /// dkey_DirectKeyPot and DKeyPOT are separate switch ids, and oid_DirectKeyPOT is a third
        /// one with a Disable default.
        /// </summary>
        [Option(Name = "dkey_DirectKeyPot", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("dkey_DirectKeyPot")]
        [OptionValue(true)]
        dkey_DirectKeyPot,
        /// <summary>
        /// Default 16, like DEBOUNCE and MATRIX_DEBOUNCE.
        /// </summary>
        [Option(Name = "DKeyDebounceTime", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("DKeyDebounceTime")]
        [OptionValue(true, DefaultValue = 16)]
        DKeyDebounceTime,
        [Option(Name = "DKeyPOT", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("DKeyPOT")]
        [OptionValue(true)]
        DKeyPOT,
        [Option(Name = "DRV_SCAN_COND", ConverterType = typeof(StringConverter))]
        [QcText("DRV_SCAN_COND")]
        [OptionValue(true)]
        DRV_SCAN_COND,
        /// <summary>
        /// Carries no attributes, as do Suart and SuartBaudRate.
        /// </summary>
        Duart,
        /// <summary>
        /// DYNAMIC_RANGE_IN and DYNAMIC_RANGE_OUT are separate integer ids without defaults.
        /// </summary>
        [Option(Name = "DYNAMIC_RANGE_IN", ConverterType = typeof(IntegerConverter))]
        [QcText("DYNAMIC_RANGE_IN")]
        [OptionValue(true)]
        DYNAMIC_RANGE_IN,
        [Option(Name = "DYNAMIC_RANGE_OUT", ConverterType = typeof(IntegerConverter))]
        [QcText("DYNAMIC_RANGE_OUT")]
        [OptionValue(true)]
        DYNAMIC_RANGE_OUT,
        [Option(Name = "ECOSWITCH", ConverterType = typeof(IrModeConverter))]
        [QcText("ECOSWITCH")]
        [OptionValue(true)]
        ECOSWITCH,
        /// <summary>
        /// ENABLE_SPIOUT is a switch id. The string ids oid_SpiOutEnabled and oid_SpiOut2PinIndex
        /// are separate from it.
        /// </summary>
        [Option(Name = "ENABLE_SPIOUT", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("ENABLE_SPIOUT")]
        [OptionValue(true)]
        ENABLE_SPIOUT,
        [Option(Name = "ENABLE_TONE_OPTION", ConverterType = typeof(StringConverter))]
        [QcText("ENABLE_TONE_OPTION")]
        [OptionValue(true)]
        ENABLE_TONE_OPTION,
        [Option(Name = "EnablePseudoPwmOutput", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("EnablePseudoPwmOutput")]
        [OptionValue(true)]
        EnablePseudoPwmOutput,
        /// <summary>
        /// EnableUart uses StringConverter and is separate from the UartModeConverter ids Uart,
        /// UART_CONFIG and UART_MODE.
        /// </summary>
        [Option(Name = "EnableUart", ConverterType = typeof(StringConverter))]
        [QcText("EnableUart")]
        [OptionValue(true)]
        EnableUart,
        /// <summary>
        /// Shares the converter and the default -1 with AUTOJUDGE_CALIBRATENTERVAL.
        /// </summary>
        [Option(Name = "Enforce_CalibrateInterval", ConverterType = typeof(NY9TCalibrationTimeConverter))]
        [QcText("Enforce_CalibrateInterval")]
        [OptionValue(true, DefaultValue = -1)]
        ENFORCE_CALIBRATENTERVAL,
        [Option(Name = "Ep24cxxBelowT100", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("Ep24cxxBelowT100")]
        [OptionValue(true)]
        Ep24cxxBelowT100,
        [Option(Name = "F8", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("F8")]
        [OptionValue(true)]
        F8,
        [Option(Name = "FAKE_OUT_V26", ConverterType = typeof(StringConverter))]
        [QcText("FAKE_OUT_V26")]
        [OptionValue(true)]
        FAKE_OUT_V26,
        [Option(Name = "FD", ConverterType = typeof(FdConverter))]
        [QcText("FD")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.Fd.NOT_SET)]
        FD,
        /// <summary>
        /// Filter_XTALI_InputPin and Filter_XTALO_InputPin use PinConverter with no default.
        /// </summary>
        [Option(Name = "Filter_XTALI_InputPin", ConverterType = typeof(PinConverter))]
        [QcText("Filter_XTALI_InputPin")]
        [OptionValue(true)]
        Filter_XTALI_InputPin,
        [Option(Name = "Filter_XTALO_InputPin", ConverterType = typeof(PinConverter))]
        [QcText("Filter_XTALO_InputPin")]
        [OptionValue(true)]
        Filter_XTALO_InputPin,
        /// <summary>
        /// FIRMWARE_QFID is a plain string id and lacks the QFID-scoped attribute that the QFID_
        /// options carry.
        /// </summary>
        [Option(Name = "FIRMWARE_QFID", ConverterType = typeof(StringConverter))]
        [QcText("FIRMWARE_QFID")]
        [OptionValue(true)]
        FIRMWARE_QFID,
        [Option(Name = "FIRMWARE_RFC", ConverterType = typeof(StringConverter))]
        [QcText("FIRMWARE_RFC")]
        [OptionValue(true)]
        FIRMWARE_RFC,
        [Option(Name = "FixedRandomPage", ConverterType = typeof(IntegerConverter))]
        [QcText("FixedRandomPage")]
        [OptionValue(true)]
        FixedRandomPage,
        /// <summary>
        /// ForceCalibrate is a switch id, unrelated in value to the two calibrate-interval ids.
        /// </summary>
        [Option(Name = "ForceCalibrate", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("ForceCalibrate")]
        [OptionValue(true)]
        ForceCalibrate,
        /// <summary>
        /// A separate id from ACTION_FRAMERATE. It also has an ACTION_IO-scoped attribute but no
        /// default. The aliases FRAME_RATE, FrameRate and OPTION_FRAMERATE point here, while
        /// ActionFrameRate points to ACTION_FRAMERATE.
        /// </summary>
        [Option(Name = "FrameRate", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "FrameRate", ConverterType = typeof(IntegerConverter), Section = SectionId.ACTION_IO)]
        [QcText("FrameRate"), QcText("Frame_Rate")]
        [OptionValue(true)]
        FRAMERATE,
        [Option(Name = "ft2_ChOut_Ch2", ConverterType = typeof(StringConverter))]
        [QcText("ft2_ChOut_Ch2")]
        [OptionValue(true)]
        ft2_ChOut_Ch2,
        /// <summary>
        /// Names the same converter type as INTERRUPT_SERVICE, OptionValueConverter over
        /// InterruptService, but it is a separate id with no default.
        /// </summary>
        [Option(Name = "ft2_QIO_INT", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.InterruptService>))]
        [QcText("ft2_QIO_INT")]
        [OptionValue(true)]
        ft2_QIO_INT,
        /// <summary>
        /// Integer with default 0.
        /// </summary>
        [Option(Name = "GAP_TIME", ConverterType = typeof(IntegerConverter))]
        [QcText("GAP_TIME")]
        [OptionValue(true, DefaultValue = 0)]
        GAP_TIME,
        /// <summary>
        /// The two GPIO_FOR_IO_EXPANDER ids are plain string ids and do not carry the IO_EXPANDER
        /// section attribute.
        /// </summary>
        [Option(Name = "GPIO_FOR_IO_EXPANDER_MARTIX_KEY_OUTPUT", ConverterType = typeof(StringConverter))]
        [QcText("GPIO_FOR_IO_EXPANDER_MARTIX_KEY_OUTPUT")]
        [OptionValue(true)]
        GPIO_FOR_IO_EXPANDER_MARTIX_KEY_OUTPUT,
        [Option(Name = "GPIO_FOR_IO_EXPANDER_MARTIX_KEY_OUTPUT_1", ConverterType = typeof(StringConverter))]
        [QcText("GPIO_FOR_IO_EXPANDER_MARTIX_KEY_OUTPUT_1")]
        [OptionValue(true)]
        GPIO_FOR_IO_EXPANDER_MARTIX_KEY_OUTPUT_1,
        [Option(Name = "GuiServerName", ConverterType = typeof(StringConverter))]
        [QcText("GuiServerName")]
        [OptionValue(true)]
        GuiServerName,
        /// <summary>
        /// HardDebounce through HardwarePwm2 all name StringConverter and record no default; none
        /// of them has an alias.
        /// </summary>
        [Option(Name = "HardDebounce", ConverterType = typeof(StringConverter))]
        [QcText("HardDebounce")]
        [OptionValue(true)]
        HardDebounce,
        [Option(Name = "HARDWARE_ADC_MODE", ConverterType = typeof(StringConverter))]
        [QcText("HARDWARE_ADC_MODE")]
        [OptionValue(true)]
        HARDWARE_ADC_MODE,
        [Option(Name = "HardwareBeep", ConverterType = typeof(StringConverter))]
        [QcText("HardwareBeep")]
        [OptionValue(true)]
        HardwareBeep,
        [Option(Name = "HardwareBoost", ConverterType = typeof(StringConverter))]
        [QcText("HardwareBoost")]
        [OptionValue(true)]
        HardwareBoost,
        [Option(Name = "HardwareDualMode", ConverterType = typeof(StringConverter))]
        [QcText("HardwareDualMode")]
        [OptionValue(true)]
        HardwareDualMode,
        [Option(Name = "HardwareMidChannel", ConverterType = typeof(StringConverter))]
        [QcText("HardwareMidChannel")]
        [OptionValue(true)]
        HardwareMidChannel,
        [Option(Name = "HardwareMidData", ConverterType = typeof(StringConverter))]
        [QcText("HardwareMidData")]
        [OptionValue(true)]
        HardwareMidData,
        [Option(Name = "HardwareMidi", ConverterType = typeof(StringConverter))]
        [QcText("HardwareMidi")]
        [OptionValue(true)]
        HardwareMidi,
        [Option(Name = "HardwareMute1", ConverterType = typeof(StringConverter))]
        [QcText("HardwareMute1")]
        [OptionValue(true)]
        HardwareMute1,
        [Option(Name = "HardwareMute2", ConverterType = typeof(StringConverter))]
        [QcText("HardwareMute2")]
        [OptionValue(true)]
        HardwareMute2,
        [Option(Name = "HardwareMute3", ConverterType = typeof(StringConverter))]
        [QcText("HardwareMute3")]
        [OptionValue(true)]
        HardwareMute3,
        [Option(Name = "HardwarePwm1", ConverterType = typeof(StringConverter))]
        [QcText("HardwarePwm1")]
        [OptionValue(true)]
        HardwarePwm1,
        [Option(Name = "HardwarePwm2", ConverterType = typeof(StringConverter))]
        [QcText("HardwarePwm2")]
        [OptionValue(true)]
        HardwarePwm2,
        /// <summary>
        /// HELPCODE and HXT_FREQUENCY are plain string ids.
        /// </summary>
        [Option(Name = "HELPCODE", ConverterType = typeof(StringConverter))]
        [QcText("HELPCODE")]
        [OptionValue(true)]
        HELPCODE,
        [Option(Name = "HXT_FREQUENCY", ConverterType = typeof(StringConverter))]
        [QcText("HXT_FREQUENCY")]
        [OptionValue(true)]
        HXT_FREQUENCY,
        /// <summary>
        /// The default I2cMode.DISABLE is qualified because I2cMode is also an alias member further
        /// down. The QcText entry I2cMode and that alias give the same spelling to scripts and to
        /// C# code.
        /// </summary>
        [Option(Name = "I2C_MODE", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.Compiler.I2cMode>))]
        [QcText("I2C_MODE"), QcText("I2cMode")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.Compiler.I2cMode.DISABLE)]
        I2C_MODE,
        /// <summary>
        /// I2cSclAddr and I2cSclPin are two separate PinConverter ids, as are I2cSdaAddr and
        /// I2cSdaPin.
        /// </summary>
        [Option(Name = "I2cSclAddr", ConverterType = typeof(PinConverter))]
        [QcText("I2cSclAddr")]
        [OptionValue(true)]
        I2cSclAddr,
        [Option(Name = "I2cSclPin", ConverterType = typeof(PinConverter))]
        [QcText("I2cSclPin")]
        [OptionValue(true)]
        I2cSclPin,
        [Option(Name = "I2cSdaAddr", ConverterType = typeof(PinConverter))]
        [QcText("I2cSdaAddr")]
        [OptionValue(true)]
        I2cSdaAddr,
        [Option(Name = "I2cSdaPin", ConverterType = typeof(PinConverter))]
        [QcText("I2cSdaPin")]
        [OptionValue(true)]
        I2cSdaPin,
        /// <summary>
        /// I2cSlaveAddr and I2cSlaveAddress are separate integer ids, so each spelling maps to its
        /// own id.
        /// </summary>
        [Option(Name = "I2cSlaveAddr", ConverterType = typeof(IntegerConverter))]
        [QcText("I2cSlaveAddr")]
        [OptionValue(true)]
        I2cSlaveAddr,
        [Option(Name = "I2cSlaveAddress", ConverterType = typeof(IntegerConverter))]
        [QcText("I2cSlaveAddress")]
        [OptionValue(true)]
        I2cSlaveAddress,
        [Option(Name = "IC_CLIENT_NAME", ConverterType = typeof(StringConverter))]
        [QcText("IC_CLIENT_NAME")]
        [OptionValue(true)]
        IC_CLIENT_NAME,
        /// <summary>
        /// IK_IRRX and IK_P76 are plain string ids.
        /// </summary>
        [Option(Name = "IK_IRRX", ConverterType = typeof(StringConverter))]
        [QcText("IK_IRRX")]
        [OptionValue(true)]
        IK_IRRX,
        [Option(Name = "IK_P76", ConverterType = typeof(StringConverter))]
        [QcText("IK_P76")]
        [OptionValue(true)]
        IK_P76,
        /// <summary>
        /// The three INPUT debounce ids use StringConverter rather than DebounceTimeConverter.
        /// </summary>
        [Option(Name = "INPUT00_DEBOUNCE", ConverterType = typeof(StringConverter))]
        [QcText("INPUT00_DEBOUNCE")]
        [OptionValue(true)]
        INPUT00_DEBOUNCE,
        [Option(Name = "INPUT16_DEBOUNCE", ConverterType = typeof(StringConverter))]
        [QcText("INPUT16_DEBOUNCE")]
        [OptionValue(true)]
        INPUT16_DEBOUNCE,
        [Option(Name = "INPUT_8_15_DEBOUNCE", ConverterType = typeof(StringConverter))]
        [QcText("INPUT_8_15_DEBOUNCE")]
        [OptionValue(true)]
        INPUT_8_15_DEBOUNCE,
        /// <summary>
        /// The three InputPin_ProtocolTest ids use PinConverter, as does
        /// OutputPin_ProtocolTestMidiData.
        /// </summary>
        [Option(Name = "InputPin_ProtocolTestI2cClock", ConverterType = typeof(PinConverter))]
        [QcText("InputPin_ProtocolTestI2cClock")]
        [OptionValue(true)]
        InputPin_ProtocolTestI2cClock,
        [Option(Name = "InputPin_ProtocolTestI2cData", ConverterType = typeof(PinConverter))]
        [QcText("InputPin_ProtocolTestI2cData")]
        [OptionValue(true)]
        InputPin_ProtocolTestI2cData,
        [Option(Name = "InputPin_ProtocolTestUartData", ConverterType = typeof(PinConverter))]
        [QcText("InputPin_ProtocolTestUartData")]
        [OptionValue(true)]
        InputPin_ProtocolTestUartData,
        [Option(Name = "InterKeyDelay", ConverterType = typeof(IntegerConverter))]
        [QcText("InterKeyDelay")]
        [OptionValue(true, DefaultValue = 0)]
        InterKeyDelay,
        /// <summary>
        /// INTERRUPT_CHECK_METHOD is a string id, separate from INTERRUPT_SERVICE.
        /// </summary>
        [Option(Name = "INTERRUPT_CHECK_METHOD", ConverterType = typeof(StringConverter))]
        [QcText("INTERRUPT_CHECK_METHOD")]
        [OptionValue(true)]
        INTERRUPT_CHECK_METHOD,
        /// <summary>
        /// The default InterruptService.Interrupt is qualified because InterruptService is also an
        /// alias member. Aliases InterruptService and OPTION_INTERRUPTSERVICE, with
        /// Interrupt_Service as an extra QcText spelling.
        /// </summary>
        [Option(Name = "InterruptService", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.InterruptService>))]
        [QcText("InterruptService"), QcText("Interrupt_Service")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.InterruptService.Interrupt)]
        INTERRUPT_SERVICE,
        /// <summary>
        /// The IO_EXPANDER_ options carry only the IO_EXPANDER-scoped Option attribute. Unlike the
        /// action IO and QFID options, they have no attribute without a Section.
        /// </summary>
        [Option(Name = "IO_EXPANDER_DERECT_DEBOUNCE_TIME_MS", ConverterType = typeof(IntegerConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_DERECT_DEBOUNCE_TIME_MS")]
        [OptionValue(true)]
        IO_EXPANDER_DERECT_DEBOUNCE_TIME_MS,
        /// <summary>
        /// IO_EXPANDER_EXP0 to IO_EXPANDER_EXP3 are four switch ids, all scoped to the IO expander
        /// section and without defaults.
        /// </summary>
        [Option(Name = "IO_EXPANDER_EXP0", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_EXP0")]
        [OptionValue(true)]
        IO_EXPANDER_EXP0,
        [Option(Name = "IO_EXPANDER_EXP1", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_EXP1")]
        [OptionValue(true)]
        IO_EXPANDER_EXP1,
        [Option(Name = "IO_EXPANDER_EXP2", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_EXP2")]
        [OptionValue(true)]
        IO_EXPANDER_EXP2,
        [Option(Name = "IO_EXPANDER_EXP3", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_EXP3")]
        [OptionValue(true)]
        IO_EXPANDER_EXP3,
        /// <summary>
        /// IO_EXPANDER_IRQ0 to IO_EXPANDER_IRQ3 follow the same switch pattern as the EXP ids.
        /// </summary>
        [Option(Name = "IO_EXPANDER_IRQ0", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_IRQ0")]
        [OptionValue(true)]
        IO_EXPANDER_IRQ0,
        [Option(Name = "IO_EXPANDER_IRQ1", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_IRQ1")]
        [OptionValue(true)]
        IO_EXPANDER_IRQ1,
        [Option(Name = "IO_EXPANDER_IRQ2", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_IRQ2")]
        [OptionValue(true)]
        IO_EXPANDER_IRQ2,
        [Option(Name = "IO_EXPANDER_IRQ3", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_IRQ3")]
        [OptionValue(true)]
        IO_EXPANDER_IRQ3,
        /// <summary>
        /// IO_EXPANDER_SCL and IO_EXPANDER_SDA are the two PinConverter ids scoped to this section.
        /// </summary>
        [Option(Name = "IO_EXPANDER_SCL", ConverterType = typeof(PinConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_SCL")]
        [OptionValue(true)]
        IO_EXPANDER_SCL,
        [Option(Name = "IO_EXPANDER_SDA", ConverterType = typeof(PinConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_SDA")]
        [OptionValue(true)]
        IO_EXPANDER_SDA,
        /// <summary>
        /// IO_EXPANDER_SLAVE0 to IO_EXPANDER_SLAVE3 are integer ids scoped to the IO expander
        /// section.
        /// </summary>
        [Option(Name = "IO_EXPANDER_SLAVE0", ConverterType = typeof(IntegerConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_SLAVE0")]
        [OptionValue(true)]
        IO_EXPANDER_SLAVE0,
        [Option(Name = "IO_EXPANDER_SLAVE1", ConverterType = typeof(IntegerConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_SLAVE1")]
        [OptionValue(true)]
        IO_EXPANDER_SLAVE1,
        [Option(Name = "IO_EXPANDER_SLAVE2", ConverterType = typeof(IntegerConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_SLAVE2")]
        [OptionValue(true)]
        IO_EXPANDER_SLAVE2,
        [Option(Name = "IO_EXPANDER_SLAVE3", ConverterType = typeof(IntegerConverter), Section = SectionId.IO_EXPANDER)]
        [QcText("IO_EXPANDER_SLAVE3")]
        [OptionValue(true)]
        IO_EXPANDER_SLAVE3,
        [Option(Name = "IoOutDy", ConverterType = typeof(IrModeConverter))]
        [QcText("IoOutDy")]
        [OptionValue(true)]
        IoOutDy,
        [Option(Name = "IR", ConverterType = typeof(IrModeConverter))]
        [QcText("IR")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.IR.NOT_SET)]
        IR,
        /// <summary>
        /// IrBitConverter with default IrBit.NOT_SET, the same pair as IR_BIT, ir_rx_command and
        /// IrBitSize. IR_RESOLUTION and Irdataformat name the converter with no default.
        /// </summary>
        [Option(Name = "IR1ptrc", ConverterType = typeof(IrBitConverter))]
        [QcText("IR1ptrc")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.IrBit.NOT_SET)]
        IR1ptrc,
        /// <summary>
        /// Six aliases, as many as UNKNOWN: IR_Bit, IrBit and irbit in the main alias block, and
        /// IrBitMode, IrBitNumber and IR_PROGRESS_BIT in the last block, each of those three with a
        /// QcText of its own.
        /// </summary>
        [Option(Name = "IR_Bit", ConverterType = typeof(IrBitConverter))]
        [QcText("IR_Bit"), QcText("IrBit")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.IrBit.NOT_SET)]
        IR_BIT,
        /// <summary>
        /// IR_CARR_FREQ uses StringConverter and is not one of the IrFreqConverter ids.
        /// </summary>
        [Option(Name = "IR_CARR_FREQ", ConverterType = typeof(StringConverter))]
        [QcText("IR_CARR_FREQ")]
        [OptionValue(true)]
        IR_CARR_FREQ,
        [Option(Name = "IR_Carry1", ConverterType = typeof(IrCarryConverter))]
        [QcText("IR_Carry1")]
        [OptionValue(true)]
        IR_Carry1,
        [Option(Name = "IR_CarryLogic", ConverterType = typeof(IrCarryConverter))]
        [QcText("IR_CarryLogic")]
        [OptionValue(true)]
        IR_CarryLogic,
        /// <summary>
        /// The default IrCrc.DISABLE is qualified because IrCrc is also an alias; aliases IrCrc and
        /// oid_IrCrc. IrCrcMode names the same converter with default IrCrc.None, and IR_TX_CRC,
        /// IrCheckCode and QOP_RX_IR_CRC name it without a default.
        /// </summary>
        [Option(Name = "IR_CRC", ConverterType = typeof(IrCrcConverter))]
        [QcText("IR_CRC"), QcText("IrCrc")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.IrCrc.DISABLE)]
        IR_CRC,
        [Option(Name = "IR_END_LEADER", ConverterType = typeof(StringConverter))]
        [QcText("IR_END_LEADER")]
        [OptionValue(true)]
        IR_END_LEADER,
        [Option(Name = "IR_END_LEADER_LSB", ConverterType = typeof(StringConverter))]
        [QcText("IR_END_LEADER_LSB")]
        [OptionValue(true)]
        IR_END_LEADER_LSB,
        [Option(Name = "IR_FORMAT", ConverterType = typeof(IrModeConverter))]
        [QcText("IR_FORMAT")]
        [OptionValue(true)]
        IR_FORMAT,
        /// <summary>
        /// IrFreqConverter, also named by Ircarrierfmax, IrFreqInKhz, OPTION_IRFREQ,
        /// OPTION_IRTIMING, OptionsIrCarrierFreq and ScriptFreq. Only OPTION_IRFREQ has a default.
        /// </summary>
        [Option(Name = "IR_FreqLogic", ConverterType = typeof(IrFreqConverter))]
        [QcText("IR_FreqLogic")]
        [OptionValue(true)]
        IR_FreqLogic,
        [Option(Name = "IR_RESOLUTION", ConverterType = typeof(IrBitConverter))]
        [QcText("IR_RESOLUTION")]
        [OptionValue(true)]
        IR_RESOLUTION,
        [Option(Name = "IR_RX", ConverterType = typeof(IrModeConverter))]
        [QcText("IR_RX")]
        [OptionValue(true)]
        IR_RX,
        [Option(Name = "IR_RX_BIT", ConverterType = typeof(StringConverter))]
        [QcText("IR_RX_BIT")]
        [OptionValue(true)]
        IR_RX_BIT,
        [Option(Name = "IR_RX_Carrier", ConverterType = typeof(StringConverter))]
        [QcText("IR_RX_Carrier")]
        [OptionValue(true)]
        IR_RX_Carrier,
        /// <summary>
        /// ir_rx_command keeps its lower-case name as written. It has the same converter and
        /// default as IR_BIT but is its own id.
        /// </summary>
        [Option(Name = "ir_rx_command", ConverterType = typeof(IrBitConverter))]
        [QcText("ir_rx_command")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.IrBit.NOT_SET)]
        ir_rx_command,
        /// <summary>
        /// Script name IR_RX_Pin, with IrRxPin as an extra QcText spelling; aliases IRRXPIN and
        /// OPTION_IRRXPIN.
        /// </summary>
        [Option(Name = "IR_RX_Pin", ConverterType = typeof(PinConverter))]
        [QcText("IR_RX_Pin"), QcText("IrRxPin")]
        [OptionValue(true)]
        IR_RX_PIN,
        [Option(Name = "IR_RXTX", ConverterType = typeof(StringConverter))]
        [QcText("IR_RXTX")]
        [OptionValue(true)]
        IR_RXTX,
        /// <summary>
        /// IR_START_LEADER, IR_END_LEADER and their _LSB forms are four separate string ids.
        /// </summary>
        [Option(Name = "IR_START_LEADER", ConverterType = typeof(StringConverter))]
        [QcText("IR_START_LEADER")]
        [OptionValue(true)]
        IR_START_LEADER,
        [Option(Name = "IR_START_LEADER_LSB", ConverterType = typeof(StringConverter))]
        [QcText("IR_START_LEADER_LSB")]
        [OptionValue(true)]
        IR_START_LEADER_LSB,
        /// <summary>
        /// IR_TX, IR_TX_Carrier, IR_TX_CARRIER_FREQ and IR_TX_CARRIER_FREQUENCY are separate string
        /// ids, so a script's spelling selects exactly one of them.
        /// </summary>
        [Option(Name = "IR_TX", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX")]
        [OptionValue(true)]
        IR_TX,
        [Option(Name = "IR_TX_Carrier", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_Carrier")]
        [OptionValue(true)]
        IR_TX_Carrier,
        [Option(Name = "IR_TX_CARRIER_FREQ", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_CARRIER_FREQ")]
        [OptionValue(true)]
        IR_TX_CARRIER_FREQ,
        [Option(Name = "IR_TX_CARRIER_FREQUENCY", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_CARRIER_FREQUENCY")]
        [OptionValue(true)]
        IR_TX_CARRIER_FREQUENCY,
        [Option(Name = "IR_TX_CarrierWaveConfig", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_CarrierWaveConfig")]
        [OptionValue(true)]
        IR_TX_CarrierWaveConfig,
        [Option(Name = "IR_TX_CRC", ConverterType = typeof(IrCrcConverter))]
        [QcText("IR_TX_CRC")]
        [OptionValue(true)]
        IR_TX_CRC,
        [Option(Name = "IR_TX_CUSTOM_MARK0", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_CUSTOM_MARK0")]
        [OptionValue(true)]
        IR_TX_CUSTOM_MARK0,
        [Option(Name = "IR_TX_CUSTOM_SPACE0", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_CUSTOM_SPACE0")]
        [OptionValue(true)]
        IR_TX_CUSTOM_SPACE0,
        [Option(Name = "IR_TX_LEADER_MARK", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_LEADER_MARK")]
        [OptionValue(true)]
        IR_TX_LEADER_MARK,
        [Option(Name = "IR_TX_LEADER_SPACE", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_LEADER_SPACE")]
        [OptionValue(true)]
        IR_TX_LEADER_SPACE,
        [Option(Name = "IR_TX_TriggerBit", ConverterType = typeof(StringConverter))]
        [QcText("IR_TX_TriggerBit")]
        [OptionValue(true)]
        IR_TX_TriggerBit,
        /// <summary>
        /// IrModeConverter with default IR.NOT_SET.
        /// </summary>
        [Option(Name = "IR_TYPE", ConverterType = typeof(IrModeConverter))]
        [QcText("IR_TYPE")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.IR.NOT_SET)]
        IR_TYPE,
        [Option(Name = "IrArmbios", ConverterType = typeof(IrModeConverter))]
        [QcText("IrArmbios")]
        [OptionValue(true)]
        IrArmbios,
        [Option(Name = "IrBitCode", ConverterType = typeof(StringConverter))]
        [QcText("IrBitCode")]
        [OptionValue(true)]
        IrBitCode,
        [Option(Name = "IrBitSize", ConverterType = typeof(IrBitConverter))]
        [QcText("IrBitSize")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.IrBit.NOT_SET)]
        IrBitSize,
        [Option(Name = "IRC_VALUE", ConverterType = typeof(StringConverter))]
        [QcText("IRC_VALUE")]
        [OptionValue(true)]
        IRC_VALUE,
        [Option(Name = "IrCarrier", ConverterType = typeof(IrCarryConverter))]
        [QcText("IrCarrier")]
        [OptionValue(true)]
        IrCarrier,
        [Option(Name = "Ircarriercarryfreq", ConverterType = typeof(IrCarryConverter))]
        [QcText("Ircarriercarryfreq")]
        [OptionValue(true)]
        Ircarriercarryfreq,
        [Option(Name = "Ircarrierfmax", ConverterType = typeof(IrFreqConverter))]
        [QcText("Ircarrierfmax")]
        [OptionValue(true)]
        Ircarrierfmax,
        /// <summary>
        /// The script name is IR_Carry, with IrCarry as a second spelling, and the member itself is
        /// IrCarry. The aliases ir_carry and oid_IrCarry point here.
        /// </summary>
        [Option(Name = "IR_Carry", ConverterType = typeof(IrCarryConverter))]
        [QcText("IR_Carry"), QcText("IrCarry")]
        [OptionValue(true)]
        IrCarry,
        [Option(Name = "IrCarryInFreq", ConverterType = typeof(IrCarryConverter))]
        [QcText("IrCarryInFreq")]
        [OptionValue(true)]
        IrCarryInFreq,
        [Option(Name = "IrCheckCode", ConverterType = typeof(IrCrcConverter))]
        [QcText("IrCheckCode")]
        [OptionValue(true)]
        IrCheckCode,
        /// <summary>
        /// Same converter as IR_CRC but with a different default, IrCrc.None, and no alias.
        /// </summary>
        [Option(Name = "IrCrcMode", ConverterType = typeof(IrCrcConverter))]
        [QcText("IrCrcMode")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.IrCrc.None)]
        IrCrcMode,
        [Option(Name = "Irdataformat", ConverterType = typeof(IrBitConverter))]
        [QcText("Irdataformat")]
        [OptionValue(true)]
        Irdataformat,
        [Option(Name = "IrDatUsed", ConverterType = typeof(IrModeConverter))]
        [QcText("IrDatUsed")]
        [OptionValue(true)]
        IrDatUsed,
        [Option(Name = "IrExSkip", ConverterType = typeof(StringConverter))]
        [QcText("IrExSkip")]
        [OptionValue(true)]
        IrExSkip,
        [Option(Name = "IrFreqInKhz", ConverterType = typeof(IrFreqConverter))]
        [QcText("IrFreqInKhz")]
        [OptionValue(true)]
        IrFreqInKhz,
        /// <summary>
        /// IrOption and IRPolarityInversion carry no attributes, as does UARTIRPolarityInversion
        /// further down.
        /// </summary>
        IrOption,
        IRPolarityInversion,
        [Option(Name = "IrPreCodeIdle", ConverterType = typeof(StringConverter))]
        [QcText("IrPreCodeIdle")]
        [OptionValue(true)]
        IrPreCodeIdle,
        [Option(Name = "IrPwmDuty", ConverterType = typeof(IntegerConverter))]
        [QcText("IrPwmDuty")]
        [OptionValue(true)]
        IrPwmDuty,
        [Option(Name = "irr", ConverterType = typeof(IrModeConverter))]
        [QcText("irr")]
        [OptionValue(true)]
        irr,
        [Option(Name = "IrRestoreVol", ConverterType = typeof(StringConverter))]
        [QcText("IrRestoreVol")]
        [OptionValue(true)]
        IrRestoreVol,
        [Option(Name = "IrSerial", ConverterType = typeof(StringConverter))]
        [QcText("IrSerial")]
        [OptionValue(true)]
        IrSerial,
        [Option(Name = "IrSigma", ConverterType = typeof(StringConverter))]
        [QcText("IrSigma")]
        [OptionValue(true)]
        IrSigma,
        [Option(Name = "IrSsigma", ConverterType = typeof(StringConverter))]
        [QcText("IrSsigma")]
        [OptionValue(true)]
        IrSsigma,
        /// <summary>
        /// The script name is IR_TX_Pin but the member is IRTXPIN; IR_TX_PIN, IrTxPin and
        /// OPTION_IRTXPIN below are aliases. Because C# names are case-sensitive, the alias
        /// IR_TX_PIN and the script text IR_TX_Pin are different identifiers, although Enum.Parse
        /// with ignoreCase set to true would accept either.
        /// </summary>
        [Option(Name = "IR_TX_Pin", ConverterType = typeof(PinConverter))]
        [QcText("IR_TX_Pin"), QcText("IrTxPin")]
        [OptionValue(true)]
        IRTXPIN,
        [Option(Name = "KEY_COMPLETION_REPORT_TIME", ConverterType = typeof(StringConverter))]
        [QcText("KEY_COMPLETION_REPORT_TIME")]
        [OptionValue(true)]
        KEY_COMPLETION_REPORT_TIME,
        [Option(Name = "KEY_OPTION", ConverterType = typeof(StringConverter))]
        [QcText("KEY_OPTION")]
        [OptionValue(true)]
        KEY_OPTION,
        /// <summary>
        /// Carries no attributes.
        /// </summary>
        KEY_SBNC_A1,
        [Option(Name = "KeyDbDisabledPin", ConverterType = typeof(PinsConverter))]
        [QcText("KeyDbDisabledPin")]
        [OptionValue(true)]
        KeyDbDisabledPin,
        [Option(Name = "KS_CLOCK_SCAN", ConverterType = typeof(StringConverter))]
        [QcText("KS_CLOCK_SCAN")]
        [OptionValue(true)]
        KS_CLOCK_SCAN,
        [Option(Name = "KS_STROBE_OUTPUT", ConverterType = typeof(StringConverter))]
        [QcText("KS_STROBE_OUTPUT")]
        [OptionValue(true)]
        KS_STROBE_OUTPUT,
        /// <summary>
        /// L1_SNDSTART to L7_SNDSTART are seven separate string ids with the same pattern.
        /// </summary>
        [Option(Name = "L1_SNDSTART", ConverterType = typeof(StringConverter))]
        [QcText("L1_SNDSTART")]
        [OptionValue(true)]
        L1_SNDSTART,
        [Option(Name = "L2_SNDSTART", ConverterType = typeof(StringConverter))]
        [QcText("L2_SNDSTART")]
        [OptionValue(true)]
        L2_SNDSTART,
        [Option(Name = "L3_SNDSTART", ConverterType = typeof(StringConverter))]
        [QcText("L3_SNDSTART")]
        [OptionValue(true)]
        L3_SNDSTART,
        [Option(Name = "L4_SNDSTART", ConverterType = typeof(StringConverter))]
        [QcText("L4_SNDSTART")]
        [OptionValue(true)]
        L4_SNDSTART,
        [Option(Name = "L5_SNDSTART", ConverterType = typeof(StringConverter))]
        [QcText("L5_SNDSTART")]
        [OptionValue(true)]
        L5_SNDSTART,
        [Option(Name = "L6_SNDSTART", ConverterType = typeof(StringConverter))]
        [QcText("L6_SNDSTART")]
        [OptionValue(true)]
        L6_SNDSTART,
        [Option(Name = "L7_SNDSTART", ConverterType = typeof(StringConverter))]
        [QcText("L7_SNDSTART")]
        [OptionValue(true)]
        L7_SNDSTART,
        [Option(Name = "LCD", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("LCD")]
        [OptionValue(true)]
        LCD,
        [Option(Name = "Loop", ConverterType = typeof(StringConverter))]
        [QcText("Loop")]
        [OptionValue(true)]
        Loop,
        /// <summary>
        /// Carries no attributes, while LVD just below is a separate switch id that has attributes.
        /// </summary>
        LowVoltageDetect,
        [Option(Name = "LVD", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("LVD")]
        [OptionValue(true)]
        LVD,
        /// <summary>
        /// QcText lists LvdPOD, and both LvdPOD and LvdPod exist as aliases. LvdPod is therefore a
        /// C# name only, not one of the listed script spellings.
        /// </summary>
        [Option(Name = "LVD_POD", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("LVD_POD"), QcText("LvdPOD")]
        [OptionValue(true)]
        LVD_POD,
        /// <summary>
        /// LvdDbTime, LvdDurationTime and LvdTime are separate integer ids; only LvdDurationTime
        /// has a default, 0.
        /// </summary>
        [Option(Name = "LvdDbTime", ConverterType = typeof(IntegerConverter))]
        [QcText("LvdDbTime")]
        [OptionValue(true)]
        LvdDbTime,
        /// <summary>
        /// Separate from QOP_LVD_DEBOUNCE, whose QcText and alias are LvdDebounce.
        /// </summary>
        [Option(Name = "LvdDebounceTime", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("LvdDebounceTime")]
        [OptionValue(true)]
        LvdDebounceTime,
        [Option(Name = "LvdDurationTime", ConverterType = typeof(IntegerConverter))]
        [QcText("LvdDurationTime")]
        [OptionValue(true, DefaultValue = 0)]
        LvdDurationTime,
        [Option(Name = "LvdResetPin", ConverterType = typeof(PinConverter))]
        [QcText("LvdResetPin")]
        [OptionValue(true)]
        LvdResetPin,
        /// <summary>
        /// The default is qualified because this member is itself named LvdSelect, so
        /// LvdSelect.LVD1 written bare would resolve to the enum member and fail to compile.
        /// </summary>
        [Option(Name = "LvdSelect", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.LvdSelect>))]
        [QcText("LvdSelect")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.LvdSelect.LVD1)]
        LvdSelect,
        [Option(Name = "LvdTime", ConverterType = typeof(IntegerConverter))]
        [QcText("LvdTime")]
        [OptionValue(true)]
        LvdTime,
        [Option(Name = "Mark", ConverterType = typeof(StringConverter))]
        [QcText("Mark")]
        [OptionValue(true)]
        Mark,
        [Option(Name = "Mask", ConverterType = typeof(StringConverter))]
        [QcText("Mask")]
        [OptionValue(true)]
        Mask,
        /// <summary>
        /// MaskCode names BodyOptionConverter, like BODY and Chip, but is its own id.
        /// </summary>
        [Option(Name = "MaskCode", ConverterType = typeof(BodyOptionConverter))]
        [QcText("MaskCode")]
        [OptionValue(true)]
        MaskCode,
        /// <summary>
        /// Default 16, with MatrixDebounce as QcText and as alias. MATRIX_DEBOUNCE_TIME is a
        /// separate id and is the target of oid_MatrixDebounceTime.
        /// </summary>
        [Option(Name = "MATRIX_DEBOUNCE", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("MATRIX_DEBOUNCE"), QcText("MatrixDebounce")]
        [OptionValue(true, DefaultValue = 16)]
        MATRIX_DEBOUNCE,
        [Option(Name = "MATRIX_DEBOUNCE_TIME", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("MATRIX_DEBOUNCE_TIME")]
        [OptionValue(true)]
        MATRIX_DEBOUNCE_TIME,
        /// <summary>
        /// OptionValueConverter over MatrixScanDelay without a default. MATRIX_SCAN_DELAY,
        /// MatrixKeyScanDelayBetweenOutputPin and oid_MatrixOn name the same converter with default
        /// DISABLE.
        /// </summary>
        [Option(Name = "MATRIX_MODE2", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.MatrixScanDelay>))]
        [QcText("MATRIX_MODE2")]
        [OptionValue(true)]
        MATRIX_MODE2,
        MATRIX_POT_LB,
        /// <summary>
        /// The default is qualified because MatrixScanDelay is both the value's type and an alias
        /// of this member. The QcText MatrixScanDelay gives scripts the same spelling.
        /// </summary>
        [Option(Name = "MATRIX_SCAN_DELAY", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.MatrixScanDelay>))]
        [QcText("MATRIX_SCAN_DELAY"), QcText("MatrixScanDelay")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.MatrixScanDelay.DISABLE)]
        MATRIX_SCAN_DELAY,
        /// <summary>
        /// MatrixKey_DebounceTime1 and MatrixKey_DebounceTime2 are the only ids that use
        /// TimeAsSecondConverter.
        /// </summary>
        [Option(Name = "MatrixKey_DebounceTime1", ConverterType = typeof(TimeAsSecondConverter))]
        [QcText("MatrixKey_DebounceTime1")]
        [OptionValue(true)]
        MatrixKey_DebounceTime1,
        [Option(Name = "MatrixKey_DebounceTime2", ConverterType = typeof(TimeAsSecondConverter))]
        [QcText("MatrixKey_DebounceTime2")]
        [OptionValue(true)]
        MatrixKey_DebounceTime2,
        /// <summary>
        /// An integer with default 0, unlike the MatrixScanDelay-typed ids with similar names.
        /// </summary>
        [Option(Name = "MatrixKeyScanDelay", ConverterType = typeof(IntegerConverter))]
        [QcText("MatrixKeyScanDelay")]
        [OptionValue(true, DefaultValue = 0)]
        MatrixKeyScanDelay,
        [Option(Name = "MatrixKeyScanDelayBetweenOutputPin", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.MatrixScanDelay>))]
        [QcText("MatrixKeyScanDelayBetweenOutputPin")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.MatrixScanDelay.DISABLE)]
        MatrixKeyScanDelayBetweenOutputPin,
        [Option(Name = "MatrixPowerOnTrigger", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("MatrixPowerOnTrigger")]
        [OptionValue(true)]
        MatrixPowerOnTrigger,
        [Option(Name = "MatrixPowerTrigger", ConverterType = typeof(StringConverter))]
        [QcText("MatrixPowerTrigger")]
        [OptionValue(true)]
        MatrixPowerTrigger,
        [Option(Name = "MatrixScanDelayTableCount", ConverterType = typeof(IntegerConverter))]
        [QcText("MatrixScanDelayTableCount")]
        [OptionValue(true, DefaultValue = 0)]
        MatrixScanDelayTableCount,
        /// <summary>
        /// Carries no attributes.
        /// </summary>
        MatrixScanMode,
        /// <summary>
        /// MAXIMUMMUSICNUMBER and MaxSingleNoteNo are integers defaulting to 0, while MaxRandom
        /// between them is a string id with no default.
        /// </summary>
        [Option(Name = "MAXIMUMMUSICNUMBER", ConverterType = typeof(IntegerConverter))]
        [QcText("MAXIMUMMUSICNUMBER")]
        [OptionValue(true, DefaultValue = 0)]
        MAXIMUMMUSICNUMBER,
        [Option(Name = "MaxRandom", ConverterType = typeof(StringConverter))]
        [QcText("MaxRandom")]
        [OptionValue(true)]
        MaxRandom,
        [Option(Name = "MaxSingleNoteNo", ConverterType = typeof(IntegerConverter))]
        [QcText("MaxSingleNoteNo")]
        [OptionValue(true, DefaultValue = 0)]
        MaxSingleNoteNo,
        [Option(Name = "MD_LONGCARRIER_DETINT", ConverterType = typeof(StringConverter))]
        [QcText("MD_LONGCARRIER_DETINT")]
        [OptionValue(true)]
        MD_LONGCARRIER_DETINT,
        [Option(Name = "MDba_ClientNameForCheckSheetReserve", ConverterType = typeof(StringConverter))]
        [QcText("MDba_ClientNameForCheckSheetReserve")]
        [OptionValue(true)]
        MDba_ClientNameForCheckSheetReserve,
        [Option(Name = "MdbFormat", ConverterType = typeof(IntegerConverter))]
        [QcText("MdbFormat")]
        [OptionValue(true, DefaultValue = 0)]
        MdbFormat,
        /// <summary>
        /// Of the three MDF_TEST ids, only MDF_TESTMODE is a switch, defaulting to DISABLE.
        /// </summary>
        [Option(Name = "MDF_TESTIN", ConverterType = typeof(StringConverter))]
        [QcText("MDF_TESTIN")]
        [OptionValue(true)]
        MDF_TESTIN,
        [Option(Name = "MDF_TESTMODE", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("MDF_TESTMODE")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.DISABLE)]
        MDF_TESTMODE,
        [Option(Name = "MDF_TESTOUT", ConverterType = typeof(StringConverter))]
        [QcText("MDF_TESTOUT")]
        [OptionValue(true)]
        MDF_TESTOUT,
        /// <summary>
        /// MELODY_DB, Micom, MID_RAPID_Granon, MID_RAPID_MDEVOL and MidDynaCh are integers
        /// defaulting to 0.
        /// </summary>
        [Option(Name = "MELODY_DB", ConverterType = typeof(IntegerConverter))]
        [QcText("MELODY_DB")]
        [OptionValue(true, DefaultValue = 0)]
        MELODY_DB,
        [Option(Name = "Micom", ConverterType = typeof(IntegerConverter))]
        [QcText("Micom")]
        [OptionValue(true, DefaultValue = 0)]
        Micom,
        [Option(Name = "MID_RAPID_Granon", ConverterType = typeof(IntegerConverter))]
        [QcText("MID_RAPID_Granon")]
        [OptionValue(true, DefaultValue = 0)]
        MID_RAPID_Granon,
        [Option(Name = "MID_RAPID_MDEVOL", ConverterType = typeof(IntegerConverter))]
        [QcText("MID_RAPID_MDEVOL")]
        [OptionValue(true, DefaultValue = 0)]
        MID_RAPID_MDEVOL,
        [Option(Name = "MidDynaCh", ConverterType = typeof(IntegerConverter))]
        [QcText("MidDynaCh")]
        [OptionValue(true, DefaultValue = 0)]
        MidDynaCh,
        [Option(Name = "MIDI_RAPID", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("MIDI_RAPID")]
        [OptionValue(true)]
        MIDI_RAPID,
        [Option(Name = "MIDI_RAPID_TIME", ConverterType = typeof(StringConverter))]
        [QcText("MIDI_RAPID_TIME")]
        [OptionValue(true, DefaultValue = 0)]
        MIDI_RAPID_TIME,
        [Option(Name = "MIDI_RAPID_VELOCITY", ConverterType = typeof(StringConverter))]
        [QcText("MIDI_RAPID_VELOCITY")]
        [OptionValue(true, DefaultValue = 0)]
        MIDI_RAPID_VELOCITY,
        [Option(Name = "MIDI_SINGLE_NOTE_RELEASE_CHANNEL", ConverterType = typeof(StringConverter))]
        [QcText("MIDI_SINGLE_NOTE_RELEASE_CHANNEL")]
        [OptionValue(true, DefaultValue = 0)]
        MIDI_SINGLE_NOTE_RELEASE_CHANNEL,
        [Option(Name = "MidiConcurrentNotetype8", ConverterType = typeof(IntegerConverter))]
        [QcText("MidiConcurrentNotetype8")]
        [OptionValue(true, DefaultValue = 0)]
        MidiConcurrentNotetype8,
        /// <summary>
        /// MidiForcedKeyoffcutout9 is a switch id; MidiForcedKeyoffcutoutTime10 and
        /// MidiForcedKeyoffcutoutVol11 after it are integers defaulting to 0.
        /// </summary>
        [Option(Name = "MidiForcedKeyoffcutout9", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("MidiForcedKeyoffcutout9")]
        [OptionValue(true)]
        MidiForcedKeyoffcutout9,
        [Option(Name = "MidiForcedKeyoffcutoutTime10", ConverterType = typeof(IntegerConverter))]
        [QcText("MidiForcedKeyoffcutoutTime10")]
        [OptionValue(true, DefaultValue = 0)]
        MidiForcedKeyoffcutoutTime10,
        [Option(Name = "MidiForcedKeyoffcutoutVol11", ConverterType = typeof(IntegerConverter))]
        [QcText("MidiForcedKeyoffcutoutVol11")]
        [OptionValue(true, DefaultValue = 0)]
        MidiForcedKeyoffcutoutVol11,
        [Option(Name = "MINIMUM_F001", ConverterType = typeof(StringConverter))]
        [QcText("MINIMUM_F001")]
        [OptionValue(true)]
        MINIMUM_F001,
        [Option(Name = "MODE_KR", ConverterType = typeof(StringConverter))]
        [QcText("MODE_KR")]
        [OptionValue(true)]
        MODE_KR,
        [Option(Name = "MODE_US", ConverterType = typeof(StringConverter))]
        [QcText("MODE_US")]
        [OptionValue(true)]
        MODE_US,
        [Option(Name = "ModifyResetToUseForBinSize", ConverterType = typeof(StringConverter))]
        [QcText("ModifyResetToUseForBinSize")]
        [OptionValue(true)]
        ModifyResetToUseForBinSize,
        [Option(Name = "MR_NAME", ConverterType = typeof(StringConverter))]
        [QcText("MR_NAME")]
        [OptionValue(true)]
        MR_NAME,
        /// <summary>
        /// MULTI uses IrModeConverter; MULTIMACHINE after it is a string id.
        /// </summary>
        [Option(Name = "MULTI", ConverterType = typeof(IrModeConverter))]
        [QcText("MULTI")]
        [OptionValue(true)]
        MULTI,
        [Option(Name = "MULTIMACHINE", ConverterType = typeof(StringConverter))]
        [QcText("MULTIMACHINE")]
        [OptionValue(true)]
        MULTIMACHINE,
        [Option(Name = "NOEND", ConverterType = typeof(StringConverter))]
        [QcText("NOEND")]
        [OptionValue(true)]
        NOEND,
        [Option(Name = "Non_Voice_Oriental_product", ConverterType = typeof(StringConverter))]
        [QcText("Non_Voice_Oriental_product")]
        [OptionValue(true)]
        Non_Voice_Oriental_product,
        [Option(Name = "NOUSE_SPI", ConverterType = typeof(StringConverter))]
        [QcText("NOUSE_SPI")]
        [OptionValue(true)]
        NOUSE_SPI,
        [Option(Name = "NOUSE_SPI_DSREND", ConverterType = typeof(StringConverter))]
        [QcText("NOUSE_SPI_DSREND")]
        [OptionValue(true)]
        NOUSE_SPI_DSREND,
        [Option(Name = "NY6_FFC_QFPLLL", ConverterType = typeof(IntegerConverter))]
        [QcText("NY6_FFC_QFPLLL")]
        [OptionValue(true, DefaultValue = 0)]
        NY6_FFC_QFPLLL,
        [Option(Name = "oid_AcceleratedLevel", ConverterType = typeof(StringConverter))]
        [QcText("oid_AcceleratedLevel")]
        [OptionValue(true, DefaultValue = 0)]
        oid_AcceleratedLevel,
        /// <summary>
        /// The oid_ switch ids give OptionSwitch.Disable as their default.
        /// </summary>
        [Option(Name = "oid_AcceleratedRelease", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("oid_AcceleratedRelease")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.Disable)]
        oid_AcceleratedRelease,
        [Option(Name = "oid_AcceleratedTime", ConverterType = typeof(StringConverter))]
        [QcText("oid_AcceleratedTime")]
        [OptionValue(true, DefaultValue = 0)]
        oid_AcceleratedTime,
        [Option(Name = "oid_BgOnOffKeyNote", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("oid_BgOnOffKeyNote")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.Disable)]
        oid_BgOnOffKeyNote,
        [Option(Name = "oid_DirectKeyPOT", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("oid_DirectKeyPOT")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.Disable)]
        oid_DirectKeyPOT,
        [Option(Name = "oid_KeyPOT", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("oid_KeyPOT")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.Disable)]
        oid_KeyPOT,
        [Option(Name = "oid_MatrixKeyPOT", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("oid_MatrixKeyPOT")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.Disable)]
        oid_MatrixKeyPOT,
        /// <summary>
        /// Uses OptionValueConverter over MatrixScanDelay with default DISABLE, while the oid_ POT
        /// ids before it use OptionSwitchConverter.
        /// </summary>
        [Option(Name = "oid_MatrixOn", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.MatrixScanDelay>))]
        [QcText("oid_MatrixOn")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.MatrixScanDelay.DISABLE)]
        oid_MatrixOn,
        [Option(Name = "oid_MaxNotes", ConverterType = typeof(StringConverter))]
        [QcText("oid_MaxNotes")]
        [OptionValue(true, DefaultValue = 0)]
        oid_MaxNotes,
        /// <summary>
        /// oid_MidiAdjustChannel, oid_MidiAdjustLevel and oid_MidiStartChannel are integers
        /// defaulting to 0.
        /// </summary>
        [Option(Name = "oid_MidiAdjustChannel", ConverterType = typeof(IntegerConverter))]
        [QcText("oid_MidiAdjustChannel")]
        [OptionValue(true, DefaultValue = 0)]
        oid_MidiAdjustChannel,
        [Option(Name = "oid_MidiAdjustLevel", ConverterType = typeof(IntegerConverter))]
        [QcText("oid_MidiAdjustLevel")]
        [OptionValue(true, DefaultValue = 0)]
        oid_MidiAdjustLevel,
        [Option(Name = "oid_MidiRepeatMark", ConverterType = typeof(StringConverter))]
        [QcText("oid_MidiRepeatMark")]
        [OptionValue(true, DefaultValue = 0)]
        oid_MidiRepeatMark,
        [Option(Name = "oid_MidiStartChannel", ConverterType = typeof(IntegerConverter))]
        [QcText("oid_MidiStartChannel")]
        [OptionValue(true, DefaultValue = 0)]
        oid_MidiStartChannel,
        /// <summary>
        /// A real member, unlike oid_SerialControlPinData, oid_SerialControlMode and
        /// oid_SerialControlSpiClockTrigger, which are aliases of SERIAL_CONTROL_ members.
        /// </summary>
        [Option(Name = "oid_SerialControlPinSclk", ConverterType = typeof(PinConverter))]
        [QcText("oid_SerialControlPinSclk")]
        [OptionValue(true)]
        oid_SerialControlPinSclk,
        [Option(Name = "oid_SleepEffectTime", ConverterType = typeof(StringConverter))]
        [QcText("oid_SleepEffectTime")]
        [OptionValue(true, DefaultValue = 50)]
        oid_SleepEffectTime,
        [Option(Name = "oid_SpiOut2PinIndex", ConverterType = typeof(StringConverter))]
        [QcText("oid_SpiOut2PinIndex")]
        [OptionValue(true)]
        oid_SpiOut2PinIndex,
        [Option(Name = "oid_SpiOutEnabled", ConverterType = typeof(StringConverter))]
        [QcText("oid_SpiOutEnabled")]
        [OptionValue(true)]
        oid_SpiOutEnabled,
        [Option(Name = "ONBOARD_USE_ANALOG_COMPARATOR_AS_IO", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("ONBOARD_USE_ANALOG_COMPARATOR_AS_IO")]
        [OptionValue(true)]
        ONBOARD_USE_ANALOG_COMPARATOR_AS_IO,
        [Option(Name = "OP_CODE_SIZE_OPTIMIZE", ConverterType = typeof(StringConverter))]
        [QcText("OP_CODE_SIZE_OPTIMIZE")]
        [OptionValue(true)]
        OP_CODE_SIZE_OPTIMIZE,
        [Option(Name = "OPT_FD_PIN_FUNCTION", ConverterType = typeof(PinConverter))]
        [QcText("OPT_FD_PIN_FUNCTION")]
        [OptionValue(true)]
        OPT_FD_PIN_FUNCTION,
        /// <summary>
        /// OPT_RANDOM_RANGE is an integer id, separate from RANDOM.
        /// </summary>
        [Option(Name = "OPT_RANDOM_RANGE", ConverterType = typeof(IntegerConverter))]
        [QcText("OPT_RANDOM_RANGE")]
        [OptionValue(true)]
        OPT_RANDOM_RANGE,
        /// <summary>
        /// The script name and QcText are SPI, and the aliases SPI and Spi point here; the default
        /// is MicronPort.None through PortConverter. The later aliases SPI1 and SPI2 point instead
        /// at SPIMosi and SPI2Mosi, which name the same converter.
        /// </summary>
        [Option(Name = "SPI", ConverterType = typeof(PortConverter))]
        [QcText("SPI")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.MicronPort.None)]
        OPT_SPI,
        [Option(Name = "OPT_VOL_MODE", ConverterType = typeof(StringConverter))]
        [QcText("OPT_VOL_MODE")]
        [OptionValue(true)]
        OPT_VOL_MODE,
        [Option(Name = "OPTION_712_QFID", ConverterType = typeof(StringConverter))]
        [QcText("OPTION_712_QFID")]
        [OptionValue(true)]
        OPTION_712_QFID,
        /// <summary>
        /// A separate id from ACTION_COMPRESSION. The alias OPTION_ACTIONCOMPRESSION points at
        /// ACTION_COMPRESSION, not here.
        /// </summary>
        [Option(Name = "ActionCompression2", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("ActionCompression2"), QcText("Action_Compression2")]
        [OptionValue(true)]
        OPTION_ACTIONCOMPRESSION2,
        /// <summary>
        /// IrCarryConverter with default IrCarry.LOW, the only default among the IrCarryConverter
        /// ids; IrActive is an extra QcText spelling.
        /// </summary>
        [Option(Name = "IR_Active", ConverterType = typeof(IrCarryConverter))]
        [QcText("IR_Active"), QcText("IrActive")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.IrCarry.LOW)]
        OPTION_IRACTIVE,
        /// <summary>
        /// The default IrFreq.KHZ_38_5 is qualified because IrFreq is also an alias. The aliases
        /// IR_Freq, ir_freq and IrFreq all point here, and the first matches the script name
        /// exactly.
        /// </summary>
        [Option(Name = "IR_Freq", ConverterType = typeof(IrFreqConverter))]
        [QcText("IR_Freq"), QcText("IrFreq")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.IrFreq.KHZ_38_5)]
        OPTION_IRFREQ,
        /// <summary>
        /// The aliases IRMode, IrMode and irmode are three distinct C# names for this one value,
        /// since enum names are case-sensitive. A switch statement can use only one of them as a
        /// case label; a second would be rejected as a duplicate case.
        /// </summary>
        [Option(Name = "IR_Mode", ConverterType = typeof(IrModeConverter))]
        [QcText("IR_Mode"), QcText("IrMode")]
        [OptionValue(true)]
        OPTION_IRMODE,
        /// <summary>
        /// IR_Timing uses IrFreqConverter and is a separate id from OPTION_IRFREQ.
        /// </summary>
        [Option(Name = "IR_Timing", ConverterType = typeof(IrFreqConverter))]
        [QcText("IR_Timing"), QcText("IrTiming")]
        [OptionValue(true)]
        OPTION_IRTIMING,
        /// <summary>
        /// The three extra QcText spellings are also aliases below (Power_On_Trigger,
        /// POWERON_TRIGGER and PowerOnTrigger), and the default is ENABLE. PowerOnResetTrigger,
        /// DirectPowerOnTrigger and MatrixPowerOnTrigger are separate ids.
        /// </summary>
        [Option(Name = "PowerOnTrigger", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("PowerOnTrigger"), QcText("Power_On_Trigger"), QcText("POWERON_TRIGGER")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.ENABLE)]
        OPTION_POWERONTRIGGER,
        /// <summary>
        /// The QcText spellings RampUp-Down and RampUp/Down cannot be C# identifiers, so no alias
        /// can mirror them and only the attribute carries them. The bool default true is the
        /// opposite of AUTO_RAMP's default. Alias Ramp.
        /// </summary>
        [Option(Name = "Ramp", ConverterType = typeof(BoolSwitchConverter))]
        [QcText("Ramp"), QcText("RampUp-Down"), QcText("RampUp/Down")]
        [OptionValue(true, DefaultValue = true)]
        OPTION_RAMP,
        /// <summary>
        /// OPTION_SCKPIN and OPTION_SDAPIN are pin ids, and OPTION_SCSBIT between them uses
        /// SerialControlModeConverter.
        /// </summary>
        [Option(Name = "OPTION_SCKPIN", ConverterType = typeof(PinConverter))]
        [QcText("OPTION_SCKPIN")]
        [OptionValue(true)]
        OPTION_SCKPIN,
        [Option(Name = "OPTION_SCSBIT", ConverterType = typeof(SerialControlModeConverter))]
        [QcText("OPTION_SCSBIT")]
        [OptionValue(true)]
        OPTION_SCSBIT,
        [Option(Name = "OPTION_SDAPIN", ConverterType = typeof(PinConverter))]
        [QcText("OPTION_SDAPIN")]
        [OptionValue(true)]
        OPTION_SDAPIN,
        /// <summary>
        /// Script name ShortDebounce, with QcText spellings Short_Debounce_Pins and
        /// ShortDebouncePins. Aliases are SHORT_DEBOUNCE_PINS, ShortDebouncePins and, last in the
        /// main alias block, ShortDebounce. SHORT_DEBOUNCE_PIN, singular, is a different id with
        /// its own alias ShortDebouncePin.
        /// </summary>
        [Option(Name = "ShortDebounce", ConverterType = typeof(PinsConverter))]
        [QcText("ShortDebounce"), QcText("Short_Debounce_Pins"), QcText("ShortDebouncePins")]
        [OptionValue(true)]
        OPTION_SHORTDEBOUNCEPINS,
        /// <summary>
        /// SerialControlSpiClockTriggerConverter, also named by SC_SPI_CLOCK_TRIGGER and
        /// SERIAL_CONTROL_SPI_CLOCK_TRIGGER.
        /// </summary>
        [Option(Name = "OPTION_SPICLKTRIG", ConverterType = typeof(SerialControlSpiClockTriggerConverter))]
        [QcText("OPTION_SPICLKTRIG")]
        [OptionValue(true)]
        OPTION_SPICLKTRIG,
        /// <summary>
        /// VddVoltageConverter with default VddVoltage.None, the same pair VDD_VOLTAGE has;
        /// RegOutVolt and VddSelect name the converter without a default. Aliases VOLTAGE and
        /// Voltage.
        /// </summary>
        [Option(Name = "Voltage", ConverterType = typeof(VddVoltageConverter))]
        [QcText("Voltage")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.VddVoltage.None)]
        OPTION_VOLTAGE,
        /// <summary>
        /// OptionsIrCarrierCarry and OptionsIrCarrierFreq are separate ids, on IrCarryConverter and
        /// IrFreqConverter respectively.
        /// </summary>
        [Option(Name = "OptionsIrCarrierCarry", ConverterType = typeof(IrCarryConverter))]
        [QcText("OptionsIrCarrierCarry")]
        [OptionValue(true)]
        OptionsIrCarrierCarry,
        [Option(Name = "OptionsIrCarrierFreq", ConverterType = typeof(IrFreqConverter))]
        [QcText("OptionsIrCarrierFreq")]
        [OptionValue(true)]
        OptionsIrCarrierFreq,
        /// <summary>
        /// OSC, OSC_MODE, Oscillator and OscillatorMode are four ids on OscModeConverter. Osc is an
        /// alias of OSC, and OscMode is an alias of OSC_MODE.
        /// </summary>
        [Option(Name = "OSC", ConverterType = typeof(OscModeConverter))]
        [QcText("OSC")]
        [OptionValue(true)]
        OSC,
        [Option(Name = "OSC_MODE", ConverterType = typeof(OscModeConverter))]
        [QcText("OSC_MODE"), QcText("OscMode")]
        [OptionValue(true)]
        OSC_MODE,
        [Option(Name = "OSC_SOURCE", ConverterType = typeof(StringConverter))]
        [QcText("OSC_SOURCE")]
        [OptionValue(true)]
        OSC_SOURCE,
        [Option(Name = "Oscillator", ConverterType = typeof(OscModeConverter))]
        [QcText("Oscillator")]
        [OptionValue(true)]
        Oscillator,
        [Option(Name = "OscillatorMode", ConverterType = typeof(OscModeConverter))]
        [QcText("OscillatorMode")]
        [OptionValue(true)]
        OscillatorMode,
        [Option(Name = "OTHER_IR", ConverterType = typeof(IrModeConverter))]
        [QcText("OTHER_IR")]
        [OptionValue(true)]
        OTHER_IR,
        [Option(Name = "OUTPUT_FD", ConverterType = typeof(StringConverter))]
        [QcText("OUTPUT_FD")]
        [OptionValue(true)]
        OUTPUT_FD,
        [Option(Name = "OutputCurrent", ConverterType = typeof(StringConverter))]
        [QcText("OutputCurrent")]
        [OptionValue(true)]
        OutputCurrent,
        /// <summary>
        /// OutputPin1 to OutputPin3 carry no attributes.
        /// </summary>
        OutputPin1,
        OutputPin2,
        OutputPin3,
        [Option(Name = "OutputPin_ProtocolTestMidiData", ConverterType = typeof(PinConverter))]
        [QcText("OutputPin_ProtocolTestMidiData")]
        [OptionValue(true)]
        OutputPin_ProtocolTestMidiData,
        /// <summary>
        /// Default DISABLE, with PackageTestMode as an extra QcText spelling. The INPUT and OUTPUT
        /// pin ids that follow have their own aliases, PackageTestModeInput and
        /// PackageTestModeOutput. PackageTest and its three pin ids further on are separate ids.
        /// </summary>
        [Option(Name = "PACKAGE_TEST_MODE", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("PACKAGE_TEST_MODE"), QcText("PackageTestMode")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.DISABLE)]
        PACKAGE_TEST_MODE,
        [Option(Name = "PACKAGE_TEST_MODE_INPUT", ConverterType = typeof(PinConverter))]
        [QcText("PACKAGE_TEST_MODE_INPUT"), QcText("PackageTestModeInput")]
        [OptionValue(true)]
        PACKAGE_TEST_MODE_INPUT,
        [Option(Name = "PACKAGE_TEST_MODE_OUTPUT", ConverterType = typeof(PinConverter))]
        [QcText("PACKAGE_TEST_MODE_OUTPUT"), QcText("PackageTestModeOutput")]
        [OptionValue(true)]
        PACKAGE_TEST_MODE_OUTPUT,
        [Option(Name = "PackageTest", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("PackageTest")]
        [OptionValue(true)]
        PackageTest,
        [Option(Name = "PackageTestInputPin", ConverterType = typeof(PinConverter))]
        [QcText("PackageTestInputPin")]
        [OptionValue(true)]
        PackageTestInputPin,
        [Option(Name = "PackageTestOutputPin", ConverterType = typeof(PinConverter))]
        [QcText("PackageTestOutputPin")]
        [OptionValue(true)]
        PackageTestOutputPin,
        [Option(Name = "PackageTestPin", ConverterType = typeof(PinConverter))]
        [QcText("PackageTestPin")]
        [OptionValue(true)]
        PackageTestPin,
        [Option(Name = "PHC_MODE", ConverterType = typeof(StringConverter))]
        [QcText("PHC_MODE")]
        [OptionValue(true)]
        PHC_MODE,
        /// <summary>
        /// The PIN_EXT_ ids use StringConverter, not PinConverter.
        /// </summary>
        [Option(Name = "PIN_EXT_I2C_SCL", ConverterType = typeof(StringConverter))]
        [QcText("PIN_EXT_I2C_SCL")]
        [OptionValue(true)]
        PIN_EXT_I2C_SCL,
        [Option(Name = "PIN_EXT_I2C_SDA", ConverterType = typeof(StringConverter))]
        [QcText("PIN_EXT_I2C_SDA")]
        [OptionValue(true)]
        PIN_EXT_I2C_SDA,
        [Option(Name = "PIN_EXT_SPI_CLK", ConverterType = typeof(StringConverter))]
        [QcText("PIN_EXT_SPI_CLK")]
        [OptionValue(true)]
        PIN_EXT_SPI_CLK,
        [Option(Name = "PIN_EXT_UART_RX", ConverterType = typeof(StringConverter))]
        [QcText("PIN_EXT_UART_RX")]
        [OptionValue(true)]
        PIN_EXT_UART_RX,
        [Option(Name = "PIN_EXT_UART_TX", ConverterType = typeof(StringConverter))]
        [QcText("PIN_EXT_UART_TX")]
        [OptionValue(true)]
        PIN_EXT_UART_TX,
        [Option(Name = "PIN_IR_RX", ConverterType = typeof(StringConverter))]
        [QcText("PIN_IR_RX")]
        [OptionValue(true)]
        PIN_IR_RX,
        [Option(Name = "PIN_IR_TX", ConverterType = typeof(StringConverter))]
        [QcText("PIN_IR_TX")]
        [OptionValue(true)]
        PIN_IR_TX,
        /// <summary>
        /// Each QFID_ and PIN_QFID_ id pairs a sectionless Option attribute with a QFID-scoped one,
        /// and both give the same script name and converter.
        /// </summary>
        [Option(Name = "PIN_QFID_DATA", ConverterType = typeof(PinConverter))]
        [Option(Name = "PIN_QFID_DATA", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("PIN_QFID_DATA")]
        [OptionValue(true)]
        PIN_QFID_DATA,
        [Option(Name = "PIN_QFID_EN", ConverterType = typeof(PinConverter))]
        [Option(Name = "PIN_QFID_EN", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("PIN_QFID_EN")]
        [OptionValue(true)]
        PIN_QFID_EN,
        [Option(Name = "PIN_QFID_RX", ConverterType = typeof(PinConverter))]
        [Option(Name = "PIN_QFID_RX", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("PIN_QFID_RX")]
        [OptionValue(true)]
        PIN_QFID_RX,
        [Option(Name = "PIN_QFID_SLOW", ConverterType = typeof(PinConverter))]
        [Option(Name = "PIN_QFID_SLOW", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("PIN_QFID_SLOW")]
        [OptionValue(true)]
        PIN_QFID_SLOW,
        [Option(Name = "PIN_QFID_TX", ConverterType = typeof(PinConverter))]
        [Option(Name = "PIN_QFID_TX", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("PIN_QFID_TX")]
        [OptionValue(true)]
        PIN_QFID_TX,
        /// <summary>
        /// PIN_RESET_P15 and PIN_RESET_P21 are string ids, separate from RESET_PIN.
        /// </summary>
        [Option(Name = "PIN_RESET_P15", ConverterType = typeof(StringConverter))]
        [QcText("PIN_RESET_P15")]
        [OptionValue(true)]
        PIN_RESET_P15,
        [Option(Name = "PIN_RESET_P21", ConverterType = typeof(StringConverter))]
        [QcText("PIN_RESET_P21")]
        [OptionValue(true)]
        PIN_RESET_P21,
        /// <summary>
        /// The PIN_RFC_ ids use StringConverter, while RFC_CX, RFC_RR and RFC_RS further down use
        /// PinConverter.
        /// </summary>
        [Option(Name = "PIN_RFC_CX", ConverterType = typeof(StringConverter))]
        [QcText("PIN_RFC_CX")]
        [OptionValue(true)]
        PIN_RFC_CX,
        [Option(Name = "PIN_RFC_RR", ConverterType = typeof(StringConverter))]
        [QcText("PIN_RFC_RR")]
        [OptionValue(true)]
        PIN_RFC_RR,
        [Option(Name = "PIN_RFC_RS", ConverterType = typeof(StringConverter))]
        [QcText("PIN_RFC_RS")]
        [OptionValue(true)]
        PIN_RFC_RS,
        [Option(Name = "PIN_SC_CLOCK", ConverterType = typeof(StringConverter))]
        [QcText("PIN_SC_CLOCK")]
        [OptionValue(true)]
        PIN_SC_CLOCK,
        [Option(Name = "PIN_SC_SPI_DATA", ConverterType = typeof(StringConverter))]
        [QcText("PIN_SC_SPI_DATA")]
        [OptionValue(true)]
        PIN_SC_SPI_DATA,
        /// <summary>
        /// All the PinAssignment_ ids use PinConverter with no default.
        /// </summary>
        [Option(Name = "PinAssignment_IR_RX", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_IR_RX")]
        [OptionValue(true)]
        PinAssignment_IR_RX,
        [Option(Name = "PinAssignment_IR_TX", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_IR_TX")]
        [OptionValue(true)]
        PinAssignment_IR_TX,
        [Option(Name = "PinAssignment_QfidCpu", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_QfidCpu")]
        [OptionValue(true)]
        PinAssignment_QfidCpu,
        [Option(Name = "PinAssignment_QfidCpuEn", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_QfidCpuEn")]
        [OptionValue(true)]
        PinAssignment_QfidCpuEn,
        [Option(Name = "PinAssignment_QfidSerial", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_QfidSerial")]
        [OptionValue(true)]
        PinAssignment_QfidSerial,
        [Option(Name = "PinAssignment_QfidSerialSpeed", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_QfidSerialSpeed")]
        [OptionValue(true)]
        PinAssignment_QfidSerialSpeed,
        [Option(Name = "PinAssignment_Reset", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_Reset")]
        [OptionValue(true)]
        PinAssignment_Reset,
        [Option(Name = "PinAssignment_RfComChxPin", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_RfComChxPin")]
        [OptionValue(true)]
        PinAssignment_RfComChxPin,
        [Option(Name = "PinAssignment_RfComRrPin", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_RfComRrPin")]
        [OptionValue(true)]
        PinAssignment_RfComRrPin,
        [Option(Name = "PinAssignment_RfComRsPin", ConverterType = typeof(PinConverter))]
        [QcText("PinAssignment_RfComRsPin")]
        [OptionValue(true)]
        PinAssignment_RfComRsPin,
        /// <summary>
        /// PIO, PIO1, PIO2 and their CLOCK forms are plain string ids.
        /// </summary>
        [Option(Name = "PIO", ConverterType = typeof(StringConverter))]
        [QcText("PIO")]
        [OptionValue(true)]
        PIO,
        [Option(Name = "PIO1", ConverterType = typeof(StringConverter))]
        [QcText("PIO1")]
        [OptionValue(true)]
        PIO1,
        [Option(Name = "PIO1CLOCK", ConverterType = typeof(StringConverter))]
        [QcText("PIO1CLOCK")]
        [OptionValue(true)]
        PIO1CLOCK,
        [Option(Name = "PIO2", ConverterType = typeof(StringConverter))]
        [QcText("PIO2")]
        [OptionValue(true)]
        PIO2,
        [Option(Name = "PIOCLOCK", ConverterType = typeof(StringConverter))]
        [QcText("PIOCLOCK")]
        [OptionValue(true)]
        PIOCLOCK,
        [Option(Name = "PlaymidBgOkMp5", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("PlaymidBgOkMp5")]
        [OptionValue(true)]
        PlaymidBgOkMp5,
        [Option(Name = "PlayNote", ConverterType = typeof(StringConverter))]
        [QcText("PlayNote")]
        [OptionValue(true)]
        PlayNote,
        [Option(Name = "PORT_RFC_IN1", ConverterType = typeof(StringConverter))]
        [QcText("PORT_RFC_IN1")]
        [OptionValue(true)]
        PORT_RFC_IN1,
        [Option(Name = "PORT_RFC_OUT", ConverterType = typeof(StringConverter))]
        [QcText("PORT_RFC_OUT")]
        [OptionValue(true)]
        PORT_RFC_OUT,
        [Option(Name = "PORT_SPI_CS0", ConverterType = typeof(StringConverter))]
        [QcText("PORT_SPI_CS0")]
        [OptionValue(true)]
        PORT_SPI_CS0,
        [Option(Name = "PORT_SPI_CS1", ConverterType = typeof(StringConverter))]
        [QcText("PORT_SPI_CS1")]
        [OptionValue(true)]
        PORT_SPI_CS1,
        /// <summary>
        /// Carries no attributes, like DIRECT_POT_LB and MATRIX_POT_LB.
        /// </summary>
        POT_LB_ALL,
        [Option(Name = "PowerFoldBack", ConverterType = typeof(IntegerConverter))]
        [QcText("PowerFoldBack")]
        [OptionValue(true, DefaultValue = 0)]
        PowerFoldBack,
        [Option(Name = "POWERON_WAKE_CONST", ConverterType = typeof(StringConverter))]
        [QcText("POWERON_WAKE_CONST")]
        [OptionValue(true)]
        POWERON_WAKE_CONST,
        [Option(Name = "PowerOnResetTrigger", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("PowerOnResetTrigger")]
        [OptionValue(true)]
        PowerOnResetTrigger,
        [Option(Name = "PREMUTE_DOWN_TIME", ConverterType = typeof(IntegerConverter))]
        [QcText("PREMUTE_DOWN_TIME")]
        [OptionValue(true)]
        PREMUTE_DOWN_TIME,
        [Option(Name = "ProgPwmHigh", ConverterType = typeof(IntegerConverter))]
        [QcText("ProgPwmHigh")]
        [OptionValue(true, DefaultValue = 0)]
        ProgPwmHigh,
        [Option(Name = "PROGRAM", ConverterType = typeof(StringConverter))]
        [QcText("PROGRAM")]
        [OptionValue(true)]
        PROGRAM,
        [Option(Name = "ProtocolNEC", ConverterType = typeof(StringConverter))]
        [QcText("ProtocolNEC")]
        [OptionValue(true)]
        ProtocolNEC,
        [Option(Name = "ProtocolQFID", ConverterType = typeof(StringConverter))]
        [QcText("ProtocolQFID")]
        [OptionValue(true)]
        ProtocolQFID,
        [Option(Name = "PULSE_OPTION", ConverterType = typeof(StringConverter))]
        [QcText("PULSE_OPTION")]
        [OptionValue(true)]
        PULSE_OPTION,
        /// <summary>
        /// The default is qualified because this member is itself named PushPullGain.
        /// DirectPushPullGain shares the converter but has no default.
        /// </summary>
        [Option(Name = "PushPullGain", ConverterType = typeof(PushPullGainConverter))]
        [QcText("PushPullGain")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.PushPullGain.GAIN_MAX)]
        PushPullGain,
        /// <summary>
        /// Pwm1 and Pwm2 carry no attributes, while HardwarePwm1 and HardwarePwm2 are attributed
        /// string ids.
        /// </summary>
        Pwm1,
        Pwm2,
        /// <summary>
        /// PwmCurrentConverter with default NORMAL, the same pair PWMCURRENT uses, but as a
        /// separate id.
        /// </summary>
        [Option(Name = "Pwm6Current", ConverterType = typeof(PwmCurrentConverter))]
        [QcText("Pwm6Current")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.PwmCurrent.NORMAL)]
        Pwm6Current,
        /// <summary>
        /// PwmFrameRate serves both as an extra QcText spelling and as an alias.
        /// </summary>
        [Option(Name = "PWM_FRAME_RATE", ConverterType = typeof(StringConverter))]
        [QcText("PWM_FRAME_RATE"), QcText("PwmFrameRate")]
        [OptionValue(true)]
        PWM_FRAME_RATE,
        [Option(Name = "PWM_MB1_MAX", ConverterType = typeof(IntegerConverter))]
        [QcText("PWM_MB1_MAX")]
        [OptionValue(true, DefaultValue = 0)]
        PWM_MB1_MAX,
        /// <summary>
        /// The spelling "PWM Current" contains a space, so it exists only as QcText. PwmCurrent is
        /// both an alias and the type of the default, which is why the default is qualified.
        /// </summary>
        [Option(Name = "PWM_Current", ConverterType = typeof(PwmCurrentConverter))]
        [QcText("PWM_Current"), QcText("PwmCurrent"), QcText("PWM Current")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.PwmCurrent.NORMAL)]
        PWMCURRENT,
        [Option(Name = "PWMCycle", ConverterType = typeof(IntegerConverter))]
        [QcText("PWMCycle")]
        [OptionValue(true, DefaultValue = 0)]
        PWMCycle,
        [Option(Name = "PWMFREQ", ConverterType = typeof(IntegerConverter))]
        [QcText("PWMFREQ")]
        [OptionValue(true, DefaultValue = 0)]
        PWMFREQ,
        /// <summary>
        /// Its second attribute is scoped to PWM_IO; no other member uses that section. Alias
        /// oid_PwmStep.
        /// </summary>
        [Option(Name = "PWMSTEP", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "PWMSTEP", ConverterType = typeof(IntegerConverter), Section = SectionId.PWM_IO)]
        [QcText("PWMSTEP")]
        [OptionValue(true, DefaultValue = 0)]
        PWMSTEP,
        [Option(Name = "PwmStepFunctionFrame", ConverterType = typeof(IntegerConverter))]
        [QcText("PwmStepFunctionFrame")]
        [OptionValue(true, DefaultValue = 0)]
        PwmStepFunctionFrame,
        [Option(Name = "PWRON_PIN_CHECK", ConverterType = typeof(PinConverter))]
        [QcText("PWRON_PIN_CHECK")]
        [OptionValue(true)]
        PWRON_PIN_CHECK,
        [Option(Name = "QCODE_VERSION", ConverterType = typeof(StringConverter))]
        [QcText("QCODE_VERSION")]
        [OptionValue(true)]
        QCODE_VERSION,
        /// <summary>
        /// Alias Qfid. QFID, QFID_FUNCTION, QFID_IN, QFID_USE and QFIDSWITCH are separate switch
        /// ids.
        /// </summary>
        [Option(Name = "QFID", ConverterType = typeof(OptionSwitchConverter))]
        [Option(Name = "QFID", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.QFID)]
        [QcText("QFID")]
        [OptionValue(true)]
        QFID,
        [Option(Name = "QFID_CH", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_CH", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_CH")]
        [OptionValue(true)]
        QFID_CH,
        /// <summary>
        /// QFID_CHARGE_TIME, QFID_SLOW_REPEAT_GAP and QFID_STABLE_TIME are the only QFID-scoped ids
        /// with a default, which is 0 in each case.
        /// </summary>
        [Option(Name = "QFID_CHARGE_TIME", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_CHARGE_TIME", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_CHARGE_TIME")]
        [OptionValue(true, DefaultValue = 0)]
        QFID_CHARGE_TIME,
        [Option(Name = "QFID_DATABIT_CONT", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_DATABIT_CONT", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_DATABIT_CONT")]
        [OptionValue(true)]
        QFID_DATABIT_CONT,
        /// <summary>
        /// QFID_EN, QFID_ENABLE_PIN and PIN_QFID_EN are three separate pin ids.
        /// </summary>
        [Option(Name = "QFID_EN", ConverterType = typeof(PinConverter))]
        [Option(Name = "QFID_EN", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("QFID_EN")]
        [OptionValue(true)]
        QFID_EN,
        [Option(Name = "QFID_ENABLE_PIN", ConverterType = typeof(PinConverter))]
        [Option(Name = "QFID_ENABLE_PIN", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("QFID_ENABLE_PIN")]
        [OptionValue(true)]
        QFID_ENABLE_PIN,
        [Option(Name = "QFID_FH", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_FH", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_FH")]
        [OptionValue(true)]
        QFID_FH,
        /// <summary>
        /// QfidFreqConverter is named here and by QFID_QHS_FREQ, and by no other member.
        /// </summary>
        [Option(Name = "QFID_FREQ", ConverterType = typeof(QfidFreqConverter))]
        [Option(Name = "QFID_FREQ", ConverterType = typeof(QfidFreqConverter), Section = SectionId.QFID)]
        [QcText("QFID_FREQ")]
        [OptionValue(true)]
        QFID_FREQ,
        [Option(Name = "QFID_FS", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_FS", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_FS")]
        [OptionValue(true)]
        QFID_FS,
        /// <summary>
        /// QfidFunction serves both as an extra QcText spelling and as an alias.
        /// </summary>
        [Option(Name = "QFID_FUNCTION", ConverterType = typeof(OptionSwitchConverter))]
        [Option(Name = "QFID_FUNCTION", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.QFID)]
        [QcText("QFID_FUNCTION"), QcText("QfidFunction")]
        [OptionValue(true)]
        QFID_FUNCTION,
        [Option(Name = "QFID_GUP_NUM", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_GUP_NUM", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_GUP_NUM")]
        [OptionValue(true)]
        QFID_GUP_NUM,
        [Option(Name = "QFID_IN", ConverterType = typeof(OptionSwitchConverter))]
        [Option(Name = "QFID_IN", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.QFID)]
        [QcText("QFID_IN")]
        [OptionValue(true)]
        QFID_IN,
        [Option(Name = "QFID_PID", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_PID", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_PID")]
        [OptionValue(true)]
        QFID_PID,
        [Option(Name = "QFID_PWM1_FREQ", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_PWM1_FREQ", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_PWM1_FREQ")]
        [OptionValue(true)]
        QFID_PWM1_FREQ,
        /// <summary>
        /// QFID_PWM1_FREQ uses IntegerConverter, while QFID_PWM2_FREQ and QFID_PWM3_FREQ use
        /// StringConverter.
        /// </summary>
        [Option(Name = "QFID_PWM2_FREQ", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFID_PWM2_FREQ", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFID_PWM2_FREQ")]
        [OptionValue(true)]
        QFID_PWM2_FREQ,
        [Option(Name = "QFID_PWM3_FREQ", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFID_PWM3_FREQ", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFID_PWM3_FREQ")]
        [OptionValue(true)]
        QFID_PWM3_FREQ,
        [Option(Name = "QFID_QHS_FREQ", ConverterType = typeof(QfidFreqConverter))]
        [Option(Name = "QFID_QHS_FREQ", ConverterType = typeof(QfidFreqConverter), Section = SectionId.QFID)]
        [QcText("QFID_QHS_FREQ")]
        [OptionValue(true)]
        QFID_QHS_FREQ,
        [Option(Name = "QFID_RESULT", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_RESULT", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_RESULT")]
        [OptionValue(true)]
        QFID_RESULT,
        /// <summary>
        /// QFID_RX, QFID_RX_PIN and PIN_QFID_RX are separate pin ids, as are QFID_SLOW,
        /// QFID_SLOW_PIN and PIN_QFID_SLOW.
        /// </summary>
        [Option(Name = "QFID_RX", ConverterType = typeof(PinConverter))]
        [Option(Name = "QFID_RX", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("QFID_RX")]
        [OptionValue(true)]
        QFID_RX,
        [Option(Name = "QFID_RX_PIN", ConverterType = typeof(PinConverter))]
        [Option(Name = "QFID_RX_PIN", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("QFID_RX_PIN")]
        [OptionValue(true)]
        QFID_RX_PIN,
        [Option(Name = "QFID_SLOW", ConverterType = typeof(PinConverter))]
        [Option(Name = "QFID_SLOW", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("QFID_SLOW")]
        [OptionValue(true)]
        QFID_SLOW,
        [Option(Name = "QFID_SLOW_PIN", ConverterType = typeof(PinConverter))]
        [Option(Name = "QFID_SLOW_PIN", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("QFID_SLOW_PIN")]
        [OptionValue(true)]
        QFID_SLOW_PIN,
        [Option(Name = "QFID_SLOW_REPEAT_GAP", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_SLOW_REPEAT_GAP", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_SLOW_REPEAT_GAP")]
        [OptionValue(true, DefaultValue = 0)]
        QFID_SLOW_REPEAT_GAP,
        [Option(Name = "QFID_SND", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFID_SND", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFID_SND")]
        [OptionValue(true)]
        QFID_SND,
        [Option(Name = "QFID_SND_LEVEL", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFID_SND_LEVEL", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFID_SND_LEVEL")]
        [OptionValue(true)]
        QFID_SND_LEVEL,
        [Option(Name = "QFID_SNDPRD", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFID_SNDPRD", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFID_SNDPRD")]
        [OptionValue(true)]
        QFID_SNDPRD,
        [Option(Name = "QFID_STABLE_TIME", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_STABLE_TIME", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_STABLE_TIME")]
        [OptionValue(true, DefaultValue = 0)]
        QFID_STABLE_TIME,
        [Option(Name = "QFID_USE", ConverterType = typeof(OptionSwitchConverter))]
        [Option(Name = "QFID_USE", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.QFID)]
        [QcText("QFID_USE")]
        [OptionValue(true)]
        QFID_USE,
        [Option(Name = "QFID_VID", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFID_VID", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFID_VID")]
        [OptionValue(true)]
        QFID_VID,
        [Option(Name = "QFIDBITSIZE", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFIDBITSIZE", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFIDBITSIZE")]
        [OptionValue(true)]
        QFIDBITSIZE,
        [Option(Name = "QFIDFORCE_GROUP", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFIDFORCE_GROUP", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFIDFORCE_GROUP")]
        [OptionValue(true)]
        QFIDFORCE_GROUP,
        [Option(Name = "QFIDGROUPCOUNT", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFIDGROUPCOUNT", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFIDGROUPCOUNT")]
        [OptionValue(true)]
        QFIDGROUPCOUNT,
        [Option(Name = "QFIDIOPIN", ConverterType = typeof(PinConverter))]
        [Option(Name = "QFIDIOPIN", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("QFIDIOPIN")]
        [OptionValue(true)]
        QFIDIOPIN,
        [Option(Name = "QFIDMEMSIZE", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFIDMEMSIZE", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFIDMEMSIZE")]
        [OptionValue(true)]
        QFIDMEMSIZE,
        /// <summary>
        /// The only member that uses QfidModeConverter; QFID_MODE serves as QcText and as alias.
        /// QFIDMODE_FC after it is a string id.
        /// </summary>
        [Option(Name = "QFIDMODE", ConverterType = typeof(QfidModeConverter))]
        [Option(Name = "QFIDMODE", ConverterType = typeof(QfidModeConverter), Section = SectionId.QFID)]
        [QcText("QFIDMODE"), QcText("QFID_MODE")]
        [OptionValue(true)]
        QFIDMODE,
        [Option(Name = "QFIDMODE_FC", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFIDMODE_FC", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFIDMODE_FC")]
        [OptionValue(true)]
        QFIDMODE_FC,
        [Option(Name = "QFIDOUTPIN", ConverterType = typeof(PinConverter))]
        [Option(Name = "QFIDOUTPIN", ConverterType = typeof(PinConverter), Section = SectionId.QFID)]
        [QcText("QFIDOUTPIN")]
        [OptionValue(true)]
        QFIDOUTPIN,
        [Option(Name = "QFIDSTDBYTIMER", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFIDSTDBYTIMER", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFIDSTDBYTIMER")]
        [OptionValue(true)]
        QFIDSTDBYTIMER,
        [Option(Name = "QFIDSWITCH", ConverterType = typeof(OptionSwitchConverter))]
        [Option(Name = "QFIDSWITCH", ConverterType = typeof(OptionSwitchConverter), Section = SectionId.QFID)]
        [QcText("QFIDSWITCH")]
        [OptionValue(true)]
        QFIDSWITCH,
        [Option(Name = "QFIDTAGCOUNT", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFIDTAGCOUNT", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFIDTAGCOUNT")]
        [OptionValue(true)]
        QFIDTAGCOUNT,
        [Option(Name = "QFIDTESTFEET", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFIDTESTFEET", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFIDTESTFEET")]
        [OptionValue(true)]
        QFIDTESTFEET,
        [Option(Name = "QFIDTESTPORT", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFIDTESTPORT", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFIDTESTPORT")]
        [OptionValue(true)]
        QFIDTESTPORT,
        [Option(Name = "QFIDTESTTIMER", ConverterType = typeof(IntegerConverter))]
        [Option(Name = "QFIDTESTTIMER", ConverterType = typeof(IntegerConverter), Section = SectionId.QFID)]
        [QcText("QFIDTESTTIMER")]
        [OptionValue(true)]
        QFIDTESTTIMER,
        [Option(Name = "QFIDTIMEBASE", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFIDTIMEBASE", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFIDTIMEBASE")]
        [OptionValue(true)]
        QFIDTIMEBASE,
        /// <summary>
        /// The QFRD_ ids also carry the QFID-scoped attribute and use StringConverter.
        /// </summary>
        [Option(Name = "QFRD_EN", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFRD_EN", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFRD_EN")]
        [OptionValue(true)]
        QFRD_EN,
        [Option(Name = "QFRD_RX", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFRD_RX", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFRD_RX")]
        [OptionValue(true)]
        QFRD_RX,
        [Option(Name = "QFRD_SLOW", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFRD_SLOW", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFRD_SLOW")]
        [OptionValue(true)]
        QFRD_SLOW,
        [Option(Name = "QFRD_TX", ConverterType = typeof(StringConverter))]
        [Option(Name = "QFRD_TX", ConverterType = typeof(StringConverter), Section = SectionId.QFID)]
        [QcText("QFRD_TX")]
        [OptionValue(true)]
        QFRD_TX,
        [Option(Name = "QON_MICRONINDIVIDUAL", ConverterType = typeof(StringConverter))]
        [QcText("QON_MICRONINDIVIDUAL")]
        [OptionValue(true)]
        QON_MICRONINDIVIDUAL,
        [Option(Name = "QOP_DIRECT_INPUT_SHORT_DEBOUNCE", ConverterType = typeof(PinsConverter))]
        [QcText("QOP_DIRECT_INPUT_SHORT_DEBOUNCE")]
        [OptionValue(true)]
        QOP_DIRECT_INPUT_SHORT_DEBOUNCE,
        [Option(Name = "QOP_FAR_IR_MODE", ConverterType = typeof(StringConverter))]
        [QcText("QOP_FAR_IR_MODE")]
        [OptionValue(true)]
        QOP_FAR_IR_MODE,
        /// <summary>
        /// QOP_INPUT_PACKAGE_READ_MODE and QOP_OUTPUT_PACKAGE_READ_MODE use PinConverter, while
        /// QOP_PACKAGE_READ_MODE is a switch id.
        /// </summary>
        [Option(Name = "QOP_INPUT_PACKAGE_READ_MODE", ConverterType = typeof(PinConverter))]
        [QcText("QOP_INPUT_PACKAGE_READ_MODE")]
        [OptionValue(true)]
        QOP_INPUT_PACKAGE_READ_MODE,
        [Option(Name = "QOP_INPUT_POWERLINE_CLASSIC", ConverterType = typeof(StringConverter))]
        [QcText("QOP_INPUT_POWERLINE_CLASSIC")]
        [OptionValue(true)]
        QOP_INPUT_POWERLINE_CLASSIC,
        [Option(Name = "QOP_INPUT_POWERLINE_EXTENDED", ConverterType = typeof(StringConverter))]
        [QcText("QOP_INPUT_POWERLINE_EXTENDED")]
        [OptionValue(true)]
        QOP_INPUT_POWERLINE_EXTENDED,
        [Option(Name = "QOP_INPUT_USER_SYMBOL", ConverterType = typeof(StringConverter))]
        [QcText("QOP_INPUT_USER_SYMBOL")]
        [OptionValue(true)]
        QOP_INPUT_USER_SYMBOL,
        [Option(Name = "QOP_INPUT_VOICE", ConverterType = typeof(StringConverter))]
        [QcText("QOP_INPUT_VOICE")]
        [OptionValue(true)]
        QOP_INPUT_VOICE,
        [Option(Name = "QOP_INTERRUPT_INFRARED", ConverterType = typeof(StringConverter))]
        [QcText("QOP_INTERRUPT_INFRARED")]
        [OptionValue(true)]
        QOP_INTERRUPT_INFRARED,
        [Option(Name = "QOP_LED_PIN", ConverterType = typeof(PinConverter))]
        [QcText("QOP_LED_PIN")]
        [OptionValue(true)]
        QOP_LED_PIN,
        /// <summary>
        /// LvdDebounce, as QcText and as alias, names this id; LvdDebounceTime is a different one.
        /// </summary>
        [Option(Name = "QOP_LVD_DEBOUNCE", ConverterType = typeof(DebounceTimeConverter))]
        [QcText("QOP_LVD_DEBOUNCE"), QcText("LvdDebounce")]
        [OptionValue(true)]
        QOP_LVD_DEBOUNCE,
        [Option(Name = "QOP_NEAR_IR_MODE", ConverterType = typeof(StringConverter))]
        [QcText("QOP_NEAR_IR_MODE")]
        [OptionValue(true)]
        QOP_NEAR_IR_MODE,
        [Option(Name = "QOP_OUTPUT_BUZZ", ConverterType = typeof(StringConverter))]
        [QcText("QOP_OUTPUT_BUZZ")]
        [OptionValue(true)]
        QOP_OUTPUT_BUZZ,
        [Option(Name = "QOP_OUTPUT_PACKAGE_READ_MODE", ConverterType = typeof(PinConverter))]
        [QcText("QOP_OUTPUT_PACKAGE_READ_MODE")]
        [OptionValue(true)]
        QOP_OUTPUT_PACKAGE_READ_MODE,
        [Option(Name = "QOP_OUTPUT_PWM", ConverterType = typeof(StringConverter))]
        [QcText("QOP_OUTPUT_PWM")]
        [OptionValue(true)]
        QOP_OUTPUT_PWM,
        [Option(Name = "QOP_PACKAGE_READ_MODE", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("QOP_PACKAGE_READ_MODE")]
        [OptionValue(true)]
        QOP_PACKAGE_READ_MODE,
        [Option(Name = "QOP_QCODE", ConverterType = typeof(StringConverter))]
        [QcText("QOP_QCODE")]
        [OptionValue(true)]
        QOP_QCODE,
        [Option(Name = "QOP_QCODE_CLIENT_NAME", ConverterType = typeof(StringConverter))]
        [QcText("QOP_QCODE_CLIENT_NAME")]
        [OptionValue(true)]
        QOP_QCODE_CLIENT_NAME,
        [Option(Name = "QOP_RAMP_DOWN_DELAY", ConverterType = typeof(IntegerConverter))]
        [QcText("QOP_RAMP_DOWN_DELAY")]
        [OptionValue(true)]
        QOP_RAMP_DOWN_DELAY,
        /// <summary>
        /// RAPID_OFF and RapidOff are extra QcText spellings and also aliases. QSOUND_RAPID_OFF,
        /// RAPID_OFF_DURATION, RAPID_OFF_VALUE and the RapidOff_ ids are separate.
        /// </summary>
        [Option(Name = "QOP_RAPID_OFF", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("QOP_RAPID_OFF"), QcText("RAPID_OFF"), QcText("RapidOff")]
        [OptionValue(true)]
        QOP_RAPID_OFF,
        [Option(Name = "QOP_RAPID_OFF_LVL_CNT", ConverterType = typeof(IntegerConverter))]
        [QcText("QOP_RAPID_OFF_LVL_CNT")]
        [OptionValue(true)]
        QOP_RAPID_OFF_LVL_CNT,
        [Option(Name = "QOP_RAPID_OFF_SHLD_CNT", ConverterType = typeof(IntegerConverter))]
        [QcText("QOP_RAPID_OFF_SHLD_CNT")]
        [OptionValue(true)]
        QOP_RAPID_OFF_SHLD_CNT,
        [Option(Name = "QOP_RF", ConverterType = typeof(StringConverter))]
        [QcText("QOP_RF")]
        [OptionValue(true)]
        QOP_RF,
        [Option(Name = "QOP_RF_ACTION", ConverterType = typeof(StringConverter))]
        [QcText("QOP_RF_ACTION")]
        [OptionValue(true)]
        QOP_RF_ACTION,
        [Option(Name = "QOP_RF_MODE", ConverterType = typeof(StringConverter))]
        [QcText("QOP_RF_MODE")]
        [OptionValue(true)]
        QOP_RF_MODE,
        [Option(Name = "QOP_RX", ConverterType = typeof(StringConverter))]
        [QcText("QOP_RX")]
        [OptionValue(true)]
        QOP_RX,
        [Option(Name = "QOP_RX_IR_CRC", ConverterType = typeof(IrCrcConverter))]
        [QcText("QOP_RX_IR_CRC")]
        [OptionValue(true)]
        QOP_RX_IR_CRC,
        [Option(Name = "QOP_RX_IR_DURATION", ConverterType = typeof(StringConverter))]
        [QcText("QOP_RX_IR_DURATION")]
        [OptionValue(true)]
        QOP_RX_IR_DURATION,
        [Option(Name = "QOP_RX_IR_MODE", ConverterType = typeof(StringConverter))]
        [QcText("QOP_RX_IR_MODE")]
        [OptionValue(true)]
        QOP_RX_IR_MODE,
        [Option(Name = "QOP_SERIAL_OUT", ConverterType = typeof(SerialControlModeConverter))]
        [QcText("QOP_SERIAL_OUT")]
        [OptionValue(true)]
        QOP_SERIAL_OUT,
        [Option(Name = "QOP_TX", ConverterType = typeof(StringConverter))]
        [QcText("QOP_TX")]
        [OptionValue(true)]
        QOP_TX,
        [Option(Name = "QOP_TX_IR_MODE", ConverterType = typeof(StringConverter))]
        [QcText("QOP_TX_IR_MODE")]
        [OptionValue(true)]
        QOP_TX_IR_MODE,
        [Option(Name = "QSOUND_RAPID_OFF", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("QSOUND_RAPID_OFF")]
        [OptionValue(true)]
        QSOUND_RAPID_OFF,
        [Option(Name = "RAMA", ConverterType = typeof(StringConverter))]
        [QcText("RAMA")]
        [OptionValue(true)]
        RAMA,
        [Option(Name = "RAMP_DOWN_DELAY_TIME", ConverterType = typeof(IntegerConverter))]
        [QcText("RAMP_DOWN_DELAY_TIME")]
        [OptionValue(true)]
        RAMP_DOWN_DELAY_TIME,
        [Option(Name = "RAMPDNDELAY", ConverterType = typeof(IntegerConverter))]
        [QcText("RAMPDNDELAY")]
        [OptionValue(true)]
        RAMPDNDELAY,
        [Option(Name = "RAMT", ConverterType = typeof(StringConverter))]
        [QcText("RAMT")]
        [OptionValue(true)]
        RAMT,
        /// <summary>
        /// Integer with default 0; aliases Random, random and OPTION_RANDOM. OPT_RANDOM_RANGE,
        /// RANDOM_LOW_LIMIT, MaxRandom and RandomT are separate ids.
        /// </summary>
        [Option(Name = "Random", ConverterType = typeof(IntegerConverter))]
        [QcText("Random")]
        [OptionValue(true, DefaultValue = 0)]
        RANDOM,
        [Option(Name = "RANDOM_LOW_LIMIT", ConverterType = typeof(IntegerConverter))]
        [QcText("RANDOM_LOW_LIMIT")]
        [OptionValue(true)]
        RANDOM_LOW_LIMIT,
        [Option(Name = "RandomT", ConverterType = typeof(StringConverter))]
        [QcText("RandomT")]
        [OptionValue(true)]
        RandomT,
        [Option(Name = "RAPID_OFF_DURATION", ConverterType = typeof(IntegerConverter))]
        [QcText("RAPID_OFF_DURATION")]
        [OptionValue(true)]
        RAPID_OFF_DURATION,
        [Option(Name = "RAPID_OFF_VALUE", ConverterType = typeof(IntegerConverter))]
        [QcText("RAPID_OFF_VALUE")]
        [OptionValue(true)]
        RAPID_OFF_VALUE,
        /// <summary>
        /// RapidOff_DigitalFilterStatus is a switch id, while the two RapidOff_ thresholds and the
        /// RapidOffWake ids use IntegerConverter.
        /// </summary>
        [Option(Name = "RapidOff_DigitalFilterStatus", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("RapidOff_DigitalFilterStatus")]
        [OptionValue(true)]
        RapidOff_DigitalFilterStatus,
        [Option(Name = "RapidOff_OffThreshold", ConverterType = typeof(IntegerConverter))]
        [QcText("RapidOff_OffThreshold")]
        [OptionValue(true)]
        RapidOff_OffThreshold,
        [Option(Name = "RapidOff_Threshold", ConverterType = typeof(IntegerConverter))]
        [QcText("RapidOff_Threshold")]
        [OptionValue(true)]
        RapidOff_Threshold,
        [Option(Name = "RapidOffWake", ConverterType = typeof(IntegerConverter))]
        [QcText("RapidOffWake")]
        [OptionValue(true)]
        RapidOffWake,
        [Option(Name = "RapidOffWakeTryCount", ConverterType = typeof(IntegerConverter))]
        [QcText("RapidOffWakeTryCount")]
        [OptionValue(true)]
        RapidOffWakeTryCount,
        /// <summary>
        /// RcDebounce, ResendTime, SleepTime, Speed, UseADvance and UseEdge are string ids that
        /// also carry an ACTION_IO-scoped attribute.
        /// </summary>
        [Option(Name = "RcDebounce", ConverterType = typeof(StringConverter))]
        [Option(Name = "RcDebounce", ConverterType = typeof(StringConverter), Section = SectionId.ACTION_IO)]
        [QcText("RcDebounce")]
        [OptionValue(true)]
        RcDebounce,
        [Option(Name = "RE_P77", ConverterType = typeof(StringConverter))]
        [QcText("RE_P77")]
        [OptionValue(true)]
        RE_P77,
        [Option(Name = "RE_RESET", ConverterType = typeof(StringConverter))]
        [QcText("RE_RESET")]
        [OptionValue(true)]
        RE_RESET,
        [Option(Name = "RegOutVolt", ConverterType = typeof(VddVoltageConverter))]
        [QcText("RegOutVolt")]
        [OptionValue(true)]
        RegOutVolt,
        [Option(Name = "REPEAT_COUNT", ConverterType = typeof(StringConverter))]
        [QcText("REPEAT_COUNT")]
        [OptionValue(true)]
        REPEAT_COUNT,
        [Option(Name = "RescanningTouchkey", ConverterType = typeof(StringConverter))]
        [QcText("RescanningTouchkey")]
        [OptionValue(true)]
        RescanningTouchkey,
        [Option(Name = "ResendCount", ConverterType = typeof(StringConverter))]
        [QcText("ResendCount")]
        [OptionValue(true)]
        ResendCount,
        [Option(Name = "ResendTime", ConverterType = typeof(StringConverter))]
        [Option(Name = "ResendTime", ConverterType = typeof(StringConverter), Section = SectionId.ACTION_IO)]
        [QcText("ResendTime")]
        [OptionValue(true)]
        ResendTime,
        /// <summary>
        /// ResetModeConverter with no default. Reset_Function and RESET_MODE use the same converter
        /// with defaults NOT_SET and RSTB_POWER. Alias Reset.
        /// </summary>
        [Option(Name = "Reset", ConverterType = typeof(ResetModeConverter))]
        [QcText("Reset")]
        [OptionValue(true)]
        RESET,
        [Option(Name = "RESET_BODY", ConverterType = typeof(StringConverter))]
        [QcText("RESET_BODY")]
        [OptionValue(true)]
        RESET_BODY,
        [Option(Name = "Reset_Function", ConverterType = typeof(ResetModeConverter))]
        [QcText("Reset_Function")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.ResetMode.NOT_SET)]
        Reset_Function,
        [Option(Name = "RESET_HIGH", ConverterType = typeof(StringConverter))]
        [QcText("RESET_HIGH")]
        [OptionValue(true)]
        RESET_HIGH,
        [Option(Name = "RESET_LOW", ConverterType = typeof(StringConverter))]
        [QcText("RESET_LOW")]
        [OptionValue(true)]
        RESET_LOW,
        /// <summary>
        /// The default ResetMode.RSTB_POWER is qualified because ResetMode is also an alias.
        /// Aliases RESETMODE and ResetMode, with ResetMode also as an extra QcText spelling.
        /// </summary>
        [Option(Name = "Reset_Mode", ConverterType = typeof(ResetModeConverter))]
        [QcText("Reset_Mode"), QcText("ResetMode")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.ResetMode.RSTB_POWER)]
        RESET_MODE,
        [Option(Name = "RESET_P53", ConverterType = typeof(StringConverter))]
        [QcText("RESET_P53")]
        [OptionValue(true)]
        RESET_P53,
        [Option(Name = "RESET_P54", ConverterType = typeof(StringConverter))]
        [QcText("RESET_P54")]
        [OptionValue(true)]
        RESET_P54,
        /// <summary>
        /// The only member that uses ResetPinConverter; aliases RESETPIN, ResetPin and
        /// OPTION_RESETPIN.
        /// </summary>
        [Option(Name = "Reset_Pin", ConverterType = typeof(ResetPinConverter))]
        [QcText("Reset_Pin"), QcText("ResetPin")]
        [OptionValue(true)]
        RESET_PIN,
        [Option(Name = "RESET_TYPE", ConverterType = typeof(StringConverter))]
        [QcText("RESET_TYPE")]
        [OptionValue(true)]
        RESET_TYPE,
        [Option(Name = "ResetPin_Config", ConverterType = typeof(StringConverter))]
        [QcText("ResetPin_Config")]
        [OptionValue(true)]
        ResetPin_Config,
        [Option(Name = "ResetPin_DebounceUS", ConverterType = typeof(StringConverter))]
        [QcText("ResetPin_DebounceUS")]
        [OptionValue(true)]
        ResetPin_DebounceUS,
        [Option(Name = "ResetPinPolarity", ConverterType = typeof(StringConverter))]
        [QcText("ResetPinPolarity")]
        [OptionValue(true)]
        ResetPinPolarity,
        /// <summary>
        /// Carries no attributes.
        /// </summary>
        ResetTrigger,
        [Option(Name = "RFC_BIT_CNT", ConverterType = typeof(StringConverter))]
        [QcText("RFC_BIT_CNT")]
        [OptionValue(true)]
        RFC_BIT_CNT,
        [Option(Name = "RFC_CARRIER_FREQUENCY", ConverterType = typeof(StringConverter))]
        [QcText("RFC_CARRIER_FREQUENCY")]
        [OptionValue(true)]
        RFC_CARRIER_FREQUENCY,
        /// <summary>
        /// RFC_CX, RFC_RR and RFC_RS have the aliases OPTION_RFCCX, OPTION_RFCRR and OPTION_RFCRS.
        /// Their _DATA forms are separate pin ids without aliases.
        /// </summary>
        [Option(Name = "RFC_CX", ConverterType = typeof(PinConverter))]
        [QcText("RFC_CX")]
        [OptionValue(true)]
        RFC_CX,
        [Option(Name = "RFC_CX_DATA", ConverterType = typeof(PinConverter))]
        [QcText("RFC_CX_DATA")]
        [OptionValue(true)]
        RFC_CX_DATA,
        [Option(Name = "RFC_FRM_LEN", ConverterType = typeof(StringConverter))]
        [QcText("RFC_FRM_LEN")]
        [OptionValue(true)]
        RFC_FRM_LEN,
        [Option(Name = "RFC_PORT", ConverterType = typeof(StringConverter))]
        [QcText("RFC_PORT")]
        [OptionValue(true)]
        RFC_PORT,
        [Option(Name = "RFC_RR", ConverterType = typeof(PinConverter))]
        [QcText("RFC_RR")]
        [OptionValue(true)]
        RFC_RR,
        [Option(Name = "RFC_RR_DATA", ConverterType = typeof(PinConverter))]
        [QcText("RFC_RR_DATA")]
        [OptionValue(true)]
        RFC_RR_DATA,
        [Option(Name = "RFC_RS", ConverterType = typeof(PinConverter))]
        [QcText("RFC_RS")]
        [OptionValue(true)]
        RFC_RS,
        [Option(Name = "RFC_RS_DATA", ConverterType = typeof(PinConverter))]
        [QcText("RFC_RS_DATA")]
        [OptionValue(true)]
        RFC_RS_DATA,
        [Option(Name = "RFC_SPIALL", ConverterType = typeof(StringConverter))]
        [QcText("RFC_SPIALL")]
        [OptionValue(true)]
        RFC_SPIALL,
        [Option(Name = "RFC_SYNC", ConverterType = typeof(StringConverter))]
        [QcText("RFC_SYNC")]
        [OptionValue(true)]
        RFC_SYNC,
        [Option(Name = "RFC_TX_MODULE_CURRENT", ConverterType = typeof(StringConverter))]
        [QcText("RFC_TX_MODULE_CURRENT")]
        [OptionValue(true)]
        RFC_TX_MODULE_CURRENT,
        [Option(Name = "RFCClock", ConverterType = typeof(StringConverter))]
        [QcText("RFCClock")]
        [OptionValue(true)]
        RFCClock,
        [Option(Name = "RFCEnable", ConverterType = typeof(StringConverter))]
        [QcText("RFCEnable")]
        [OptionValue(true)]
        RFCEnable,
        [Option(Name = "RFCIo", ConverterType = typeof(StringConverter))]
        [QcText("RFCIo")]
        [OptionValue(true)]
        RFCIo,
        [Option(Name = "RfInBaud", ConverterType = typeof(StringConverter))]
        [QcText("RfInBaud")]
        [OptionValue(true)]
        RfInBaud,
        [Option(Name = "RfInOutMode", ConverterType = typeof(StringConverter))]
        [QcText("RfInOutMode")]
        [OptionValue(true)]
        RfInOutMode,
        [Option(Name = "RfModeTimeout", ConverterType = typeof(StringConverter))]
        [QcText("RfModeTimeout")]
        [OptionValue(true)]
        RfModeTimeout,
        [Option(Name = "ROM_SECURITY", ConverterType = typeof(StringConverter))]
        [QcText("ROM_SECURITY")]
        [OptionValue(true)]
        ROM_SECURITY,
        /// <summary>
        /// Carries no attributes.
        /// </summary>
        RomCheck,
        [Option(Name = "S822NS_View_VolumeControl", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("S822NS_View_VolumeControl")]
        [OptionValue(true)]
        S822NS_View_VolumeControl,
        [Option(Name = "SC_CLOCK", ConverterType = typeof(StringConverter))]
        [QcText("SC_CLOCK")]
        [OptionValue(true)]
        SC_CLOCK,
        [Option(Name = "SC_CTRL", ConverterType = typeof(SerialControlModeConverter))]
        [QcText("SC_CTRL")]
        [OptionValue(true)]
        SC_CTRL,
        [Option(Name = "SC_DATA", ConverterType = typeof(StringConverter))]
        [QcText("SC_DATA")]
        [OptionValue(true)]
        SC_DATA,
        [Option(Name = "SC_IR_DATA", ConverterType = typeof(StringConverter))]
        [QcText("SC_IR_DATA")]
        [OptionValue(true)]
        SC_IR_DATA,
        [Option(Name = "SC_IR_MODE", ConverterType = typeof(StringConverter))]
        [QcText("SC_IR_MODE")]
        [OptionValue(true)]
        SC_IR_MODE,
        [Option(Name = "SC_IR_PIN", ConverterType = typeof(PinConverter))]
        [QcText("SC_IR_PIN")]
        [OptionValue(true)]
        SC_IR_PIN,
        [Option(Name = "SC_IR_SYNC_MODE", ConverterType = typeof(StringConverter))]
        [QcText("SC_IR_SYNC_MODE")]
        [OptionValue(true)]
        SC_IR_SYNC_MODE,
        [Option(Name = "SC_NY3_DATA", ConverterType = typeof(StringConverter))]
        [QcText("SC_NY3_DATA")]
        [OptionValue(true)]
        SC_NY3_DATA,
        [Option(Name = "SC_NY3_RESET", ConverterType = typeof(StringConverter))]
        [QcText("SC_NY3_RESET")]
        [OptionValue(true)]
        SC_NY3_RESET,
        /// <summary>
        /// SC_PIN1 to SC_PIN3 and SERIALCONTROL_PIN1 to SERIALCONTROL_PIN3 are six separate pin
        /// ids.
        /// </summary>
        [Option(Name = "SC_PIN1", ConverterType = typeof(PinConverter))]
        [QcText("SC_PIN1")]
        [OptionValue(true)]
        SC_PIN1,
        [Option(Name = "SC_PIN2", ConverterType = typeof(PinConverter))]
        [QcText("SC_PIN2")]
        [OptionValue(true)]
        SC_PIN2,
        [Option(Name = "SC_PIN3", ConverterType = typeof(PinConverter))]
        [QcText("SC_PIN3")]
        [OptionValue(true)]
        SC_PIN3,
        /// <summary>
        /// Alias SC_SPI_Clock. SC_SPI_CLOCK_PIN and SERIALCONTROL_SPI_CLOCK are separate pin ids.
        /// </summary>
        [Option(Name = "SC_SPI_CLOCK", ConverterType = typeof(PinConverter))]
        [QcText("SC_SPI_CLOCK")]
        [OptionValue(true)]
        SC_SPI_CLOCK,
        [Option(Name = "SC_SPI_CLOCK_EDGE", ConverterType = typeof(StringConverter))]
        [QcText("SC_SPI_CLOCK_EDGE")]
        [OptionValue(true)]
        SC_SPI_CLOCK_EDGE,
        [Option(Name = "SC_SPI_CLOCK_PIN", ConverterType = typeof(PinConverter))]
        [QcText("SC_SPI_CLOCK_PIN")]
        [OptionValue(true)]
        SC_SPI_CLOCK_PIN,
        [Option(Name = "SC_SPI_CLOCK_TRIGGER", ConverterType = typeof(SerialControlSpiClockTriggerConverter))]
        [QcText("SC_SPI_CLOCK_TRIGGER")]
        [OptionValue(true)]
        SC_SPI_CLOCK_TRIGGER,
        /// <summary>
        /// SC_SPIDATA serves as an extra QcText spelling and as an alias, and SC_SPI_Data is a
        /// further alias.
        /// </summary>
        [Option(Name = "SC_SPI_DATA", ConverterType = typeof(PinConverter))]
        [QcText("SC_SPI_DATA"), QcText("SC_SPIDATA")]
        [OptionValue(true)]
        SC_SPI_DATA,
        [Option(Name = "SC_SPI_DATA_LENGTH", ConverterType = typeof(StringConverter))]
        [QcText("SC_SPI_DATA_LENGTH")]
        [OptionValue(true)]
        SC_SPI_DATA_LENGTH,
        [Option(Name = "SC_SPICLK", ConverterType = typeof(StringConverter))]
        [QcText("SC_SPICLK")]
        [OptionValue(true)]
        SC_SPICLK,
        [Option(Name = "ScanintRate", ConverterType = typeof(IntegerConverter))]
        [QcText("ScanintRate")]
        [OptionValue(true)]
        ScanintRate,
        /// <summary>
        /// The script name ScanKeyInterval and the member ScankeyInterval differ only in case, so a
        /// case-sensitive Enum.Parse of the script text fails. This is the only member that uses
        /// ScankeyIntervalConverter.
        /// </summary>
        [Option(Name = "ScanKeyInterval", ConverterType = typeof(ScankeyIntervalConverter))]
        [QcText("ScanKeyInterval")]
        [OptionValue(true)]
        ScankeyInterval,
        [Option(Name = "SCK_D", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("SCK_D")]
        [OptionValue(true)]
        SCK_D,
        [Option(Name = "SCK_D_EX", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("SCK_D_EX")]
        [OptionValue(true)]
        SCK_D_EX,
        [Option(Name = "ScriptFreq", ConverterType = typeof(IrFreqConverter))]
        [QcText("ScriptFreq")]
        [OptionValue(true)]
        ScriptFreq,
        [Option(Name = "SELECT_IR", ConverterType = typeof(StringConverter))]
        [QcText("SELECT_IR")]
        [OptionValue(true)]
        SELECT_IR,
        [Option(Name = "SERIAL_CLOCK_IO_MODE", ConverterType = typeof(StringConverter))]
        [QcText("SERIAL_CLOCK_IO_MODE")]
        [OptionValue(true)]
        SERIAL_CLOCK_IO_MODE,
        [Option(Name = "SERIAL_CLOCK_PIN", ConverterType = typeof(PinConverter))]
        [QcText("SERIAL_CLOCK_PIN")]
        [OptionValue(true)]
        SERIAL_CLOCK_PIN,
        [Option(Name = "SERIAL_CLOCK_TRIGGER_ON_SPI_TX", ConverterType = typeof(StringConverter))]
        [QcText("SERIAL_CLOCK_TRIGGER_ON_SPI_TX")]
        [OptionValue(true)]
        SERIAL_CLOCK_TRIGGER_ON_SPI_TX,
        /// <summary>
        /// Aliases SERIALCONTROL and SerialControl, and SERIALPORTCONTROL in the last block with
        /// its own QcText.
        /// </summary>
        [Option(Name = "SERIAL_CONTROL", ConverterType = typeof(SerialControlModeConverter))]
        [QcText("SERIAL_CONTROL"), QcText("SERIALCONTROL")]
        [OptionValue(true)]
        SERIAL_CONTROL,
        [Option(Name = "SERIAL_CONTROL_CLOCK", ConverterType = typeof(StringConverter))]
        [QcText("SERIAL_CONTROL_CLOCK"), QcText("SerialControlClock")]
        [OptionValue(true)]
        SERIAL_CONTROL_CLOCK,
        [Option(Name = "SERIAL_CONTROL_DATA", ConverterType = typeof(StringConverter))]
        [QcText("SERIAL_CONTROL_DATA"), QcText("SerialControlData")]
        [OptionValue(true)]
        SERIAL_CONTROL_DATA,
        /// <summary>
        /// Three extra QcText spellings; aliases SerialControl_Mode, SerialControlMode,
        /// ft2_SerialControlMode and oid_SerialControlMode.
        /// </summary>
        [Option(Name = "SERIAL_CONTROL_MODE", ConverterType = typeof(SerialControlModeConverter))]
        [QcText("SERIAL_CONTROL_MODE"), QcText("SerialControlMode"), QcText("SerialControl_Mode")]
        [OptionValue(true)]
        SERIAL_CONTROL_MODE,
        /// <summary>
        /// SERIAL_CONTROL_PIN_DATA after this member is the target of oid_SerialControlPinData,
        /// while SERIAL_CONTROL_PIN_CLOCK has no alias.
        /// </summary>
        [Option(Name = "SERIAL_CONTROL_PIN_CLOCK", ConverterType = typeof(PinConverter))]
        [QcText("SERIAL_CONTROL_PIN_CLOCK")]
        [OptionValue(true)]
        SERIAL_CONTROL_PIN_CLOCK,
        [Option(Name = "SERIAL_CONTROL_PIN_DATA", ConverterType = typeof(PinConverter))]
        [QcText("SERIAL_CONTROL_PIN_DATA")]
        [OptionValue(true)]
        SERIAL_CONTROL_PIN_DATA,
        /// <summary>
        /// Target of the alias oid_SerialControlSpiClockTrigger.
        /// </summary>
        [Option(Name = "SERIAL_CONTROL_SPI_CLOCK_TRIGGER", ConverterType = typeof(SerialControlSpiClockTriggerConverter))]
        [QcText("SERIAL_CONTROL_SPI_CLOCK_TRIGGER")]
        [OptionValue(true)]
        SERIAL_CONTROL_SPI_CLOCK_TRIGGER,
        [Option(Name = "SERIAL_DATA_READY", ConverterType = typeof(StringConverter))]
        [QcText("SERIAL_DATA_READY")]
        [OptionValue(true)]
        SERIAL_DATA_READY,
        [Option(Name = "SERIAL_INTERRUPT", ConverterType = typeof(StringConverter))]
        [QcText("SERIAL_INTERRUPT")]
        [OptionValue(true)]
        SERIAL_INTERRUPT,
        [Option(Name = "SERIAL_IO_PIN", ConverterType = typeof(PinConverter))]
        [QcText("SERIAL_IO_PIN")]
        [OptionValue(true)]
        SERIAL_IO_PIN,
        /// <summary>
        /// SerialMode serves as an extra QcText spelling and as an alias.
        /// </summary>
        [Option(Name = "SERIAL_MODE", ConverterType = typeof(SerialControlModeConverter))]
        [QcText("SERIAL_MODE"), QcText("SerialMode")]
        [OptionValue(true)]
        SERIAL_MODE,
        [Option(Name = "SerialControl_ClockPin", ConverterType = typeof(PinConverter))]
        [QcText("SerialControl_ClockPin")]
        [OptionValue(true)]
        SerialControl_ClockPin,
        [Option(Name = "SerialControl_DataPin", ConverterType = typeof(PinConverter))]
        [QcText("SerialControl_DataPin")]
        [OptionValue(true)]
        SerialControl_DataPin,
        [Option(Name = "SERIALCONTROL_IR_DATA", ConverterType = typeof(StringConverter))]
        [QcText("SERIALCONTROL_IR_DATA")]
        [OptionValue(true)]
        SERIALCONTROL_IR_DATA,
        [Option(Name = "SERIALCONTROL_IR_DATABUSY", ConverterType = typeof(StringConverter))]
        [QcText("SERIALCONTROL_IR_DATABUSY")]
        [OptionValue(true)]
        SERIALCONTROL_IR_DATABUSY,
        [Option(Name = "SERIALCONTROL_NY3_CLOCK", ConverterType = typeof(PinConverter))]
        [QcText("SERIALCONTROL_NY3_CLOCK")]
        [OptionValue(true)]
        SERIALCONTROL_NY3_CLOCK,
        [Option(Name = "SERIALCONTROL_NY3_DATA", ConverterType = typeof(PinConverter))]
        [QcText("SERIALCONTROL_NY3_DATA")]
        [OptionValue(true)]
        SERIALCONTROL_NY3_DATA,
        [Option(Name = "SERIALCONTROL_PIN1", ConverterType = typeof(PinConverter))]
        [QcText("SERIALCONTROL_PIN1")]
        [OptionValue(true)]
        SERIALCONTROL_PIN1,
        [Option(Name = "SERIALCONTROL_PIN2", ConverterType = typeof(PinConverter))]
        [QcText("SERIALCONTROL_PIN2")]
        [OptionValue(true)]
        SERIALCONTROL_PIN2,
        [Option(Name = "SERIALCONTROL_PIN3", ConverterType = typeof(PinConverter))]
        [QcText("SERIALCONTROL_PIN3")]
        [OptionValue(true)]
        SERIALCONTROL_PIN3,
        [Option(Name = "SERIALCONTROL_SPI_CLOCK", ConverterType = typeof(PinConverter))]
        [QcText("SERIALCONTROL_SPI_CLOCK")]
        [OptionValue(true)]
        SERIALCONTROL_SPI_CLOCK,
        [Option(Name = "SERIALCONTROL_SPI_COLOCKTRIGGER", ConverterType = typeof(StringConverter))]
        [QcText("SERIALCONTROL_SPI_COLOCKTRIGGER")]
        [OptionValue(true)]
        SERIALCONTROL_SPI_COLOCKTRIGGER,
        [Option(Name = "SERIALCONTROL_SPI_DATA", ConverterType = typeof(PinConverter))]
        [QcText("SERIALCONTROL_SPI_DATA")]
        [OptionValue(true)]
        SERIALCONTROL_SPI_DATA,
        [Option(Name = "SerialDevice", ConverterType = typeof(IrModeConverter))]
        [QcText("SerialDevice")]
        [OptionValue(true)]
        SerialDevice,
        /// <summary>
        /// SerialRxClock, SerialRxData and SerialTxClock use PinConverter, while the two trigger
        /// ids use StringConverter.
        /// </summary>
        [Option(Name = "SerialRxClock", ConverterType = typeof(PinConverter))]
        [QcText("SerialRxClock")]
        [OptionValue(true)]
        SerialRxClock,
        [Option(Name = "SerialRxClockTrigger", ConverterType = typeof(StringConverter))]
        [QcText("SerialRxClockTrigger")]
        [OptionValue(true)]
        SerialRxClockTrigger,
        [Option(Name = "SerialRxData", ConverterType = typeof(PinConverter))]
        [QcText("SerialRxData")]
        [OptionValue(true)]
        SerialRxData,
        [Option(Name = "SerialTxClock", ConverterType = typeof(PinConverter))]
        [QcText("SerialTxClock")]
        [OptionValue(true)]
        SerialTxClock,
        [Option(Name = "SerialTxTrigger", ConverterType = typeof(StringConverter))]
        [QcText("SerialTxTrigger")]
        [OptionValue(true)]
        SerialTxTrigger,
        [Option(Name = "SetVoiceOut", ConverterType = typeof(StringConverter))]
        [QcText("SetVoiceOut")]
        [OptionValue(true)]
        SetVoiceOut,
        /// <summary>
        /// SHORT_DEBOUNCE_INPUT_PINS, SHORT_DEBOUNCE_PIN and shortDeboundPin are three separate
        /// PinsConverter ids; only SHORT_DEBOUNCE_PIN has an alias.
        /// </summary>
        [Option(Name = "SHORT_DEBOUNCE_INPUT_PINS", ConverterType = typeof(PinsConverter))]
        [QcText("SHORT_DEBOUNCE_INPUT_PINS")]
        [OptionValue(true)]
        SHORT_DEBOUNCE_INPUT_PINS,
        [Option(Name = "SHORT_DEBOUNCE_PIN", ConverterType = typeof(PinsConverter))]
        [QcText("SHORT_DEBOUNCE_PIN"), QcText("ShortDebouncePin")]
        [OptionValue(true)]
        SHORT_DEBOUNCE_PIN,
        [Option(Name = "shortDeboundPin", ConverterType = typeof(PinsConverter))]
        [QcText("shortDeboundPin")]
        [OptionValue(true)]
        shortDeboundPin,
        [Option(Name = "SleepSwResetToff", ConverterType = typeof(IntegerConverter))]
        [QcText("SleepSwResetToff")]
        [OptionValue(true, DefaultValue = 0)]
        SleepSwResetToff,
        [Option(Name = "SleepTime", ConverterType = typeof(StringConverter))]
        [Option(Name = "SleepTime", ConverterType = typeof(StringConverter), Section = SectionId.ACTION_IO)]
        [QcText("SleepTime")]
        [OptionValue(true)]
        SleepTime,
        [Option(Name = "SLIC", ConverterType = typeof(StringConverter))]
        [QcText("SLIC")]
        [OptionValue(true)]
        SLIC,
        /// <summary>
        /// SocketBusy3 and SocketRTF1 are string ids, while all the SocketTXPin ids use
        /// PinConverter.
        /// </summary>
        [Option(Name = "SocketBusy3", ConverterType = typeof(StringConverter))]
        [QcText("SocketBusy3")]
        [OptionValue(true)]
        SocketBusy3,
        [Option(Name = "SocketRTF1", ConverterType = typeof(StringConverter))]
        [QcText("SocketRTF1")]
        [OptionValue(true)]
        SocketRTF1,
        [Option(Name = "SocketTXPin1_in_CTRL", ConverterType = typeof(PinConverter))]
        [QcText("SocketTXPin1_in_CTRL")]
        [OptionValue(true)]
        SocketTXPin1_in_CTRL,
        [Option(Name = "SocketTXPin1_in_CUST", ConverterType = typeof(PinConverter))]
        [QcText("SocketTXPin1_in_CUST")]
        [OptionValue(true)]
        SocketTXPin1_in_CUST,
        [Option(Name = "SocketTXPin1_in_SPI", ConverterType = typeof(PinConverter))]
        [QcText("SocketTXPin1_in_SPI")]
        [OptionValue(true)]
        SocketTXPin1_in_SPI,
        [Option(Name = "SocketTXPin1_in_UART", ConverterType = typeof(PinConverter))]
        [QcText("SocketTXPin1_in_UART")]
        [OptionValue(true)]
        SocketTXPin1_in_UART,
        [Option(Name = "SocketTXPin2_CTRL", ConverterType = typeof(PinConverter))]
        [QcText("SocketTXPin2_CTRL")]
        [OptionValue(true)]
        SocketTXPin2_CTRL,
        [Option(Name = "SocketTXPin2_SPI", ConverterType = typeof(PinConverter))]
        [QcText("SocketTXPin2_SPI")]
        [OptionValue(true)]
        SocketTXPin2_SPI,
        [Option(Name = "SocketTXPin2_UART", ConverterType = typeof(PinConverter))]
        [QcText("SocketTXPin2_UART")]
        [OptionValue(true)]
        SocketTXPin2_UART,
        [Option(Name = "SocketTXPin3", ConverterType = typeof(PinConverter))]
        [QcText("SocketTXPin3")]
        [OptionValue(true)]
        SocketTXPin3,
        /// <summary>
        /// SoundOutputConverter, which only this member and VOICE_OUTPUT name.
        /// </summary>
        [Option(Name = "SoundOut", ConverterType = typeof(SoundOutputConverter))]
        [QcText("SoundOut")]
        [OptionValue(true)]
        SoundOut,
        [Option(Name = "SOutEdge", ConverterType = typeof(StringConverter))]
        [QcText("SOutEdge")]
        [OptionValue(true)]
        SOutEdge,
        [Option(Name = "Speed", ConverterType = typeof(StringConverter))]
        [Option(Name = "Speed", ConverterType = typeof(StringConverter), Section = SectionId.ACTION_IO)]
        [QcText("Speed")]
        [OptionValue(true)]
        Speed,
        /// <summary>
        /// SPI1_EN and SPI2_EN are string ids and SPI1_PORT is a switch id. None of them relates to
        /// the alias SPI1, which points at SPIMosi.
        /// </summary>
        [Option(Name = "SPI1_EN", ConverterType = typeof(StringConverter))]
        [QcText("SPI1_EN")]
        [OptionValue(true)]
        SPI1_EN,
        [Option(Name = "SPI1_PORT", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("SPI1_PORT")]
        [OptionValue(true)]
        SPI1_PORT,
        [Option(Name = "SPI2_EN", ConverterType = typeof(StringConverter))]
        [QcText("SPI2_EN")]
        [OptionValue(true)]
        SPI2_EN,
        /// <summary>
        /// Target of the alias SPI2 in the last block.
        /// </summary>
        [Option(Name = "SPI2Mosi", ConverterType = typeof(PortConverter))]
        [QcText("SPI2Mosi")]
        [OptionValue(true)]
        SPI2Mosi,
        /// <summary>
        /// Target of the alias SPI_EN in the last block.
        /// </summary>
        [Option(Name = "SPI_ENABLE", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("SPI_ENABLE")]
        [OptionValue(true)]
        SPI_ENABLE,
        /// <summary>
        /// The default SpiPbVdd.VDD is qualified because SpiPbVdd is also an alias of this member;
        /// SpiPbVdd is an extra QcText spelling as well.
        /// </summary>
        [Option(Name = "SPI_PB_VDD", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.SpiPbVdd>))]
        [QcText("SPI_PB_VDD"), QcText("SpiPbVdd")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.SpiPbVdd.VDD)]
        SPI_PB_VDD,
        [Option(Name = "SPI_SET", ConverterType = typeof(StringConverter))]
        [QcText("SPI_SET")]
        [OptionValue(true)]
        SPI_SET,
        /// <summary>
        /// SPI_MOSI is an extra QcText spelling. The alias SPI1 at the end points here and carries
        /// its own QcText SPI1, which reflection reads from that alias field and not from this one.
        /// </summary>
        [Option(Name = "SPIMosi", ConverterType = typeof(PortConverter))]
        [QcText("SPIMosi"), QcText("SPI_MOSI")]
        [OptionValue(true)]
        SPIMosi,
        [Option(Name = "SPIO", ConverterType = typeof(StringConverter))]
        [QcText("SPIO")]
        [OptionValue(true)]
        SPIO,
        [Option(Name = "SPIO1", ConverterType = typeof(StringConverter))]
        [QcText("SPIO1")]
        [OptionValue(true)]
        SPIO1,
        [Option(Name = "SPIO2", ConverterType = typeof(StringConverter))]
        [QcText("SPIO2")]
        [OptionValue(true)]
        SPIO2,
        [Option(Name = "SpiVerify", ConverterType = typeof(StringConverter))]
        [QcText("SpiVerify")]
        [OptionValue(true)]
        SpiVerify,
        [Option(Name = "STANDBY", ConverterType = typeof(StringConverter))]
        [QcText("STANDBY")]
        [OptionValue(true)]
        STANDBY,
        [Option(Name = "StandbyMode", ConverterType = typeof(StringConverter))]
        [QcText("StandbyMode")]
        [OptionValue(true)]
        StandbyMode,
        [Option(Name = "StatisticsPath", ConverterType = typeof(StringConverter))]
        [QcText("StatisticsPath")]
        [OptionValue(true)]
        StatisticsPath,
        /// <summary>
        /// Suart and SuartBaudRate carry no attributes, and neither is connected to UARTBAUDRATE.
        /// </summary>
        Suart,
        SuartBaudRate,
        [Option(Name = "SUB_MX00", ConverterType = typeof(StringConverter))]
        [QcText("SUB_MX00")]
        [OptionValue(true)]
        SUB_MX00,
        /// <summary>
        /// Switch id defaulting to DISABLE, with SW_Reset as an extra QcText spelling.
        /// </summary>
        [Option(Name = "SWReset", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("SWReset"), QcText("SW_Reset")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.OptionSwitch.DISABLE)]
        SWReset,
        /// <summary>
        /// SW_Reset_Level is an extra QcText spelling; the default is -1.
        /// </summary>
        [Option(Name = "SWResetLevel", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.SWResetLevel>))]
        [QcText("SWResetLevel"), QcText("SW_Reset_Level")]
        [OptionValue(true, DefaultValue = -1)]
        SWResetLevel,
        [Option(Name = "TARGET", ConverterType = typeof(StringConverter))]
        [QcText("TARGET")]
        [OptionValue(true)]
        TARGET,
        [Option(Name = "TARGET_NAME", ConverterType = typeof(StringConverter))]
        [QcText("TARGET_NAME")]
        [OptionValue(true)]
        TARGET_NAME,
        /// <summary>
        /// TEST_INPUT_PIN, TEST_OUTPUT_PIN, TestInPin and TestOutPin are four separate pin ids, and
        /// TestMode is a switch id.
        /// </summary>
        [Option(Name = "TEST_INPUT_PIN", ConverterType = typeof(PinConverter))]
        [QcText("TEST_INPUT_PIN")]
        [OptionValue(true)]
        TEST_INPUT_PIN,
        [Option(Name = "TEST_OUTPUT_PIN", ConverterType = typeof(PinConverter))]
        [QcText("TEST_OUTPUT_PIN")]
        [OptionValue(true)]
        TEST_OUTPUT_PIN,
        [Option(Name = "TestInPin", ConverterType = typeof(PinConverter))]
        [QcText("TestInPin")]
        [OptionValue(true)]
        TestInPin,
        [Option(Name = "TestMode", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("TestMode")]
        [OptionValue(true)]
        TestMode,
        [Option(Name = "TestOutPin", ConverterType = typeof(PinConverter))]
        [QcText("TestOutPin")]
        [OptionValue(true)]
        TestOutPin,
        /// <summary>
        /// The default ClockTimeBase.Us512 is qualified because ClockTimeBase is a member of this
        /// enum. Five aliases point here: OPTION_TIMEBASE, TIME_BASE, time_base, TimeBase and
        /// Timebase, the last equal to the script name.
        /// </summary>
        [Option(Name = "Timebase", ConverterType = typeof(ClockTimeBaseConverter))]
        [QcText("Timebase"), QcText("Time_Base")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.ClockTimeBase.Us512)]
        TIMEBASE,
        /// <summary>
        /// Alias TimeBase2. TIMEBASE_IN_US is a separate integer id defaulting to 0.
        /// </summary>
        [Option(Name = "TIMEBASE2", ConverterType = typeof(StringConverter))]
        [QcText("TIMEBASE2")]
        [OptionValue(true)]
        TIMEBASE2,
        [Option(Name = "TIMEBASE_IN_US", ConverterType = typeof(IntegerConverter))]
        [QcText("TIMEBASE_IN_US")]
        [OptionValue(true, DefaultValue = 0)]
        TIMEBASE_IN_US,
        [Option(Name = "TOUCH_COUNTER_MAX_VALUE", ConverterType = typeof(StringConverter))]
        [QcText("TOUCH_COUNTER_MAX_VALUE")]
        [OptionValue(true)]
        TOUCH_COUNTER_MAX_VALUE,
        [Option(Name = "TOUCH_OPTION", ConverterType = typeof(StringConverter))]
        [QcText("TOUCH_OPTION")]
        [OptionValue(true)]
        TOUCH_OPTION,
        /// <summary>
        /// Default 2; Touchkey_FrameRate beside it has no default.
        /// </summary>
        [Option(Name = "Touchkey_FastMode", ConverterType = typeof(IntegerConverter))]
        [QcText("Touchkey_FastMode")]
        [OptionValue(true, DefaultValue = 2)]
        TOUCHKEY_FASTMODE,
        [Option(Name = "Touchkey_FrameRate", ConverterType = typeof(IntegerConverter))]
        [QcText("Touchkey_FrameRate")]
        [OptionValue(true)]
        TOUCHKEY_FRAMERATE,
        [Option(Name = "TouchKeyDebounceInFrame", ConverterType = typeof(StringConverter))]
        [QcText("TouchKeyDebounceInFrame")]
        [OptionValue(true)]
        TouchKeyDebounceInFrame,
        /// <summary>
        /// The script name is Touchkey_WakeUp, and the QcText TouchKeyWakeup is also the member
        /// name. Uses OptionValueConverter over TouchKeyWakeup with no default.
        /// </summary>
        [Option(Name = "Touchkey_WakeUp", ConverterType = typeof(OptionValueConverter<global::Quaneno.QCode.TouchKeyWakeup>))]
        [QcText("Touchkey_WakeUp"), QcText("TouchKeyWakeup")]
        [OptionValue(true)]
        TouchKeyWakeup,
        /// <summary>
        /// TOUCHPAD_1_RANGE to TOUCHPAD_4_RANGE are four string ids.
        /// </summary>
        [Option(Name = "TOUCHPAD_1_RANGE", ConverterType = typeof(StringConverter))]
        [QcText("TOUCHPAD_1_RANGE")]
        [OptionValue(true)]
        TOUCHPAD_1_RANGE,
        [Option(Name = "TOUCHPAD_2_RANGE", ConverterType = typeof(StringConverter))]
        [QcText("TOUCHPAD_2_RANGE")]
        [OptionValue(true)]
        TOUCHPAD_2_RANGE,
        [Option(Name = "TOUCHPAD_3_RANGE", ConverterType = typeof(StringConverter))]
        [QcText("TOUCHPAD_3_RANGE")]
        [OptionValue(true)]
        TOUCHPAD_3_RANGE,
        [Option(Name = "TOUCHPAD_4_RANGE", ConverterType = typeof(StringConverter))]
        [QcText("TOUCHPAD_4_RANGE")]
        [OptionValue(true)]
        TOUCHPAD_4_RANGE,
        /// <summary>
        /// Uart, UART_CONFIG and UART_MODE are three ids on UartModeConverter, and only UART_MODE
        /// has a default.
        /// </summary>
        [Option(Name = "Uart", ConverterType = typeof(UartModeConverter))]
        [QcText("Uart")]
        [OptionValue(true)]
        Uart,
        [Option(Name = "UART_CONFIG", ConverterType = typeof(UartModeConverter))]
        [QcText("UART_CONFIG")]
        [OptionValue(true)]
        UART_CONFIG,
        /// <summary>
        /// The default UartMode.DISABLE is qualified because UartMode is also an alias; UartMode is
        /// an extra QcText spelling too.
        /// </summary>
        [Option(Name = "UART_MODE", ConverterType = typeof(UartModeConverter))]
        [QcText("UART_MODE"), QcText("UartMode")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.Compiler.UartMode.DISABLE)]
        UART_MODE,
        /// <summary>
        /// Integer with default 0. The aliases UartBaudRate and UartBaudrate differ only in case
        /// and are both valid, distinct C# names.
        /// </summary>
        [Option(Name = "UARTBAUDRATE", ConverterType = typeof(IntegerConverter))]
        [QcText("UARTBAUDRATE")]
        [OptionValue(true, DefaultValue = 0)]
        UARTBAUDRATE,
        [Option(Name = "UartDataBitCount", ConverterType = typeof(StringConverter))]
        [QcText("UartDataBitCount")]
        [OptionValue(true)]
        UartDataBitCount,
        /// <summary>
        /// Carries no attributes.
        /// </summary>
        UARTIRPolarityInversion,
        [Option(Name = "UartParity", ConverterType = typeof(StringConverter))]
        [QcText("UartParity")]
        [OptionValue(true)]
        UartParity,
        [Option(Name = "UartParityBitCount", ConverterType = typeof(IntegerConverter))]
        [QcText("UartParityBitCount")]
        [OptionValue(true)]
        UartParityBitCount,
        /// <summary>
        /// UartRxData, UartRxPin, UartTxData and UartTxPin are four separate pin ids.
        /// </summary>
        [Option(Name = "UartRxData", ConverterType = typeof(PinConverter))]
        [QcText("UartRxData")]
        [OptionValue(true)]
        UartRxData,
        [Option(Name = "UartRxPin", ConverterType = typeof(PinConverter))]
        [QcText("UartRxPin")]
        [OptionValue(true)]
        UartRxPin,
        [Option(Name = "UartRxTimeout", ConverterType = typeof(StringConverter))]
        [QcText("UartRxTimeout")]
        [OptionValue(true)]
        UartRxTimeout,
        [Option(Name = "UartStop", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("UartStop")]
        [OptionValue(true)]
        UartStop,
        [Option(Name = "UartTimerIndex", ConverterType = typeof(IntegerConverter))]
        [QcText("UartTimerIndex")]
        [OptionValue(true, DefaultValue = 0)]
        UartTimerIndex,
        [Option(Name = "UartTxData", ConverterType = typeof(PinConverter))]
        [QcText("UartTxData")]
        [OptionValue(true)]
        UartTxData,
        [Option(Name = "UartTxPin", ConverterType = typeof(PinConverter))]
        [QcText("UartTxPin")]
        [OptionValue(true)]
        UartTxPin,
        /// <summary>
        /// An ordinary attributed string id; its value is not UNKNOWN's 0.
        /// </summary>
        [Option(Name = "UNSUPPORTED", ConverterType = typeof(StringConverter))]
        [QcText("UNSUPPORTED")]
        [OptionValue(true)]
        UNSUPPORTED,
        [Option(Name = "USE_I2C_SLAVE", ConverterType = typeof(StringConverter))]
        [QcText("USE_I2C_SLAVE")]
        [OptionValue(true)]
        USE_I2C_SLAVE,
        [Option(Name = "USE_SPI_DUALS", ConverterType = typeof(StringConverter))]
        [QcText("USE_SPI_DUALS")]
        [OptionValue(true)]
        USE_SPI_DUALS,
        [Option(Name = "USE_SPI_PLAY", ConverterType = typeof(StringConverter))]
        [QcText("USE_SPI_PLAY")]
        [OptionValue(true)]
        USE_SPI_PLAY,
        [Option(Name = "UseADvance", ConverterType = typeof(StringConverter))]
        [Option(Name = "UseADvance", ConverterType = typeof(StringConverter), Section = SectionId.ACTION_IO)]
        [QcText("UseADvance")]
        [OptionValue(true)]
        UseADvance,
        [Option(Name = "USED_RAM", ConverterType = typeof(StringConverter))]
        [QcText("USED_RAM")]
        [OptionValue(true)]
        USED_RAM,
        [Option(Name = "UseEdge", ConverterType = typeof(StringConverter))]
        [Option(Name = "UseEdge", ConverterType = typeof(StringConverter), Section = SectionId.ACTION_IO)]
        [QcText("UseEdge")]
        [OptionValue(true)]
        UseEdge,
        [Option(Name = "UseLevel", ConverterType = typeof(StringConverter))]
        [QcText("UseLevel")]
        [OptionValue(true)]
        UseLevel,
        [Option(Name = "UseMelodyHold", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("UseMelodyHold")]
        [OptionValue(true)]
        UseMelodyHold,
        [Option(Name = "VALUE_FQID_SLOW_DOWN", ConverterType = typeof(StringConverter))]
        [QcText("VALUE_FQID_SLOW_DOWN")]
        [OptionValue(true)]
        VALUE_FQID_SLOW_DOWN,
        [Option(Name = "VCC_15_VOLTAGE", ConverterType = typeof(StringConverter))]
        [QcText("VCC_15_VOLTAGE")]
        [OptionValue(true)]
        VCC_15_VOLTAGE,
        /// <summary>
        /// Same converter and default as OPTION_VOLTAGE, but a separate id.
        /// </summary>
        [Option(Name = "VDD_VOLTAGE", ConverterType = typeof(VddVoltageConverter))]
        [QcText("VDD_VOLTAGE")]
        [OptionValue(true, DefaultValue = global::Quaneno.Core.VddVoltage.None)]
        VDD_VOLTAGE,
        [Option(Name = "VddSelect", ConverterType = typeof(VddVoltageConverter))]
        [QcText("VddSelect")]
        [OptionValue(true)]
        VddSelect,
        [Option(Name = "VOICE", ConverterType = typeof(StringConverter))]
        [QcText("VOICE")]
        [OptionValue(true)]
        VOICE,
        /// <summary>
        /// The default VoiceOutput.PWM is qualified because VoiceOutput is also an alias.
        /// VoiceOutput is an extra QcText spelling, and the aliases are VoiceOutput and
        /// OPTION_VOICEOUTPUT.
        /// </summary>
        [Option(Name = "Voice_Output", ConverterType = typeof(SoundOutputConverter))]
        [QcText("Voice_Output"), QcText("VoiceOutput")]
        [OptionValue(true, DefaultValue = global::Quaneno.QCode.VoiceOutput.PWM)]
        VOICE_OUTPUT,
        /// <summary>
        /// Carries no attributes. VOL and VolumeControl after it are switch ids, and VolumeOffset
        /// is an integer defaulting to 0.
        /// </summary>
        VoiceVolume,
        [Option(Name = "VOL", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("VOL")]
        [OptionValue(true)]
        VOL,
        [Option(Name = "VolumeControl", ConverterType = typeof(OptionSwitchConverter))]
        [QcText("VolumeControl")]
        [OptionValue(true)]
        VolumeControl,
        [Option(Name = "VolumeOffset", ConverterType = typeof(IntegerConverter))]
        [QcText("VolumeOffset")]
        [OptionValue(true, DefaultValue = 0)]
        VolumeOffset,
        /// <summary>
        /// Carries no attributes.
        /// </summary>
        WakupValidPeriod,
        /// <summary>
        /// BASE64K, COMPATIBLE and NORMAL_MODE are the last members with an implicit value. A
        /// member added between NORMAL_MODE and ACTION_FRAME_RATE would continue that count.
        /// </summary>
        [Option(Name = "BASE64K", ConverterType = typeof(StringConverter))]
        [QcText("BASE64K")]
        [OptionValue(true)]
        BASE64K,
        [Option(Name = "COMPATIBLE", ConverterType = typeof(StringConverter))]
        [QcText("COMPATIBLE")]
        [OptionValue(true)]
        COMPATIBLE,
        [Option(Name = "NORMAL_MODE", ConverterType = typeof(StringConverter))]
        [QcText("NORMAL_MODE")]
        [OptionValue(true)]
        NORMAL_MODE,
        /// <summary>
        /// From here on, each member only names an existing value, so no new option is created.
        /// Enum.GetValues lists a shared value once for each of its names, and ToString on such a
        /// value returns one of those names without the language fixing which. Each alias refers to
        /// its target by name, so renaming a target means renaming it here too.
        /// </summary>
        ACTION_FRAME_RATE = ACTION_FRAMERATE,
        ActionCompression = ACTION_COMPRESSION,
        ActionFrameRate = ACTION_FRAMERATE,
        Body = BODY,
        Client = CLIENT,
        Clock = CLOCK,
        Compression = COMPRESSION,
        Debounce = DEBOUNCE,
        Fd = FD,
        FRAME_RATE = FRAMERATE,
        FrameRate = FRAMERATE,
        /// <summary>
        /// Points at SERIAL_CONTROL_MODE, as do oid_SerialControlMode, SerialControl_Mode and
        /// SerialControlMode.
        /// </summary>
        ft2_SerialControlMode = SERIAL_CONTROL_MODE,
        I2cMode = I2C_MODE,
        InterruptService = INTERRUPT_SERVICE,
        /// <summary>
        /// Invalid, NONE, UNDEFINED, Undefined and Unexist are further names for UNKNOWN besides
        /// None, so a test against any of them is a test for 0.
        /// </summary>
        Invalid = UNKNOWN,
        Ir = IR,
        IR_Bit = IR_BIT,
        /// <summary>
        /// ir_carry and oid_IrCarry both point at IrCarry, not at old_IR_CARRY or any of the other
        /// IrCarryConverter ids.
        /// </summary>
        ir_carry = IrCarry,
        /// <summary>
        /// This alias of OPTION_IRFREQ has the same spelling as that option's script name.
        /// </summary>
        IR_Freq = OPTION_IRFREQ,
        ir_freq = OPTION_IRFREQ,
        ir_rx = IR_RX,
        IR_TX_PIN = IRTXPIN,
        IrBit = IR_BIT,
        irbit = IR_BIT,
        IrCrc = IR_CRC,
        IrFreq = OPTION_IRFREQ,
        IRMode = OPTION_IRMODE,
        IrMode = OPTION_IRMODE,
        irmode = OPTION_IRMODE,
        IRRXPIN = IR_RX_PIN,
        IrTxPin = IRTXPIN,
        LvdDebounce = QOP_LVD_DEBOUNCE,
        LvdPOD = LVD_POD,
        LvdPod = LVD_POD,
        MatrixDebounce = MATRIX_DEBOUNCE,
        MatrixScanDelay = MATRIX_SCAN_DELAY,
        NONE = UNKNOWN,
        /// <summary>
        /// These oid_ aliases map onto members with other names. Real oid_ members such as
        /// oid_KeyPOT are separate ids with their own attributes.
        /// </summary>
        oid_AutoRamp = AUTO_RAMP,
        oid_DebounceTime = DebounceTime,
        oid_DirectDebounceTime = DIRECT_DEBOUNCE_TIME,
        oid_IrCarry = IrCarry,
        oid_IrCrc = IR_CRC,
        oid_MatrixDebounceTime = MATRIX_DEBOUNCE_TIME,
        oid_PwmStep = PWMSTEP,
        oid_SerialControlMode = SERIAL_CONTROL_MODE,
        oid_SerialControlPinData = SERIAL_CONTROL_PIN_DATA,
        oid_SerialControlSpiClockTrigger = SERIAL_CONTROL_SPI_CLOCK_TRIGGER,
        /// <summary>
        /// Points at ACTION_COMPRESSION, not at OPTION_ACTIONCOMPRESSION2.
        /// </summary>
        OPTION_ACTIONCOMPRESSION = ACTION_COMPRESSION,
        /// <summary>
        /// The trailing underscore is part of the name as written.
        /// </summary>
        OPTION_ACTIONFRAMERATE_ = ACTION_FRAMERATE,
        OPTION_BODY = BODY,
        OPTION_CLIENT = CLIENT,
        OPTION_CLOCK = CLOCK,
        OPTION_DEBOUNCE = DEBOUNCE,
        OPTION_FRAMERATE = FRAMERATE,
        OPTION_INTERRUPTSERVICE = INTERRUPT_SERVICE,
        OPTION_IRRXPIN = IR_RX_PIN,
        OPTION_IRTXPIN = IRTXPIN,
        OPTION_RANDOM = RANDOM,
        OPTION_RESETPIN = RESET_PIN,
        OPTION_RFCCX = RFC_CX,
        OPTION_RFCRR = RFC_RR,
        OPTION_RFCRS = RFC_RS,
        OPTION_TIMEBASE = TIMEBASE,
        OPTION_VOICEOUTPUT = VOICE_OUTPUT,
        Osc = OSC,
        OscMode = OSC_MODE,
        PackageTestMode = PACKAGE_TEST_MODE,
        PackageTestModeInput = PACKAGE_TEST_MODE_INPUT,
        PackageTestModeOutput = PACKAGE_TEST_MODE_OUTPUT,
        Power_On_Trigger = OPTION_POWERONTRIGGER,
        POWERON_TRIGGER = OPTION_POWERONTRIGGER,
        PowerOnTrigger = OPTION_POWERONTRIGGER,
        PwmCurrent = PWMCURRENT,
        PwmFrameRate = PWM_FRAME_RATE,
        /// <summary>
        /// One of four aliases of ACTION_COMPRESSION, together with ActionCompression,
        /// OPTION_ACTIONCOMPRESSION and QCODE_OPTION_ID_AIO_ACTION_COMPRESSION.
        /// </summary>
        QCODE_OPTION_ID_ACTION_COMPRESSION = ACTION_COMPRESSION,
        Qfid = QFID,
        QFID_MODE = QFIDMODE,
        QfidFunction = QFID_FUNCTION,
        /// <summary>
        /// Unlike the attributed QOP_ members, this is only a second name for IR.
        /// </summary>
        QOP_IR = IR,
        Ramp = OPTION_RAMP,
        Random = RANDOM,
        random = RANDOM,
        RAPID_OFF = QOP_RAPID_OFF,
        RapidOff = QOP_RAPID_OFF,
        Reset = RESET,
        RESETMODE = RESET_MODE,
        ResetMode = RESET_MODE,
        RESETPIN = RESET_PIN,
        ResetPin = RESET_PIN,
        SC_SPI_Clock = SC_SPI_CLOCK,
        SC_SPI_Data = SC_SPI_DATA,
        SC_SPIDATA = SC_SPI_DATA,
        SERIALCONTROL = SERIAL_CONTROL,
        SerialControl = SERIAL_CONTROL,
        SerialControl_Mode = SERIAL_CONTROL_MODE,
        SerialControlClock = SERIAL_CONTROL_CLOCK,
        SerialControlData = SERIAL_CONTROL_DATA,
        SerialControlMode = SERIAL_CONTROL_MODE,
        SerialMode = SERIAL_MODE,
        SHORT_DEBOUNCE_PINS = OPTION_SHORTDEBOUNCEPINS,
        ShortDebouncePin = SHORT_DEBOUNCE_PIN,
        ShortDebouncePins = OPTION_SHORTDEBOUNCEPINS,
        /// <summary>
        /// SPI and Spi both point at OPT_SPI, whose script name is SPI. SPI1 and SPI2 at the end
        /// point at other members.
        /// </summary>
        SPI = OPT_SPI,
        Spi = OPT_SPI,
        SpiPbVdd = SPI_PB_VDD,
        TIME_BASE = TIMEBASE,
        time_base = TIMEBASE,
        TimeBase = TIMEBASE,
        Timebase = TIMEBASE,
        TimeBase2 = TIMEBASE2,
        UartBaudRate = UARTBAUDRATE,
        UartBaudrate = UARTBAUDRATE,
        UartMode = UART_MODE,
        UNDEFINED = UNKNOWN,
        Undefined = UNKNOWN,
        Unexist = UNKNOWN,
        VoiceOutput = VOICE_OUTPUT,
        VOLTAGE = OPTION_VOLTAGE,
        Voltage = OPTION_VOLTAGE,
        /// <summary>
        /// Together with QCODE_OPTION_ID_AIO_ACTION_FRAME_RATE, adds prefixed names for the values
        /// of ACTION_COMPRESSION and ACTION_FRAMERATE.
        /// </summary>
        QCODE_OPTION_ID_AIO_ACTION_COMPRESSION = ACTION_COMPRESSION,
        QCODE_OPTION_ID_AIO_ACTION_FRAME_RATE = ACTION_FRAMERATE,
        /// <summary>
        /// The third C# name for OPTION_SHORTDEBOUNCEPINS, and the same spelling as its script
        /// name.
        /// </summary>
        ShortDebounce = OPTION_SHORTDEBOUNCEPINS,
        // One option that the compilers read under several ids (071: SPI1/SPI2 are the SPI ports;
        // 070: the SPI enable, the IR bit length and the serial control under several names).
        [QcText("SPI1")] SPI1 = SPIMosi,
        /// <summary>
        /// An attribute on an alias belongs to the alias field itself. Reflection over SPI2 finds
        /// QcText SPI2, and over SPI2Mosi finds that member's own attributes, although both fields
        /// hold the same value.
        /// </summary>
        [QcText("SPI2")] SPI2 = SPI2Mosi,
        /// <summary>
        /// Points at SPI_ENABLE, not at the string ids SPI1_EN and SPI2_EN.
        /// </summary>
        [QcText("SPI_EN")] SPI_EN = SPI_ENABLE,
        /// <summary>
        /// IrBitMode, IrBitNumber and IR_PROGRESS_BIT all equal IR_BIT, and each adds one QcText
        /// spelling.
        /// </summary>
        [QcText("IrBitMode")] IrBitMode = IR_BIT,
        [QcText("IrBitNumber")] IrBitNumber = IR_BIT,
        [QcText("IR_PROGRESS_BIT")] IR_PROGRESS_BIT = IR_BIT,
        /// <summary>
        /// Every member of this last block has an explicit value. A member added after it without
        /// one would take SERIAL_CONTROL plus one, which is SERIAL_CONTROL_CLOCK, and would quietly
        /// become a second name for that option.
        /// </summary>
        [QcText("SERIALPORTCONTROL")] SERIALPORTCONTROL = SERIAL_CONTROL,
    }
}

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Extension methods on OptionId; Supports is the only one.
    /// </summary>
    static class OptionIdExtensions
    {
        /// <summary>
        /// True when the option has a value entry that accepts the body.
        /// </summary>
        public static bool Supports(this OptionId id, Quaneno.Core.IMaskRom body)
        {
            // Builds a new OptionIdManager on every call and keeps nothing between calls. The
            // result is only whether GetAccept returns an entry, whatever that entry is.
            return new OptionIdManager().GetAccept(id, body) != null;
        }
    }
}
