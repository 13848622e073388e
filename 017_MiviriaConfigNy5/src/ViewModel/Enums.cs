namespace Miviria.Config.Ny5.ViewModel
{
    /// <summary>
    /// The clock of the chip.
    /// </summary>
    internal enum Clock
    {
        /// <summary>
        /// Each enum value is stored as its number, so values must not be renumbered.
        /// </summary>
        C1M = 0,
        C2M = 1,
    }

    /// <summary>
    /// The function of an IO pin.
    /// </summary>
    internal enum Function
    {
        InputOutput = 0,
        Input = 1,
        Output = 2,
        IrTx = 3,
        Reset = 4,
        ExtOsc = 5,
    }

    /// <summary>
    /// The IR carrier level.
    /// </summary>
    internal enum IrCarrier
    {
        /// <summary>
        /// None is -1 so it stays apart from the zero-based real settings.
        /// </summary>
        None = -1,
        Low = 0,
        High = 1,
    }

    /// <summary>
    /// The IR carrier frequency.
    /// </summary>
    internal enum IrFreq
    {
        /// <summary>
        /// Values 0 to 6 are the selectable frequencies; None marks no IR carrier.
        /// </summary>
        None = -1,
        F37_04 = 0,
        F38_46 = 1,
        F40_00 = 2,
        F41_67 = 3,
        F43_48 = 4,
        F45_46 = 5,
        F55_56 = 6,
    }

    /// <summary>
    /// The option of an IO pin.
    /// </summary>
    internal enum OptionEnum
    {
        OpenDrain = 0,
        PullHigh = 1,
        Floating = 2,
        Low = 3,
        High = 4,
    }

    /// <summary>
    /// The resistor of an IO pin.
    /// </summary>
    internal enum Resistor
    {
        /// <summary>
        /// None is -1 so it stays apart from the zero-based resistor strengths.
        /// </summary>
        None = -1,
        Weak = 0,
        Strong = 1,
    }

    /// <summary>
    /// The operating voltage.
    /// </summary>
    internal enum Voltage
    {
        None = -1,
        V3_0 = 0,
        V4_5 = 1,
    }
}
