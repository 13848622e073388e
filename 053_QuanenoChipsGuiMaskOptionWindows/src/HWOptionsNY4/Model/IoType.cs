namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.Model
{
    /// <summary>
    /// The function a pin row shows: a plain I/O pin or its special function.
    /// </summary>
    public enum IoType
    {
        Normal,
        Special
    }
}
