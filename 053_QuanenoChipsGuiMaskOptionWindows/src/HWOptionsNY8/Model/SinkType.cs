namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model
{
    /// <summary>
    /// The sink current a pin row has chosen; the chips use different subsets of these.
    /// </summary>
    public enum SinkType
    {
        None,
        Normal,
        Standard,
        Small,
        Small3,
        SmallOnly,
        Half,
        Large,
        Constant,
        Drive,
        SinkDriver,
        Regular,
        Ultra
    }
}
