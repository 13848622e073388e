namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// The pin a PWM or buzzer output is routed to: the first, second or third choice of the panel.
    /// </summary>
    public enum ItemSelectOption
    {
        Item1,
        Item2,
        Item3
    }
}
