namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.ViewModel.UserControls
{
    /// <summary>
    /// The number of frames a touch key must hold before it counts.
    /// </summary>
    public enum TouchDebounce
    {
        Frame1,
        Frame2,
        Frame4,
        Frame6
    }
}
