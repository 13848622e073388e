namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// What the pins of an SPI port are used for: the SPI interface or general purpose I/O.
    /// </summary>
    public enum SpiFunctions
    {
        SPI,
        GPIO
    }
}
