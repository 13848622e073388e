namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The data lines of an SPI port in SPI use: one line or four (quad).
    /// </summary>
    public enum SpiIoMode
    {
        NORMAL,
        QUAD
    }
}
