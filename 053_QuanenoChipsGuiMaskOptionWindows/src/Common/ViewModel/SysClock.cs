namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The two choices of the system clock panel. LowClock is 0: callers read the underlying
    /// value. Low and High are the same two choices under their short names.
    /// </summary>
    public enum SysClock
    {
        LowClock = 0,
        HighClock = 1,
        Low = LowClock,
        High = HighClock
    }
}
