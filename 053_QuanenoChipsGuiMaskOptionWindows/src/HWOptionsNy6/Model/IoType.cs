namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.Model
{
    /// <summary>
    /// The values match the IR, RESET and Comparator columns in the grid; Normal means none of
    /// them.
    /// </summary>
    public enum IoType
    {
        Normal = 0,
        Ir,
        Reset,
        Comparator
    }
}
