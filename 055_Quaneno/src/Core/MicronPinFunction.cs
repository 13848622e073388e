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
    }
}
