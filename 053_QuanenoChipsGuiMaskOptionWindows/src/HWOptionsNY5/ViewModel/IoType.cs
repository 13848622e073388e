namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.ViewModel
{
    /// <summary>
    /// The mode of a pin row. Unknown is what an unchecked radio button writes back; IoModel ignores it.
    /// </summary>
    public enum IoType
    {
        Unknown,
        IoPullHigh,
        IoOpenDrain,
        InputPullHigh,
        InputFloating,
        InitialOutputHigh,
        InitialOutputLow,
        InitialIrHigh,
        InitialIrLow,
        ResetPullHigh,
        ResetFloating,
        ExtOsc
    }
}
