namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls
{
    /// <summary>
    /// The two PWM I/O frame rate choices; which rate each stands for depends on the chip.
    /// </summary>
    public enum HighLowFrameRate
    {
        Low,
        High
    }
}
