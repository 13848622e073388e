namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// The pin layout the NY8B062D screen shows: the 062D or the 062F body.
    /// </summary>
    public enum PinMapping
    {
        UNKNOWN,
        NY8B062D,
        NY8B062F
    }
}
