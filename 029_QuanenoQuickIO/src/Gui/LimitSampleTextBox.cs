/*
 * Restricts the text to digits; after typed input only the first run of digits, past any leading
 * non-digits, is kept.
 */
using System.Text.RegularExpressions;

namespace Quaneno.Quick_IO.Gui
{
    public class LimitSampleTextBox : LimitTextBox
    {
        protected override Regex KeyMatchRegex { get; } = new Regex("[^0-9]+");
        protected override Regex KeyReplaceRegex { get; } = new Regex("[^0-9]");
        protected override Regex InputMatchRegex { get; } = new Regex("^([^0-9])*(?<val>\\d*)");
    }
}
