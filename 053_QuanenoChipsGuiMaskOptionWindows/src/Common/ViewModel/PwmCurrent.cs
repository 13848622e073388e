namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The two choices of the PWM current panel.
    /// </summary>
    public enum PwmCurrent
    {
        Normal = 0,
        Large
    }
}
