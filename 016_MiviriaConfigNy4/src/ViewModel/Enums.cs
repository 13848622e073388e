namespace Miviria.Config.Ny4.ViewModel
{
    /// <summary>
    /// The function of an IO pin. The values index the pin colours of IoViewModel.BgBrush.
    /// </summary>
    internal enum Function
    {
        InputOutput = 0,
        IrTx = 3,
        Reset = 4,
    }

    /// <summary>
    /// The pull-high resistor of an IO pin, named by the clock it is chosen for.
    /// </summary>
    internal enum PullHighResistor
    {
        With1KHzClock = 0,
        With30KHzClock = 1,
    }

    /// <summary>
    /// The IR carrier level.
    /// </summary>
    internal enum IrCarrier
    {
        Low = 0,
        High = 1,
    }
}
