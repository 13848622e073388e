namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls
{
    /// <summary>
    /// The touch scan duty: one or two sample times a frame.
    /// </summary>
    public enum TouchSampelTime
    {
        One,
        Two
    }
}
