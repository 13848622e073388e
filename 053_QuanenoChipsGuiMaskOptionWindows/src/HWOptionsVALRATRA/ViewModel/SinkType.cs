namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.ViewModel
{
    /// <summary>
    /// The output sink of a pin: the Large Sink and Constant Sink columns, or neither.
    /// </summary>
    public enum SinkType
    {
        Normal,
        Large,
        Constant
    }
}
