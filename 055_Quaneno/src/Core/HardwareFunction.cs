namespace Quaneno.Core
{
    /// <summary>
    /// Hardware function.
    /// </summary>
    public enum HardwareFunction
    {
        /// <summary>
        /// Values are not in declaration order. For example, VOICE_2CH is 18 and sits between
        /// VOICE_1CH (5) and VOICE_4CH (6). Check new values against every existing number.
        /// </summary>
        EXT_OSC = 0,
        OPEN_DRAIN = 1,
        LARGE_PWM = 2,
        ULTRA_PWM = 3,
        PAUSE_RESUME = 4,
        VOICE_1CH = 5,
        VOICE_2CH = 18,
        VOICE_4CH = 6,
        VOICE_6CH = 19,
        VOICE_8CH = 7,
        TONE_2CH = 8,        
        MIDI_4CH = 9,
        MIDI_6CH = 20,
        MIDI_8CH = 10,
        SOUND_OUTPUT_PWM = 11,
        SOUND_OUTPUT_DAC = 12,
        SOUND_OUTPUT_PUSHPULL = 13,
        SPI0 = 21,
        SPI1 = 22,
        TWO_16BIT_TIMER = 23,
        THREE_16BIT_TIMER = 24,
        /// <summary>
        /// FOUR_16BIT_TIMER is 44, far from the two- and three-timer values (23, 24).
        /// </summary>
        FOUR_16BIT_TIMER = 44,
        TIMER_ZERO_8BIT = 56,
        TIMER_ONE_8BIT = 57,
        TIMER_ONE_10BIT = 58,
        TIMER_TWO_8BIT = 59,
        TIMER_TWO_10BIT = 60,
        TIMER_THREE_10BIT = 61,
        TIMER_FOUR_10BIT = 62,
        TIMER_FIVE_10BIT = 63,
        ADC_12BIT_4CH = 38,
        ADC_12BIT_6CH = 51,
        ADC_12BIT_7CH = 52,
        ADC_12BIT_8CH = 25,
        ADC_12BIT_12CH = 53,
        ADC_12BIT_13CH = 54,
        ADC_12BIT_14CH = 55,
        ADC_12BIT_22CH = 64,
        MIC = 26,
        I2C = 27,
        UART = 28,
        SDHC = 29,
        LVD = 30,
        COMPARATOR = 31,
        SPI_QUAD_MODE = 32,
        ONE_PWM_TIMER = 33,
        TWO_PWM_TIMER = 34,
        SPI0_VDD = 35,
        CYBERON_VOICE_RECOGNITION = 36,        
        SPI0_VDD_2_5_V = 41,
        IRAM = 43,
        NFC_TAG = 45,
        DUAL_CLOCK = 46,
        DAC_4FIFO = 47,
        DAC_1FIFO = 48,
        SPI_4FIFO = 49,
        SPI_1FIFO = 50,
        /// <summary>
        /// ISP is the only member with a Description attribute.
        /// </summary>
        [global::System.ComponentModel.Description("In System Programming")]
        ISP = 66,
        /// <summary>
        /// The sink and output members below hold low values (14 to 17) that come before many of
        /// the members above.
        /// </summary>
        LARGE_SINK = 14,
        CONSTANT_SINK = 15,
        SMALL_SINK = 37,
        ULTRA_SINK = 42,
        SUPER_SINK = 65,
        COMPARATOR_INPUT = 16,
        SOUND_OUTPUT_BUZZER = 17,
        LVR_VOLTAGE_4_2_V = 39,
        PWM_BUZZER_SELECT = 40
    }
}
