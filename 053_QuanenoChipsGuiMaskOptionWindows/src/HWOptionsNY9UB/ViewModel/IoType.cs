namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.ViewModel
{
    /// <summary>
    /// The mode of a pin row: bidirectional, input or output, with its pull-high or initial level. Unknown marks a row no mode is chosen for.
    /// </summary>
    public enum IoType
    {
        Unknown,
        IoPullHigh,
        IoOpenDrain,
        InputPullHigh,
        InputFloating,
        InitialOutputHigh,
        InitialOutputLow
    }
}
