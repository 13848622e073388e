namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.Model
{
    /// <summary>
    /// The special functions a pin can carry besides I/O; each has its suffix in the pin
    /// function labels.
    /// </summary>
    public enum IoType
    {
        Adc,
        ExtInt,
        I2C,
        Ir,
        Osc,
        Pwm,
        Sdc,
        Spi0,
        Spi1,
        Timer
    }
}
