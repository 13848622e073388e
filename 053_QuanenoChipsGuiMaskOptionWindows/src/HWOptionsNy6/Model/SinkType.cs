namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.Model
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
