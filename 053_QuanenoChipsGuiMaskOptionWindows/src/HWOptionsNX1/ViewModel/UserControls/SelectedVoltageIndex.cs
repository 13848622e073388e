namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    /// <summary>
    /// The slot chosen in a voltage panel, counted from the top. The value is the position in the
    /// panel's voltage list; Unknown means no slot.
    /// </summary>
    public enum SelectedVoltageIndex
    {
        Unknown = -1,
        Item0 = 0,
        Item1,
        Item2,
        Item3,
        Item4
    }
}
