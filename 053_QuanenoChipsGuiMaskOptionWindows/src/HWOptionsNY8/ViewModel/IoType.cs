namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// The function column a pin row has chosen; Normal means a plain I/O pin.
    /// </summary>
    public enum IoType
    {
        Normal,
        Ir,
        Reset,
        Pwm,
        PwmWithPullUp,
        Buzzer,
        InstClockOut,
        Cmos
    }
}
