namespace Quaneno.QCode.Compiler.NY6.IOPinMappings
{
    /// <summary>
    /// Kinds of IO statements of a script, under which the IO settings keep the statement node
    /// that set them. The per-pin kinds leave room for eight pins per port: a pin's kind is its
    /// port's kind plus the pin number (see NY6IoStatementTypeUtil).
    /// </summary>
    internal enum NY6IoStatementType
    {
        IOPIN_DIRECT,
        IOPIN_MATRIX,
        IOPIN_USEGND,
        IOPIN_INPUT_MODES,
        IOPIN_OUTPUT_MODES,

        IO_DIRECT,
        IO_MATRIX,
        IO_RESISTOR,

        IOA = 100,
        IOB = IOA + 8,
        IOC = IOB + 8,
        IOD = IOC + 8,
        IOE = IOD + 8,
        IOF = IOE + 8,
        IOI = IOF + 8,
        IOJ = IOI + 8,

        /// <summary>
        /// The ports P0 to P5 are the ports PA to PF under their other names.
        /// </summary>
        IOPIN_P0_0 = IOA,
        IOPIN_P1_0 = IOB,
        IOPIN_P2_0 = IOC,
        IOPIN_P3_0 = IOD,
        IOPIN_P4_0 = IOE,
        IOPIN_P5_0 = IOF,
    }
}
