namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel
{
    /// <summary>
    /// The radio button chosen in a custom two- to five-option panel. The values start at 1:
    /// callers cast 1 and 2 to OptionOne and OptionTwo, and an unset value (0) names no option.
    /// </summary>
    public enum OptionSelect
    {
        OptionOne = 1,
        OptionTwo,
        OptionThree,
        OptionFour,
        OptionFive
    }
}
