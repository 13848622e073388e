/*
 * Lists the kinds of IO statement the compiler tells apart: direct and matrix pin layouts in two
 * forms each, ground use, input and output modes, one option entry per pin name from PA0 to PH3,
 * and resistor and pull-high settings.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    internal enum NY7IoStatementType
    {
        IOPIN_DIRECT,
        IOPIN_MATRIX,

        IOPIN_USEGND,
        IOPIN_INPUT_MODES,
        IOPIN_OUTPUT_MODES,

        IO_DIRECT,
        IO_MATRIX,

        /// <summary>
        /// Letters A to H with four numbers each give 32 option members, listed in that order.
        /// </summary>
        IO_PA0_OPTION,
        IO_PA1_OPTION,
        IO_PA2_OPTION,
        IO_PA3_OPTION,
        IO_PB0_OPTION,
        IO_PB1_OPTION,
        IO_PB2_OPTION,
        IO_PB3_OPTION,
        IO_PC0_OPTION,
        IO_PC1_OPTION,
        IO_PC2_OPTION,
        IO_PC3_OPTION,
        IO_PD0_OPTION,
        IO_PD1_OPTION,
        IO_PD2_OPTION,
        IO_PD3_OPTION,
        IO_PE0_OPTION,
        IO_PE1_OPTION,
        IO_PE2_OPTION,
        IO_PE3_OPTION,
        IO_PF0_OPTION,
        IO_PF1_OPTION,
        IO_PF2_OPTION,
        IO_PF3_OPTION,
        IO_PG0_OPTION,
        IO_PG1_OPTION,
        IO_PG2_OPTION,
        IO_PG3_OPTION,
        IO_PH0_OPTION,
        IO_PH1_OPTION,
        IO_PH2_OPTION,
        IO_PH3_OPTION,

        IO_RESISTOR,
        IOPIN_PULL_HIGH_R
    }
}
