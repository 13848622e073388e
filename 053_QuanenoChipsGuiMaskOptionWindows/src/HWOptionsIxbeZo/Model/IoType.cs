namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.Model
{
    /// <summary>
    /// The values match the IR, RESET and PWM columns in the grid; Normal means none of them.
    /// </summary>
    public enum IoType
    {
        Normal,
        Ir,
        Reset,
        Pwm
    }
}
