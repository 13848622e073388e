/*
 * Kinds of I/O statement in two groups. The IOPIN entries cover pin layout, modes and the
 * pull-high resistor. The IO entries cover direct or matrix layout, the input resistor and per-pin
 * options. Serves as the key type of INY45IoInfo.GetStatementNodes.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    enum NY45IoStatementType
    {
        // IOPin

        IOPIN_DIRECT,
        IOPIN_MATRIX,
        IOPIN_USEGND,

        IOPIN_INPUT_MODES,
        IOPIN_OUTPUT_MODES,

        IOPIN_PULL_HIGH_R,

        // IO

        IO_DIRECT,
        IO_MATRIX,

        IO_INPUT_RESISTOR,

        /// <summary>
        /// One option per pin from PA0 through PH3: eight ports of four pins each, 32 values in
        /// all.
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
    }
}
