namespace Quaneno.Gui.Wpf
{
    /// <summary>
    /// The integer up-down box of the tools: the toolkit's control, which also tells whether the
    /// typed text holds no valid value.
    /// </summary>
    public class IntegerUpDown : Xceed.Wpf.Toolkit.IntegerUpDown
    {
        /// <summary>
        /// True while the text does not parse to a value between Minimum and Maximum; empty text
        /// counts as no error.
        /// </summary>
        protected virtual bool ValidationError
        {
            get
            {
                if (string.IsNullOrEmpty(Text))
                    return false;
                var value = ConvertTextToValue(Text);
                return value == null || (Minimum != null && value < Minimum) || (Maximum != null && value > Maximum);
            }
        }
    }
}
