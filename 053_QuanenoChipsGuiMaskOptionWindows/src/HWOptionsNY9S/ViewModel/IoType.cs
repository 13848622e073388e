namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel
{
    /// <summary>
    /// The mode of a pin row: bidirectional, input or output, with its pull-high or initial level.
    /// </summary>
    public enum IoType
    {
        IoPullHigh,
        IoOpenDrain,
        InputPullHigh,
        InputFloating,
        InitialOutputHigh,
        InitialOutputLow
    }
}
