namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model
{
    /// <summary>
    /// The combined drive and sink current a pin row has chosen on the chips with one column for both.
    /// </summary>
    public enum DriveSinkType
    {
        None,
        Normal,
        Small,
        Constant,
        LargeDriveSink,
        LargeDriveUltraSink,
        Super,
        Ultra
    }
}
