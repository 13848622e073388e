/*
 * Declares the enumerations shared by the project options, pin setup and file handling. Many
 * members carry DescriptionAttribute text that converters and parsers match. Many are aliases that
 * reuse another member's value, and for such a value ToString and Enum.GetName return one of its
 * names with no promise which, so compare values, not names. DefaultValueAttribute is metadata
 * only: a field of one of these types still starts at 0, and for some enums 0 names no member.
 * IOPinUsedType is a 64-bit flags enum that packs a category bit, two direction bits and, for some
 * pins, a number in bits 60 to 63.
 */
using System;
using System.ComponentModel;
using Quaneno.Core;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// This describe action IO pins argument type.
    /// Because some part num can modify some argunements, so need this info.
    /// </summary>
    [Flags]
    [DefaultValue(IOPinUsedType.GpioOutput)]
    public enum IOPinUsedType : ulong
    {
        /// <summary>
        /// Zero is the value an unset field holds, not the GpioOutput that DefaultValue names;
        /// IGNORE is an alias of it.
        /// </summary>
        None = 0,

        /// <summary>
        /// These are the two direction bits. ORing a category bit with one of them gives a
        /// directional value, so GpioInput is bit 33 plus bit 0, or 0x200000001.
        /// </summary>
        _input = 1 << 0,
        _output= 1 << 1,

        /// <summary>
        /// The single-bit special functions take bits 2 to 18 and skip bit 10, which GNDReference
        /// takes further down; all of them fall inside SpecialFuncMask.
        /// </summary>
        Reset = 1 << 2,
        OscillatorIN = 1 << 3,
        OscillatorOUT = 1 << 4,
        IR_TX = 1 << 5,
        IR_Wakeup_SW_RX = 1 << 6,
        IR_Wakeup_HW_RX = 1 << 7,
        IR_Wakeup_HW_GND = 1 << 8,
        IR_Wakeup_HW = 1 << 9,
        ComparatorMINUS = 1 << 11,
        ComparatorPLUS = 1 << 12,

        Touch = 1 << 13,

        PWM = 1 << 14,

        RESERVE = 1 << 15,
        SPI = 1u << 16,
        RFID_TX = 1 << 17,
        ADC_Input = 1 << 18,

        /// <summary>
        /// The category bits for GPIO-style pins start at bit 33, above the 32 bits SpecialFuncMask
        /// covers, so the only bits the two masks share are the direction bits.
        /// </summary>
        Gpio = 1ul << 33,

        Matrix = 1ul << 34,

        SerialControl = 1ul << 35,

        IR_RX = 1ul << 36,

        RFIDEnable = 1ul << 37,

        RFID_RX = 1ul << 38,

        RFID_Slow = 1ul << 39,

        RFC = 1ul << 40,

        I2C = 1ul << 41,

        LED_String = 1ul << 43,
        AMP = 1ul << 44,

        IR_Wakeup_GND = 1ul << 45,

        UART_TX = 1ul << 46,

        UART_RX = 1ul << 47,

        EXPANDER = 1ul << 48,


        //IO Collection
        GpioInput = Gpio | _input,
        GpioOutput = Gpio | _output,

        KeyMatrixInput = Matrix | _input,
        KeyMatrixOutput = Matrix | _output,

        SpiInput = SPI | _input,
        SpiOutput = SPI | _output,

        SerialControlInput = SerialControl | _input,
        SerialControlOutput = SerialControl | _output,

        /// <summary>
        /// I2C, RFC and EXPANDER use the two low bits as a two-bit code, not as directions. So
        /// I2C_Data has exactly the bits of I2C | _input, and RFC_RR equals RFC itself. Match these
        /// by equality, since testing the _input bit or HasFlag(RFC) cannot tell the sub-values
        /// apart.
        /// </summary>
        I2C_Data = I2C | 0b01,
        I2C_Clock = I2C | 0b10,

        RFC_RR = RFC | 0b00,
        RFC_RRL = RFC | 0b11,
        RFC_RS = RFC | 0b01,
        RFC_CX = RFC | 0b10,

        EXPANDER_SDA = EXPANDER | 0b01,
        EXPANDER_SCL = EXPANDER | 0b10,

        /// <summary>
        /// Uses the AMP bit with the output bit, so it equals AMP | _output.
        /// </summary>
        SoundLocCtrl = AMP | _output,

        /// <summary>
        /// Covers bits 0 to 31: both direction bits, every special function from bit 2 up,
        /// GNDReference, and the single-bit values at bits 19 to 31 declared below.
        /// </summary>
        SpecialFuncMask = uint.MaxValue,
        /// <summary>
        /// Covers the direction bits, bits 33 to 45 (with bit 42 given as a raw shift), bit 48, and
        /// bit 49 as a raw shift. So value &amp; GpioMask is nonzero for any value holding one of
        /// these bits, including the numbered groups built on bits 42 and 49.
        /// </summary>
        GpioMask = Gpio | Matrix | SerialControl | IR_RX | RFIDEnable | RFID_RX | RFID_Slow | RFC | I2C | LED_String | AMP | IR_Wakeup_GND | EXPANDER | (1ul << 42) | (1ul << 49) | _input | _output,
        /// <summary>
        /// Together the two masks cover bits 0 to 31, 33 to 45, 48 and 49.
        /// </summary>
        AllMask = SpecialFuncMask | GpioMask,
        /// <summary>
        /// Takes bit 10, the gap in the special-function run, so it falls inside SpecialFuncMask.
        /// </summary>
        GNDReference = 1ul << 10,
        VDD = 1ul << 19,
        DevicePowerDetect = 1ul << 20,
        C_Fraction = 1ul << 21,
        Stream = 1ul << 22,
        GA = 1ul << 23,
        P16 = 1ul << 24,
        P17 = 1ul << 25,
        P32 = 1ul << 26,
        P33 = 1ul << 27,
        P0_1_弱上拉_下降触发_禁用_高 = 1ul << 28,
        P1_6_弱上拉_下降触发_无唤醒_高 = 1ul << 29,
        TM = 1ul << 30,
        /// <summary>
        /// Single-bit values from bit 31 up use 1ul. An int 1 &lt;&lt; 31 is negative and would
        /// widen to a ulong with bits 31 to 63 all set, while the int shifts above stop at bit 18
        /// and stay positive.
        /// </summary>
        TM1 = 1ul << 31,

        // Names the Q-Code editor uses. A direct-key pin is used as GpioInput or GpioOutput whatever
        // its dialog calls it; the parsers set only these two.
        UseDirectInput = GpioInput,
        DRIVE_OUT_HIGH = GpioInput,
        DirectAssigned = GpioInput,
        InSignal = GpioInput,
        NormalOutput = GpioInput,
        Input_58BIT = GpioInput,
        Output_58BIT = GpioOutput,
        EdgeTrigger = GpioOutput,
        OUT = GpioOutput,
        DefaultIO = Gpio,
        DGT_GPIO = Gpio,
        PWMIO = PWM,
        UseAnalogInput = ADC_Input,
        IGNORE = None,
        SyncClock = I2C_Clock,
        SyncData = I2C_Data,
        QFID_DE = RFID_Slow,
        MJNX1_IRInput = IR_RX,
        LEDSingle = LED_String,

        AudioIn = 1ul << 32,
        WAKEUP = 1ul << 50,
        BasicTimer = 1ul << 51,
        /// <summary>
        /// RemoteSignalIn and RemoteSignalOut share bit 52 and differ only in the direction bit.
        /// </summary>
        RemoteSignalIn = (1ul << 52) | _input,
        RemoteSignalOut = (1ul << 52) | _output,
        Detect = 1ul << 53,
        IntExt1 = 1ul << 54,
        IntExt2 = 1ul << 55,
        SEGED = 1ul << 56,
        Status = 1ul << 57,
        LPR = 1ul << 58,

        /// <summary>
        /// Voice output pins: bit 59 and their number in bits 60-63, so each is its own value.
        /// </summary>
        AD9 = (1ul << 59) | (1ul << 60),
        /// <summary>
        /// The number field takes bits 60 to 63, so ADAC_OUT, number 2, is bit 59 plus bit 61.
        /// </summary>
        ADAC_OUT = (1ul << 59) | (2ul << 60),
        PWM4_OUT = (1ul << 59) | (3ul << 60),
        PWM5_OUT = (1ul << 59) | (4ul << 60),
        PWM6_OUT = (1ul << 59) | (5ul << 60),
        PWM7_OUT = (1ul << 59) | (6ul << 60),
        /// <summary>
        /// DAC_OUT's number 7 sets bits 60, 61 and 62, so it holds every bit of AD9, ADAC_OUT and
        /// PWM5_OUT (numbers 1, 2 and 4), and HasFlag on any of them returns true. Compare these
        /// numbered values with equality.
        /// </summary>
        DAC_OUT = (1ul << 59) | (7ul << 60),
        /// <summary>
        /// Number 8 is bit 63 alone, the top bit of the field, so this value turns negative if cast
        /// to long.
        /// </summary>
        DAC_OUT1 = (1ul << 59) | (8ul << 60),
        Enable_DAC_SPI0_VDD_33 = (1ul << 59) | (9ul << 60),

        /// <summary>
        /// Pin functions of the Q-Code converter: bit 49 and their number in bits 60-63.
        /// </summary>
        InputDigital = (1ul << 49) | (1ul << 60),
        /// <summary>
        /// These values reuse the same number field, so InputDigital and AD9 both carry bit 60 and
        /// differ only in having bit 49 or bit 59. Check bit 49 or bit 59 before reading the number
        /// as value &gt;&gt; 60.
        /// </summary>
        OutputDigitalImpulse = (1ul << 49) | (2ul << 60),
        OutputDigitalHigh = (1ul << 49) | (3ul << 60),
        OutputAnalogColorR = (1ul << 49) | (4ul << 60),
        OutputAnalogColorG = (1ul << 49) | (5ul << 60),
        OutputAnalogColorB = (1ul << 49) | (6ul << 60),
        OutputAnalogBrightness = (1ul << 49) | (7ul << 60),

        /// <summary>
        /// Pins of the NY5 package test mode and the NX1 external flash reset: bit 42 and their number
        /// in bits 60-63. A direct key is the editor's direct-key input.
        /// </summary>
        DIRECT = UseDirectInput,
        /// <summary>
        /// Bit 42 lies inside GpioMask, so value &amp; GpioMask is nonzero for each of these, while
        /// their number bits lie outside both masks.
        /// </summary>
        DO = (1ul << 42) | (1ul << 60),
        OE = (1ul << 42) | (2ul << 60),
        SOE = (1ul << 42) | (3ul << 60),
        T8SEL = (1ul << 42) | (4ul << 60),
        DI = (1ul << 42) | (5ul << 60),
        GENERAL_IO = (1ul << 42) | (6ul << 60),
        ExternalFlashReset = (1ul << 42) | (7ul << 60),
    }

    /// <summary>
    /// EMPTY is the first member and so has the value 0, which an unset field holds and which
    /// matches this DefaultValue.
    /// </summary>
    [DefaultValue(IOArgumentType.EMPTY)]
    public enum IOArgumentType
    {
        
        [Description("none")]
        EMPTY,

        /// <summary>
        /// Members up to LARGE take implicit values in declaration order, from WEAK at 1 to LARGE
        /// at 24. Inserting a member here renumbers every implicit member after it and changes the
        /// meaning of any stored number.
        /// </summary>
        [Description("weak")]
        WEAK,
        [Description("strong")]
        STRONG,

        [Description("floating")]
        FLOAT,
        [Description("pull-high")]
        PULL_HIGH,
        [Description("pull-low")]
        PULL_LOW,
        [Description("io_pull-high")]
        IO_PULL_HIGH,

        [Description("io_open-drain")]
        IO_OPEN_DRAIN,
        [Description("registerph")]
        RESISTOR_PH,

        [Description("low")]
        LOW,
        [Description("high")]
        HIGH,

        [Description("cmos")]
        CMOS,
        [Description("open-drain")]
        OPEN_DRAIN,

        [Description("sink")]
        SINK,
        [Description("drive")]
        DRIVE,

        [Description("100%")]
        S100,
        [Description("83%")]
        S83,
        [Description("50%")]
        S50,
        [Description("33%")]
        S33,

        [Description("normal")]
        NORMAL,
        [Description("constant")]
        CONST,
        [Description("constant_50%")]
        CONST_50,
        [Description("constant_66%")]
        CONST_66,
        [Description("constant_100%")]
        CONST_100,

        [Description("large")]
        LARGE,
        /// <summary>
        /// Explicit numbering restarts at 100, leaving 25 to 99 unused, so the implicit block above
        /// can grow without colliding with the members from here on.
        /// </summary>
        [Description("FALL")]
        FALL = 100,
        [Description("Rising")]
        Rising = 101,
        Both = 102,
        Trigger = 103,
        LEVEL_SHIFT = 104,
        BUSY_H = 105,
        BUSY_L = 106,
        Initial = 107,
        [Description("KEY_IDLE")]
        KEY_IDLE = 108,
        [Description("KEY_INPUT_NORMAL_OPEN")]
        KEY_INPUT_NORMAL_OPEN = 109,
        [Description("KEY_SCAN_100MS")]
        KEY_SCAN_100MS = 110,
        FIXED_HT = 111,
        FIXED_LT = 112,
        OD_CHK = 113,
        PULL_CHK = 114,
        PIN = 115,
        SMALL = 116,
        CTMU = 117,
        FAST_PULL = 118,
        MOS = 119,
        施密特 = 120,
        _4mA = 121,
        ConnectCmosArbitrary = 122,
        ConnectCmosNone = 123,
        CurrentCmosActive = 124,
        CurrentCmosArbitrary = 125,
        CurrentCmosNone = 126,

        // Names the Q-Code editor uses for the values above.
        NotConfigurated = EMPTY,
        ActiveLow = WEAK,
        ActiveHIgh = STRONG,
        SINGLE_RESISTOR_WEAK = WEAK,
        SINGLE_RESISTOR_STRONG = STRONG,
        PulseLow = LOW,
        PulseHigh = HIGH,
        MatrixHighSink = SINK,
        MatrixLowDrive = DRIVE,
        IoRate125KHz25mA = S100,
        IoRateAsFastAsPossible = S83,
        IoRate850KHz10mA = S50,
        IoRate500KHz5mA = S33,
        PulseHold = CONST,
        PulseDuty50 = CONST_50,
        PulseDuty66 = CONST_66,
        PulseDuty100 = CONST_100,
        NEGATIVE = FALL,
        POSITIVE = Rising,
        INPUT_TOGGLE = KEY_INPUT_NORMAL_OPEN,
        L = KEY_SCAN_100MS,
        PROTECTION = KEY_IDLE,

        // The visitors look the I/O section text up in lower case, so these texts are lower case.
        [Description("analoginput")]
        AnalogInput = 127,
        /// <summary>
        /// Numbering resumes at 127, right after CurrentCmosNone at 126, so these names get new
        /// values instead of aliasing earlier ones.
        /// </summary>
        [Description("touchinput")]
        TouchInput = 128,
        [Description("const_0")]
        CONST_0 = 129,
        [Description("const_1")]
        CONST_1 = 130,
        [Description("change")]
        Change = 131,
        [Description("constantcurrentsource20")]
        ConstantCurrentSource20 = 132,
        [Description("constantcurrentsource24")]
        ConstantCurrentSource24 = 133,
        [Description("i_16")]
        I_16 = 134,
        [Description("i_32")]
        I_32 = 135,
        [Description("led8")]
        LED8 = 136,
        [Description("userdefine")]
        USERDEFINE = 137,
        [Description("single_output_pwm")]
        SINGLE_OUTPUT_PWM = 138,
        [Description("single_pwm_curve")]
        SINGLE_PWM_CURVE = 139,
        [Description("tgia")]
        TGIA = 140,
        [Description("tgib")]
        TGIB = 141,
        [Description("tpwm100")]
        TPWM100 = 142,
        [Description("tpwm75")]
        TPWM75 = 143,
        [Description("tpwm50")]
        TPWM50 = 144,
        [Description("tpwm25")]
        TPWM25 = 145,
        [Description("vapullup")]
        VAPullUp = 146,
        [Description("vapulldown")]
        VAPullDown = 147,
    }

    /// <summary>
    /// Each mode is its own bit, so modes combine: Spi | Ir is 10, and HasFlag(Spi) is true on it.
    /// None, 0, means no mode.
    /// </summary>
    [Flags]
    public enum SerialControlMode
    {
        None = 0,

        Auto = 1,
        Spi = 2,
        Ny3 = 4,
        Ir = 8
    }

    /// <summary>
    /// The F_0_512 that DefaultValue names is 7, counting from None at 0, while an unset field such
    /// as ProjectOptions.TimeBaseMode holds None.
    /// </summary>
    [DefaultValue(TimeBaseMode.F_0_512)]
    public enum TimeBaseMode
    {
        None = 0,
        [Description("0.0625ms")]
        F_0_0625,
        [Description("0.064ms")]
        F_0_064,
        [Description("0.125ms")]
        F_0_125,
        [Description("0.128ms")]
        F_0_128,
        [Description("0.25ms")]
        F_0_250,

        [Description("0.256ms")]
        F_0_256,

        [Description("0.512ms")]
        F_0_512,
        [Description("1ms")]
        F_1_000,
        [Description("1.024ms")]
        F_1_024,
        [Description("4ms")]
        F_4_000,
        /// <summary>
        /// Values from here on are explicit from 100, apart from two aliases, so they never clash
        /// with the implicit 1 to 10.
        /// </summary>
        TimeMode_1 = 100,
        TimeMode_2_8 = 101,
        TimeMode_3 = 102,
        Fsub_f0_Div32 = 103,
        Fsub_f0_Div128 = 104,

        QC_25us = F_0_250,
        [Description("0.5ms")]
        TimeBase_0_5Ms = 105,
        [Description("2ms")]
        TimeBase_2Ms = 106,
        [Description("8ms")]
        TimeBase_8Ms = 107,
        d8 = TimeBase_8Ms,
        [Description("10ms")]
        TIMEBASE_10ms = 108,
    }

    /// <summary>
    /// VDD is first and so 0, which means DefaultValue and an unset field agree. The LDO members
    /// take 1 to 3, and the two aliases below reuse 1 and 2.
    /// </summary>
    [DefaultValue(PB_VDD.VDD)]
    public enum PB_VDD
    {
        [Description("VDD")]
        VDD,
        [Description("Always_Enable")]
        LDO_Enable,
        [Description("Normal_Enable_Sleep_Disable")]
        LDO_Sleep_Disable,
        [Description("Always_Disable")]
        LDO_Disable,

        // LDO sources 1 and 2 of the NY6 SPI flash dialog.
        LDO_Enable_3V2 = LDO_Enable,
        LDO_Enable_2V4 = LDO_Sleep_Disable,
    }
    
    /// <summary>
    /// None to Timer take 0 to 4 implicitly and ACTIVE jumps to 100, so None is both the zero value
    /// and the DefaultValue.
    /// </summary>
    [DefaultValue(InterruptServiceMode.None)]
    public enum InterruptServiceMode
    {
        None,
        Action,
        Melody,
        QIO,
        Timer,
        ACTIVE = 100,
    }

    /// <summary>
    /// V_3_0 is 15, counting from None at 0. ProjectOptions.Voltage starts there through its
    /// initializer, while SPI0_VDD_Voltage has no initializer and starts at None.
    /// </summary>
    [DefaultValue(VoltageMode.V_3_0)]
    public enum VoltageMode
    {
        None = 0,
        [Description("1.6V")]
        V_1_6,
        [Description("1.7V")]
        V_1_7,
        [Description("1.8V")]
        V_1_8,
        [Description("1.9V")]
        V_1_9,
        [Description("2.0V")]
        V_2_0,
        [Description("2.1V")]
        V_2_1,
        [Description("2.2V")]
        V_2_2,
        [Description("2.3V")]
        V_2_3,
        [Description("2.4V")]
        V_2_4,
        [Description("2.5V")]
        V_2_5,
        [Description("2.6V")]
        V_2_6,
        [Description("2.7V")]
        V_2_7,
        [Description("2.8V")]
        V_2_8,
        [Description("2.9V")]
        V_2_9,
        [Description("3.0V")]
        V_3_0,
        [Description("3.3V")]
        V_3_3,
        [Description("4.5V")]
        V_4_5,

        // LVR levels of the oscillator dialog. One level has one value whatever the clock; a name for a
        // level that has a value already carries its description too, since VoltageConverter reads the
        // description of the name ToString gives.
        [Description("1.5V")]
        LVR_12_1_50 = 100,
        /// <summary>
        /// LVR levels without a matching V_ member take new values from 100 to 107; the aliases
        /// below reuse either those values or the V_ values.
        /// </summary>
        [Description("2.75V")]
        LVR_16_2_75 = 101,
        [Description("3.25V")]
        LVR_16_3_25 = 102,
        [Description("3.5V")]
        LVR_12_3_50 = 103,
        [Description("3.7V")]
        LVR_32_NX11_3_70 = 104,
        [Description("3.75V")]
        LVR_24_3_75 = 105,
        [Description("4.0V")]
        LVR_32_NX11_4_00 = 106,
        [Description("4.15V")]
        LVR_32_NX12_4_15 = 107,
        [Description("2.0V")]
        LVR_12_2_00 = V_2_0,
        [Description("2.5V")]
        LVR_12_2_50 = V_2_5,
        [Description("3.0V")]
        LVR_12_3_00 = V_3_0,
        [Description("2.5V")]
        LVR_16_2_50 = V_2_5,
        [Description("3.0V")]
        LVR_16_3_00 = V_3_0,
        [Description("3.5V")]
        LVR_16_3_5 = LVR_12_3_50,
        [Description("2.5V")]
        LVR_24_2_50 = V_2_5,
        [Description("2.75V")]
        LVR_24_2_75 = LVR_16_2_75,
        [Description("3.0V")]
        LVR_24_3_00 = V_3_0,
        [Description("3.25V")]
        LVR_24_3_25 = LVR_16_3_25,
        [Description("2.5V")]
        LVR_32_NX11_2_50 = V_2_5,
        [Description("3.0V")]
        LVR_32_NX11_3_00 = V_3_0,
        [Description("3.5V")]
        LVR_32_NX11_3_50 = LVR_12_3_50,
        [Description("3.25V")]
        LVR_32_NX12_3_25 = LVR_16_3_25,
        [Description("3.5V")]
        LVR_32_NX12_3_50 = LVR_12_3_50,
        [Description("3.75V")]
        LVR_32_NX12_3_75 = LVR_24_3_75,
        [Description("4.0V")]
        LVR_32_NX12_4_00 = LVR_32_NX11_4_00,

        /// <summary>
        /// Numbering continues at 108 after the LVR block, so these three clash with no level.
        /// </summary>
        [Description("5.0V")]
        V5_0 = 108,
        [Description("Auto")]
        Auto = 109,
        [Description("Disable")]
        Disable = 110,
    }
    
    /// <summary>
    /// Each value is the rate number itself, so (int)F_4096 is 4096. No member is 0, so an unset
    /// field names none, and ProjectOptions sets F_128 explicitly.
    /// </summary>
    public enum PwmFrameRate
    {
        F_128 = 128,
        F_66 = 66,
        F_4096 = 4096,
        B256 = 256,

        _128HZ = F_128,
        _66KHZ = F_66,
        _4KHZ = F_4096,
    }
    
    /// <summary>
    /// Numbering starts at 1, so an unset field holds 0, which names no member; DefaultValue names
    /// Halt, which is 1.
    /// </summary>
    [DefaultValue(SleepMode.Halt)]
    public enum SleepMode
    {
        [Description("All_Off")]
        Halt = 1,
        [Description("RTC_Only")]
        Standby = 2,
        [Description("Touch")]
        Halt_Touch = 3,
        RTC = 100,
        AllOff = 101,
    }

    /// <summary>
    /// Disable and Enable are 0 and 1, so casting flag ? 1 : 0 to this enum gives the matching
    /// member; SplitEnum below follows the same rule.
    /// </summary>
    public enum NoiseFilterEnum
    {
        Disable = 0,
        Enable = 1
    }

    public enum SplitEnum
    {
        Disable = 0,
        Enable = 1
    }

    
    public enum SlowGreenMode
    {
         Disable = 0,
         Enable = 1,

        DISABLE = Disable,
        FREQ_50_60 = Enable,
    }

    #region LED Strip

    /// <summary>
    /// Values are explicit and not in declaration order (Scrolling_Text is 2 but comes after
    /// POV_Pendulum at 3), so sorting by value differs from the listing.
    /// </summary>
    public enum LEDStripMode
    {
        [Description("Single")]
        Single_String = 0,
        [Description("Sync")]
        Sync_Play = 1,
        [Description("POV")]
        POV_Pendulum = 3,
        [Description("Text")]
        Scrolling_Text = 2,

        // Formats of an LED strip file; the parser reads the name or the description.
        [Description("Static")]
        Static = 4,
        [Description("RandomBit")]
        RandomBit = 5,
        [Description("ParallelBit")]
        ParallelBit = 6,
        [Description("Keep")]
        Keep = 7,
        [Description("LDR")]
        LDR = 8,
        [Description("Decrease")]
        Decrease = 9,
    }
    
    public enum LEDType
    {
        [Description("RGB")]
        RGB = 0,
        [Description("RBG")]
        RBG = 1,
        [Description("BRG")]
        BRG = 2,
        [Description("BGR")]
        BGR = 3,
        [Description("GBR")]
        GBR = 4,
        [Description("GRB")]
        GRB = 5,

        [Description("RGB420")]
        RGB420 = 6,
        [Description("RGB565")]
        RGB565 = 7,
        [Description("RGB666")]
        RGB666 = 8,
        [Description("RGB888")]
        RGB888 = 9,
        [Description("WS2811")]
        WS2811 = 10,
        [Description("WS2812")]
        WS2812 = 11,
    }

    /// <summary>
    /// H300_L900, 0, is both the DefaultValue and the zero value; CODE0 to CODE6 alias 0 to 6 in
    /// the same order.
    /// </summary>
    [DefaultValue(LEDStringCode.H300_L900)]
    public enum LEDStringCode
    {
        [Description("H300_L900")]
        H300_L900 = 0,
        [Description("H400_L800")]
        H400_L800 = 1,
        [Description("H500_L700")]
        H500_L700 = 2,
        [Description("H600_L600")]
        H600_L600 = 3,
        [Description("H700_L500")]
        H700_L500 = 4,
        [Description("H800_L400")]
        H800_L400 = 5,
        [Description("H900_L300")]
        H900_L300 = 6,
        G = 100,
        R = 101,
        B = 102,
        F = 103,
        O = 104,
        L = 105,
        I = 106,

        CODE0 = H300_L900,
        CODE1 = H400_L800,
        CODE2 = H500_L700,
        CODE3 = H600_L600,
        CODE4 = H700_L500,
        CODE5 = H800_L400,
        CODE6 = H900_L300,
    }

    #endregion

    #region MIDI

    /// <summary>
    /// Channels count from 1, so CH8, the DefaultValue, is 2, and an unset field holds 0, which
    /// names no member; MidiSampleRate below also starts at 1.
    /// </summary>
    [DefaultValue(MidiChannel.CH8)]
    public enum MidiChannel
    {
        [Description("4 CH")]
        CH4 = 1,
        [Description("8 CH")]
        CH8 = 2,
        [Description("12 CH")]
        CH12 = 3,
        [Description("16 CH")]
        CH16 = 4,
        [Description("20 CH")]
        CH20 = 5,
    }

    [DefaultValue(MidiSampleRate.SR16K)]
    public enum MidiSampleRate
    {
        [Description("16 KHz")]
        SR16K = 1,
        [Description("24 KHz")]
        SR24K = 2,
        [Description("32 KHz")]
        SR32k = 3
    }

    [DefaultValue(MidiTimbre.PCM)]
    public enum MidiTimbre
    {
        [Description("PCM")]
        PCM = 0,
        [Description("u-LAW")]
        u_LAW = 1,
        [Description("ADPCM")]
        ADPCM = 2
    }

    #endregion

    /// <summary>
    /// SPI0_VDD is 0 and VDD is 1. SPI0Option.PB4PB5_Power starts at VDD through its initializer,
    /// not through this DefaultValue.
    /// </summary>
    [DefaultValue(PowerMode.VDD)]
    public enum PowerMode
    {
        [Description("SPI0_VDD")]
        SPI0_VDD = 0,
        [Description("VDD")]
        VDD,

        // PB4/PB5 power of the NX1EF SPI0 dialog: index 0 and 1.
        CMOS = SPI0_VDD,
        NMOS = VDD,
    }

    /// <summary>
    /// Implicit values run from Disable at 0 to Dual_122 at 5, so an unset field holds Disable;
    /// SPI0Option sets CodeAccessMode to Single, 1, through its initializer.
    /// </summary>
    public enum SPIModeOption
    {
        [Description("Disable")]
        Disable,
        [Description("Single")]
        Single,
        [Description("Quad_144")]
        Quad_144,
        [Description("Single_3Wire")]
        Line_3,

        [Description("Dual_112")]
        Dual_112,
        [Description("Dual_122")]
        Dual_122,

        System = Disable,
        Triple = Line_3,
    }

    public enum XIPModeOption
    {
        [Description("Disable")]
        Disable,
        [Description("Speed_Optimize")]
        Speed_Optimize,
        [Description("Size_Optimize")]
        Size_Optimize
    }

    /// <summary>
    /// The ten fraction members take 1 to 10 after None, so X2 at 11 continues without a gap;
    /// NotUse aliases None, which is both the zero value and the DefaultValue.
    /// </summary>
    [DefaultValue(FDType.None)]
    public enum FDType
    {
        None,
        [Description("1/4S")]
        S14,
        [Description("1/4D")]
        D14,
        [Description("1/2S")]
        S12,
        [Description("1/2D")]
        D12,
        [Description("3/4S")]
        S34,
        [Description("3/4D")]
        D34,
        [Description("3/8S")]
        S38,
        [Description("3/8D")]
        D38,
        [Description("5/8S")]
        S58,
        [Description("5/8D")]
        D58,

        NotUse = None,
        [Description("X2")]
        X2 = 11,
        [Description("X3")]
        X3 = 12,
        [Description("X4")]
        X4 = 13,
        [Description("X6")]
        X6 = 14,
        [Description("FD1")]
        FD1 = 15,
        [Description("FD2")]
        FD2 = 16,
        [Description("FD3")]
        FD3 = 17,
        [Description("FD4")]
        FD4 = 18,
        [Description("FD5")]
        FD5 = 19,
        [Description("FD6")]
        FD6 = 20,
        [Description("OPIN")]
        OPIN = 21,
    }

    /// <summary>
    /// PwmAndDac, 3, equals Pwm | Dac, but the enum is not marked Flags, and DacPushPull is 5 while
    /// Dac | PushPull is 6. Treat each value as a single choice, not a bit set.
    /// </summary>
    [DefaultValue(VoiceOutputMode.PwmAndDac)]
    public enum VoiceOutputMode
    {
        None = 0,
        [Description("PWM")]
        Pwm = 1,
        [Description("DAC")]
        Dac = 2,
        [Description("PWM + DAC")]
        PwmAndDac = 3,
        [Description("Push-Pull")]
        PushPull = 4,
        [Description("DAC + Push-Pull")]
        DacPushPull = 5
    }

    /// <summary>
    /// Gain_83, the DefaultValue, is 2, while an unset field holds Gain_50, which is 0.
    /// </summary>
    [DefaultValue(PPGain.Gain_83)]
    public enum PPGain
    {
        [Description("50%")]
        Gain_50,
        [Description("66%")]
        Gain_66,
        [Description("83%")]
        Gain_83,
        [Description("100%")]
        Gain_100,

        // Gains of the VALRATRA voice output dialog, in the same order.
        x2dot5 = Gain_50,
        x4 = Gain_66,
        x5dot5 = Gain_83,
        x6dot5 = Gain_100,
    }

    /// <summary>
    /// Normal, the DefaultValue, is 1, while an unset field holds None, 0; PwmQualityMode below
    /// behaves the same way.
    /// </summary>
    [DefaultValue(PwmCurrentMode.Normal)]
    public enum PwmCurrentMode
    {
        None = 0,
        [Description("Normal")]
        Normal,
        [Description("Large")]
        Large,
        [Description("Ultra")]
        Ultra
    }

    [DefaultValue(PwmQualityMode.Normal)]
    public enum PwmQualityMode
    {
        None = 0,
        [Description("Normal")]
        Normal,
        [Description("High")]
        High,

        Good = High,
    }

    /// <summary>
    /// Timer1, the DefaultValue, is 2. An unset field holds None, 0, which FIRST and Act_Continuous
    /// also name, and the values from Timer4 on start at 100.
    /// </summary>
    [DefaultValue(ActionTimer.Timer1)]
    public enum ActionTimer
    {
        [Description("None")]
        None = 0,
        [Description("Timer0")]
        Timer0 = 1,
        [Description("Timer1")]
        Timer1 = 2,
        [Description("Timer2")]
        Timer2 = 3,
        [Description("Timer3")]
        Timer3 = 4,
        [Description("RTC")]
        RTC = 5,
        [Description("PWMA")]
        PWMA = 6,
        [Description("PWMB")]
        PWMB = 7,
        Timer4 = 100,
        PWM2 = 101,
        TIMER4_PWM0 = 102,
        TIMER4_PWM1 = 103,
        PIT0 = 104,
        PIT1 = 105,
        PIT2 = 106,
        USB = 107,
        _8Bit = 108,

        TIMER1 = Timer1,
        TIMER2 = Timer2,
        TIMER3 = Timer3,
        // "Not chosen yet": the action dialogs pick their default timer for it.
        FIRST = None,
        Act_Continuous = None,
    }

    /// <summary>
    /// Each value is the frequency in hertz, so C_32KHz is 32000 and C_48MHz, the largest, is
    /// 48000000, well inside the int range.
    /// </summary>
    public enum ClockMode
    {
        None = 0,
        [Description("1MHz")]
        C_1MHz = 1000000,
        [Description("2MHz")]
        C_2MHz = 2000000,
        [Description("4MHz")]
        C_4MHz = 4000000,
        [Description("12MHz")]
        C_12MHz = 12000000,
        [Description("16MHz")]
        C_16MHz = 16000000,
        [Description("24MHz")]
        C_24MHz = 24000000,
        [Description("32MHz")]
        C_32MHz = 32000000,
        [Description("32KHz")]
        C_32KHz = 32000,
        [Description("40MHz")]
        C_40MHz = 40000000,
        [Description("48MHz")]
        C_48MHz = 48000000
    }

    /// <summary>
    /// Int, the DefaultValue, is 1, while an unset field holds None, 0; the source names below only
    /// alias existing values.
    /// </summary>
    [DefaultValue(OscillatorMode.Int)]
    public enum OscillatorMode
    {
        None = 0,
        [Description("INT")]
        Int = 1,
        [Description("INT + EXT")]
        IntAndExt = 2,
        [Description("I_LRC")]
        I_LRC = 3,
        [Description("E_LXT")]
        E_LXT = 4,
        [Description("I_HRC")]
        I_HRC = 5,
        [Description("E_HXT")]
        E_HXT = 6,

        // Sources of the oscillator dialogs.
        RC = Int,
        CRYSTAL = IntAndExt,
        RC_32K = I_LRC,
        CRYSTAL_32K = E_LXT,
        RC_16M = I_HRC,
        CRYSTAL_16M = E_HXT,
        LowOscillator = I_LRC,
        QuarterHighCrystalDivider = I_HRC,
    }

    /// <summary>
    /// Disable is 0, so DefaultValue and an unset field agree; the explicit values from 100 keep
    /// the later members apart from 0 to 3.
    /// </summary>
    [DefaultValue(QFIDGroupMode.Disable)]
    public enum QFIDGroupMode
    {
        [Description("Disable")]
        Disable = 0,
        [Description("ID")]
        ID = 1,
        [Description("ID & Input")]
        IDAndInput = 2,
        [Description("ID & Output")]
        IDAndOutput = 3,
        All = 100,

        Diabed = Disable,
        NotUsed = Disable,
        InputWithID = IDAndInput,
        [Description("Normal")]
        Normal = 101,
        [Description("Advance")]
        Advance = 102,
        [Description("Schematic1")]
        Schematic1 = 103,
        [Description("Schematic2")]
        Schematic2 = 104,
    }

    /// <summary>
    /// None, PA0 and AnyKey take 0 to 2, and the explicit 3 and 4 keep WAKEUP_1 and WAKEUP_2 from
    /// aliasing PA0 or AnyKey.
    /// </summary>
    public enum WakeupKey
    {
        None,
        PA0,
        AnyKey,

        WAKEUP_DISABLE = None,
        WAKEUP_1 = 3,
        WAKEUP_2 = 4,
        GA = 5,
    }

    /// <summary>
    /// None is -1, so an unset field holds 0, which is Active_High, not None, while DefaultValue
    /// names Active_Low, 1.
    /// </summary>
    [DefaultValue(ShutDownLevelType.Active_Low)]
    public enum ShutDownLevelType
    {
        None = -1,
        [Description("Active High")]
        Active_High = 0,
        [Description("Active Low")]
        Active_Low = 1
    }

    /// <summary>
    /// Each FS_ value equals the number in its description, 0 to 7.
    /// </summary>
    public enum Debounce
    {
        [Description("0")]
        FS_0 = 0,
        [Description("1")]
        FS_1 = 1,
        [Description("2")]
        FS_2 = 2,
        [Description("3")]
        FS_3 = 3,
        [Description("4")]
        FS_4 = 4,
        [Description("5")]
        FS_5 = 5,
        [Description("6")]
        FS_6 = 6,
        [Description("7")]
        FS_7 = 7,

        THREE = FS_3,
    }

    public enum HysteresisLevel
    {
        Disable = 0,
        Small = 1,
        Large = 2
    }

    /// <summary>
    /// No member is 0, so an unset field names none; ST_1 and ST_2 are 1 and 2.
    /// </summary>
    public enum SampleTime
    {
        [Description("1")]
        ST_1 = 1,
        [Description("2")]
        ST_2 = 2,

        S1_50HZ = ST_1,
    }

    /// <summary>
    /// Each value is the frame number itself, 8, 16 or 32, and the T names alias them.
    /// </summary>
    public enum FrameTime
    {
        [Description("8")]
        FR_8 = 8,
        [Description("16")]
        FR_16 = 16,
        [Description("32")]
        FR_32 = 32,

        T8 = FR_8,
        T16 = FR_16,
        T32 = FR_32,
    }

    public enum Detection
    {
        [Description("Single-Key")]
        SingleKey = 0,
        [Description("Multi-Key")]
        MultiKey = 1,

        GA = SingleKey,
    }

    public enum VR_Applcation
    {
        Disable = 0,
        VoiceTag = 1,
        Passwaord = 2,

        None = Disable,
        VRLib = 3,
        Linker = 4,
        TagGenerator = 5,
    }

    public enum PWMIOMode
    {
        Slope = 0,
        Sample = 1,

        COMPACT = 2,
    }

    public enum VoltageLevel
    {
        Low = 0,
        High = 1
    }

    /// <summary>
    /// Subband, the DefaultValue, is 1, while an unset field holds ADPCM5, 0; PCM takes 3, after
    /// the aliases, so it names a new value.
    /// </summary>
    [DefaultValue(RecordAlgorithm.Subband)]
    public enum RecordAlgorithm
    {
        [Description("ADPCM")]
        ADPCM5 = 0,
        [Description("SBC-1")]
        Subband = 1,
        [Description("Keyboard Record")]
        KRecord = 2,

        MS_ADPCM = ADPCM5,
        SBC_1 = Subband,
        [Description("PCM")]
        PCM = 3,
    }

    /// <summary>
    /// SPI0, the DefaultValue, is 1, while an unset field holds EmbeddedFlash, 0.
    /// </summary>
    [DefaultValue(StorageType.SPI0)]
    public enum StorageType
    {
        [Description("EF")]
        EmbeddedFlash = 0,
        [Description("SPI0")]
        SPI0 = 1,
        [Description("SPI1")]
        SPI1 = 2,
        Slim = 100,

        Flash = EmbeddedFlash,
        NORFLASH = SPI0,
        SPI1FLASH = SPI1,
        [Description("OPI")]
        OPI = 101,
        [Description("INT_MEM")]
        INT_MEM = 102,
        [Description("ADPCM")]
        ADPCM = 103,
    }

    /// <summary>
    /// The numbers differ from StorageType: here SPI0 is 0 and EmbeddedFlash is 2, while there they
    /// are 1 and 0. Convert between the two enums by name, not by casting the number.
    /// </summary>
    [DefaultValue(StorageLoaction.SPI0)]
    public enum StorageLoaction
    {
        [Description("SPI0")]
        SPI0 = 0,
        [Description("SPI1")]
        SPI1 = 1,
        [Description("EF")]
        EmbeddedFlash = 2,

        _EF = EmbeddedFlash,
        pFlash = EmbeddedFlash,
        _SPI1 = SPI1,
    }

    /// <summary>
    /// The one-character descriptions belong to the values 0 to 6; every value from HighZ on is
    /// explicit and starts at 100.
    /// </summary>
    public enum OutputStateType
    {
        [Description("FD")]
        FD = 0,
        [Description("1")]
        High = 1,
        [Description("0")]
        Low = 2,
        [Description("Q")]
        Q = 3,
        [Description("X")]
        X = 4,
        [Description("A")]
        Action = 5,
        [Description("P")]
        PWM = 6,
        [Description("HighZ")]
        HighZ = 100,
        LRD = 101,
        LWK = 102,

        // Cell values of the output state dialogs.
        AllHigh = High,
        AllLow = Low,
        NoChange = X,
        OutputHigh = High,
        OutputLow = Low,
        Interrupt = Action,
        InputFloating = HighZ,
        /// <summary>
        /// Program continues at 103 after LWK at 102, so it and the later members are new values,
        /// not aliases.
        /// </summary>
        [Description("Program")]
        Program = 103,
        [Description("Sleep")]
        Sleep = 104,
        [Description("PowerOn")]
        PowerOn = 105,
        [Description("Disable")]
        Disable = 106,
        [Description("Enable")]
        Enable = 107,
        [Description("InputHigh")]
        InputHigh = 108,
        [Description("InputLow")]
        InputLow = 109,
        [Description("Dynamic")]
        Dynamic = 110,
        [Description("FlashOff")]
        FlashOff = 111,
        [Description("FlashOn")]
        FlashOn = 112,
        [Description("Static")]
        Static = 113,
    }

    /// <summary>
    /// The numbering differs from FileType (MDB is 9 here but 1 there, and WAV is 16 against Wave
    /// at 2), so do not cast between the two enums.
    /// </summary>
    public enum SupportedFiles
    {
        Unknown = 0,
        ActionFile = 1,
        VoiceFile = 2,
        MusicFile = 3,
        EnvelopeFile = 4,
        Instrument = 5,
        ENV = 6,
        M4X = 7,
        M5X = 8,
        MDB = 9,
        TELREVAN = 10,
        T4X = 11,
        T5X = 12,
        V4X = 13,
        V5X = 14,
        V7X = 15,
        WAV = 16
    }

    /// <summary>
    /// CMOS, the DefaultValue, is 1, while an unset field holds None, 0; the _3V and _5V aliases
    /// reuse 1 and 2.
    /// </summary>
    [DefaultValue(VoltageType.CMOS)]
    public enum VoltageType
    {
        None = 0,
        [Description("CMOS")]
        CMOS = 1,
        [Description("TTL")]
        TTL = 2,

        // Input voltage of the NX1 I/O section: VIH7_VIL3 and VIH5_VIL2.
        _3V = CMOS,
        _5V = TTL,
    }
}
