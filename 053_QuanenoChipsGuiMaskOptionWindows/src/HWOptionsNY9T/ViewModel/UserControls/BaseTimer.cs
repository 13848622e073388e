namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls
{
    /// <summary>
    /// The two time bases a base timer panel offers; which period each stands for depends on the timer.
    /// </summary>
    public enum BaseTimer
    {
        BaseTimer0,
        BaseTimer1
    }
}
