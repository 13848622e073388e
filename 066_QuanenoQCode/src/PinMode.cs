namespace Quaneno.QCode
{
    internal enum PinMode
    {
        /// <summary>
        /// UNKNOWN is the zero value, so an unassigned pin reads as having no mode.
        /// </summary>
        UNKNOWN,

        INPUT,

        OUTPUT,

        /// <summary>
        /// Members without summaries name special pin functions; the order sets their numeric
        /// values.
        /// </summary>
        PWM_OUTPUT,
        INPUT_OUTPUT,
        TOUCH,
        RESET,
        OSCILLATOR,
        IR_TX,
        IR_RX,
        SC_IR_DATA,
        SC_SPI_CLOCK,
        SC_SPI_DATA,
        SC_NY3_DATA,
        SC_NY3_RESET,
        SC_PIN1,
        SC_PIN2,
        SC_PIN3,
        COMPARATOR_PLUS,
        COMPARATOR_MINUS,
        I2C_CLOCK,
        I2C_DATA,
        SPECIAL,
    }
}
