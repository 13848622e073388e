namespace Quaneno.Core
{
    /// <summary>
    /// Defines the MicronPinFunction type.
    /// </summary>
    public enum MicronPinFunction
    {
        /// <summary>
        /// The OSC
        /// </summary>
        OSC = 0,
        /// <summary>
        /// The reset
        /// </summary>
        RESET = 1,
        /// <summary>
        /// The I r tx
        /// </summary>
        IR_TX = 2,
        /// <summary>
        /// The output normal
        /// </summary>
        OUTPUT_NORMAL = 3,
        /// <summary>
        /// The output largesink
        /// </summary>
        OUTPUT_LARGESINK = 4,
        /// <summary>
        /// The output constsink
        /// </summary>
        OUTPUT_CONSTSINK = 5,
        /// <summary>
        /// The comparator input
        /// </summary>
        COMPARATOR_INPUT = 6,
        /// <summary>
        /// The xin
        /// </summary>
        XIN = 7,
        /// <summary>
        /// The xout
        /// </summary>
        XOUT = 8,
        /// <summary>
        /// The buzzer output
        /// </summary>
        BUZZER_OUTPUT = 9,
        /// <summary>
        /// The large ir tx
        /// </summary>
        LARGE_IR_TX = 10,
        /// <summary>
        /// The UART Tx output
        /// </summary>
        UART_TX_OUTPUT = 49,
        /// <summary>
        /// The UART Rx input
        /// </summary>
        UART_RX_INPUT = 50,
        /// <summary>
        /// The instruction clock output
        /// </summary>
        INSTRUCTION_CLOCK_OUTPUT = 51,
        /// <summary>
        /// The iic sda
        /// </summary>
        IIC_SDA = 52,
        /// <summary>
        /// The iic SCL
        /// </summary>
        IIC_SCL = 53,

        /// <summary>
        /// The touch input
        /// </summary>
        TOUCH_INPUT = 11,
        /// <summary>
        /// The open drain
        /// </summary>
        OPEN_DRAIN = 12,
        /// <summary>
        /// The pull low
        /// </summary>
        PULL_LOW = 13,
        /// <summary>
        /// The PWM output
        /// </summary>
        PWM_OUTPUT = 14,
        /// <summary>
        /// The comp plus
        /// </summary>
        COMP_PLUS = 15,
        /// <summary>
        /// The comp minus
        /// </summary>
        COMP_MINUS = 16,
        /// <summary>
        /// The rfc
        /// </summary>
        RFC = 17,
        /// <summary>
        /// The spi
        /// </summary>
        SPI = 18,
        /// <summary>
        /// The key strobe output
        /// </summary>
        KEY_STROBE_OUTPUT = 19,
        /// <summary>
        /// The segment output
        /// </summary>
        SEGMENT_OUTPUT = 20,
        /// <summary>
        /// The el output
        /// </summary>
        EL_OUTPUT = 21,
        /// <summary>
        /// The interrupt input
        /// </summary>
        INTERRUPT_INPUT = 22,
        /// <summary>
        /// The adc
        /// </summary>
        ADC = 23,
        /// <summary>
        /// The output large drive
        /// </summary>
        OUTPUT_LARGEDRIVE = 24,
        /// <summary>
        /// The wakeup
        /// </summary>
        WAKEUP = 25,
        /// <summary>
        /// The buzzer bar output
        /// </summary>
        BUZZER_BAR_OUTPUT = 55,

        /// <summary>
        /// The vpp
        /// </summary>
        VPP = 26,

        /// <summary>
        /// The nfc
        /// </summary>
        NFC = 27,
        /// <summary>
        /// The nfc monitor
        /// </summary>
        NFC_MONITOR = 28,

        /// <summary>
        /// The pwm1 output
        /// </summary>
        PWM1_OUTPUT = 29,
        /// <summary>
        /// The pwm2 output
        /// </summary>
        PWM2_OUTPUT = 30,
        /// <summary>
        /// The pwm3 output
        /// </summary>
        PWM3_OUTPUT = 31,
        /// <summary>
        /// The pwm4 output
        /// </summary>
        PWM4_OUTPUT = 32,
        /// <summary>
        /// The pwm5 output
        /// </summary>
        PWM5_OUTPUT = 33,

        /// <summary>
        /// The buzzer1 output
        /// </summary>
        BUZZER1_OUTPUT = 34,
        /// <summary>
        /// The buzzer2 output
        /// </summary>
        BUZZER2_OUTPUT = 35,
        /// <summary>
        /// The buzzer3 output
        /// </summary>
        BUZZER3_OUTPUT = 36,

        /// <summary>
        /// The interrupt0 input
        /// </summary>
        INTERRUPT0_INPUT = 37,
        /// <summary>
        /// The interrupt1 input
        /// </summary>
        INTERRUPT1_INPUT = 38,
        /// <summary>
        /// The interrupt2 input
        /// </summary>
        INTERRUPT2_INPUT = 39,

        /// <summary>
        /// The external clock input
        /// </summary>
        EXTERNAL_CLOCK_INPUT = 40,
        /// <summary>
        /// The external clock0 input
        /// </summary>
        EXTERNAL_CLOCK0_INPUT = 41,
        /// <summary>
        /// The external clock1 input
        /// </summary>
        EXTERNAL_CLOCK1_INPUT = 42,

        /// <summary>
        /// The output ultrasink
        /// </summary>
        OUTPUT_ULTRASINK = 43,

        /// <summary>
        /// The vrefh input
        /// </summary>
        VREFH_INPUT = 44,

        /// <summary>
        /// The interrupt3 input
        /// </summary>
        INTERRUPT3_INPUT = 45,
        /// <summary>
        /// The interrupt4 input
        /// </summary>
        INTERRUPT4_INPUT = 46,
        /// <summary>
        /// The interrupt5 input
        /// </summary>
        INTERRUPT5_INPUT = 47,
        /// <summary>
        /// The interrupt6 input
        /// </summary>
        INTERRUPT6_INPUT = 48,

        /// <summary>
        /// The output super sink
        /// </summary>
        OUTPUT_SUPERSINK = 54,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P1A = 57,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P1B = 58,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P1C = 59,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P1D = 60,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P2A = 61,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P2B = 62,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P2C = 63,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P2D = 64,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P3A = 65,
        /// <summary>
        /// The CCP output
        /// </summary>
        CCP_P3B = 66,
        /// <summary>
        /// The output ultradrive
        /// </summary>
        OUTPUT_ULTRADRIVE = 67,
        /// <summary>
        /// The output superdrive
        /// </summary>
        OUTPUT_SUPERDRIVE = 68,

        /// <summary>
        /// The output operational amplifier
        /// </summary>
        OPA = 69,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>AN0</summary>
        AN0 = 70,
        /// <summary>Another name for ADC.</summary>
        Adc = ADC,
        /// <summary>AnalogInput</summary>
        AnalogInput = 71,
        /// <summary>BIG_DRIVER</summary>
        BIG_DRIVER = 72,
        /// <summary>BOSC</summary>
        BOSC = 73,
        /// <summary>BUZZER</summary>
        BUZZER = 74,
        /// <summary>BuildInOSC</summary>
        BuildInOSC = 75,
        /// <summary>Another name for BUZZER.</summary>
        Buzzer = BUZZER,
        /// <summary>Another name for BUZZER_BAR_OUTPUT.</summary>
        BuzzerBarOutput = BUZZER_BAR_OUTPUT,
        /// <summary>CMOS</summary>
        CMOS = 76,
        /// <summary>CircuitReset</summary>
        CircuitReset = 77,
        /// <summary>Cmp</summary>
        Cmp = 78,
        /// <summary>CompInput</summary>
        CompInput = 79,
        /// <summary>CompInput2</summary>
        CompInput2 = 80,
        /// <summary>ConstantSink</summary>
        ConstantSink = 81,
        /// <summary>ControlOutput</summary>
        ControlOutput = 82,
        /// <summary>CrystalResistorOscillator</summary>
        CrystalResistorOscillator = 83,
        /// <summary>E8</summary>
        E8 = 84,
        /// <summary>EX_CKI0</summary>
        EX_CKI0 = 85,
        /// <summary>ExactPowerLevel</summary>
        ExactPowerLevel = 86,
        /// <summary>ExtensionSink</summary>
        ExtensionSink = 87,
        /// <summary>ExternalClock</summary>
        ExternalClock = 88,
        /// <summary>Function59</summary>
        Function59 = 89,
        /// <summary>GpioNormalSink</summary>
        GpioNormalSink = 90,
        /// <summary>I2C</summary>
        I2C = 91,
        /// <summary>INST</summary>
        INST = 92,
        /// <summary>INT</summary>
        INT = 93,
        /// <summary>INT0</summary>
        INT0 = 94,
        /// <summary>INT1</summary>
        INT1 = 95,
        /// <summary>INT2</summary>
        INT2 = 96,
        /// <summary>INT3</summary>
        INT3 = 97,
        /// <summary>INT4</summary>
        INT4 = 98,
        /// <summary>INT5</summary>
        INT5 = 99,
        /// <summary>INT6</summary>
        INT6 = 100,
        /// <summary>INTE_0</summary>
        INTE_0 = 101,
        /// <summary>INTE_1</summary>
        INTE_1 = 102,
        /// <summary>INTE_2</summary>
        INTE_2 = 103,
        /// <summary>INTE_3</summary>
        INTE_3 = 104,
        /// <summary>INTE_4</summary>
        INTE_4 = 105,
        /// <summary>INTE_5</summary>
        INTE_5 = 106,
        /// <summary>INTE_6</summary>
        INTE_6 = 107,
        /// <summary>INTE_7</summary>
        INTE_7 = 108,
        /// <summary>IO</summary>
        IO = 109,
        /// <summary>IO_SmallIoDriveCurrent</summary>
        IO_SmallIoDriveCurrent = 110,
        /// <summary>IR</summary>
        IR = 111,
        /// <summary>IRDetection</summary>
        IRDetection = 112,
        /// <summary>Another name for IR_TX.</summary>
        IRTX = IR_TX,
        /// <summary>IR_Transmit</summary>
        IR_Transmit = 113,
        /// <summary>IR_Tx_CD12722CD</summary>
        IR_Tx_CD12722CD = 114,
        /// <summary>InputPullHighResistor</summary>
        InputPullHighResistor = 115,
        /// <summary>InputPullLowResistor</summary>
        InputPullLowResistor = 116,
        /// <summary>InstructionClock</summary>
        InstructionClock = 117,
        /// <summary>Interrupt</summary>
        Interrupt = 118,
        /// <summary>Another name for IO.</summary>
        Io = IO,
        /// <summary>Another name for IR.</summary>
        Ir = IR,
        /// <summary>IrOutput</summary>
        IrOutput = 119,
        /// <summary>IrTransmitter</summary>
        IrTransmitter = 120,
        /// <summary>Another name for IR_TX.</summary>
        IrTx = IR_TX,
        /// <summary>IrTxCurrentSetting</summary>
        IrTxCurrentSetting = 121,
        /// <summary>KEY</summary>
        KEY = 122,
        /// <summary>LARGE_DRIVE</summary>
        LARGE_DRIVE = 123,
        /// <summary>L_CD</summary>
        L_CD = 124,
        /// <summary>LargeSink</summary>
        LargeSink = 125,
        /// <summary>Led</summary>
        Led = 126,
        /// <summary>NFCOUT</summary>
        NFCOUT = 127,
        /// <summary>NMOS</summary>
        NMOS = 128,
        /// <summary>Another name for NFC.</summary>
        Nfc = NFC,
        /// <summary>Another name for NFC_MONITOR.</summary>
        NfcMonitor = NFC_MONITOR,
        /// <summary>Nint</summary>
        Nint = 129,
        /// <summary>Nint1</summary>
        Nint1 = 130,
        /// <summary>Nint2</summary>
        Nint2 = 131,
        /// <summary>Nint3</summary>
        Nint3 = 132,
        /// <summary>Nint4</summary>
        Nint4 = 133,
        /// <summary>Nint5</summary>
        Nint5 = 134,
        /// <summary>Nint6</summary>
        Nint6 = 135,
        /// <summary>Nint7</summary>
        Nint7 = 136,
        /// <summary>Nres</summary>
        Nres = 137,
        /// <summary>OP_Out</summary>
        OP_Out = 138,
        /// <summary>OSC1</summary>
        OSC1 = 139,
        /// <summary>OSCI</summary>
        OSCI = 140,
        /// <summary>OSCO</summary>
        OSCO = 141,
        /// <summary>OpaOutput</summary>
        OpaOutput = 142,
        /// <summary>Oscillator</summary>
        Oscillator = 143,
        /// <summary>OscillatorInput</summary>
        OscillatorInput = 144,
        /// <summary>OutPut</summary>
        OutPut = 145,
        /// <summary>PA</summary>
        PA = 146,
        /// <summary>PA4</summary>
        PA4 = 147,
        /// <summary>PAPBPinSink_UltraSink2on1or48x48mmSink</summary>
        PAPBPinSink_UltraSink2on1or48x48mmSink = 148,
        /// <summary>PB0_3_2_1_ConstantSink</summary>
        PB0_3_2_1_ConstantSink = 149,
        /// <summary>PDO</summary>
        PDO = 150,
        /// <summary>PIO</summary>
        PIO = 151,
        /// <summary>PORT_B7</summary>
        PORT_B7 = 152,
        /// <summary>PWM</summary>
        PWM = 153,
        /// <summary>PWM0</summary>
        PWM0 = 154,
        /// <summary>PWM1</summary>
        PWM1 = 155,
        /// <summary>Another name for PWM_OUTPUT.</summary>
        PWM_Output = PWM_OUTPUT,
        /// <summary>PinWakeUp</summary>
        PinWakeUp = 156,
        /// <summary>PortIn</summary>
        PortIn = 157,
        /// <summary>PortInOut</summary>
        PortInOut = 158,
        /// <summary>Pulse</summary>
        Pulse = 159,
        /// <summary>Another name for PWM.</summary>
        Pwm = PWM,
        /// <summary>Another name for PWM_OUTPUT.</summary>
        PwmOutput = PWM_OUTPUT,
        /// <summary>PwmPin</summary>
        PwmPin = 160,
        /// <summary>RES</summary>
        RES = 161,
        /// <summary>RF_CA</summary>
        RF_CA = 162,
        /// <summary>RemoteControl</summary>
        RemoteControl = 163,
        /// <summary>RemoteControlTx</summary>
        RemoteControlTx = 164,
        /// <summary>Another name for RESET.</summary>
        Reset = RESET,
        /// <summary>ResetControl</summary>
        ResetControl = 165,
        /// <summary>Another name for RFC.</summary>
        Rfc = RFC,
        /// <summary>SEG</summary>
        SEG = 166,
        /// <summary>SMALL_DRIVE</summary>
        SMALL_DRIVE = 167,
        /// <summary>Segment</summary>
        Segment = 168,
        /// <summary>SmallDriveSink</summary>
        SmallDriveSink = 169,
        /// <summary>SmallSink</summary>
        SmallSink = 170,
        /// <summary>Special</summary>
        Special = 171,
        /// <summary>Sram</summary>
        Sram = 172,
        /// <summary>Super</summary>
        Super = 173,
        /// <summary>T1_TOGGLE</summary>
        T1_TOGGLE = 174,
        /// <summary>TOUCH_KEY</summary>
        TOUCH_KEY = 175,
        /// <summary>TimerCap1</summary>
        TimerCap1 = 176,
        /// <summary>TimerDutyCycleOutput</summary>
        TimerDutyCycleOutput = 177,
        /// <summary>TimerModulationOrCaptureInput</summary>
        TimerModulationOrCaptureInput = 178,
        /// <summary>Tk</summary>
        Tk = 179,
        /// <summary>Touch</summary>
        Touch = 180,
        /// <summary>TouchPad</summary>
        TouchPad = 181,
        /// <summary>Tx2PD0</summary>
        Tx2PD0 = 182,
        /// <summary>Ultra</summary>
        Ultra = 183,
        /// <summary>UltraDriveSuperSink</summary>
        UltraDriveSuperSink = 184,
        /// <summary>UltraDrive_Sink</summary>
        UltraDrive_Sink = 185,
        /// <summary>UltraSink</summary>
        UltraSink = 186,
        /// <summary>UniversalAop</summary>
        UniversalAop = 187,
        /// <summary>WakeupTriggerSource</summary>
        WakeupTriggerSource = 188,
        /// <summary>XI</summary>
        XI = 189
    }
}
