/*
 * Restricts the text to digits and dots; typed input is cut to digits, one optional dot and up to
 * three decimals.
 */
using System.Text.RegularExpressions;

namespace Quaneno.Quick_IO.Gui
{
    public class LimitTimeTextBox : LimitTextBox
    {
        protected override Regex KeyMatchRegex { get; } = new Regex("[^0-9.]+");
        protected override Regex KeyReplaceRegex { get; } = new Regex("[^0-9.]");
        protected override Regex InputMatchRegex { get; } = new Regex("^([^0-9.])*(?<val>\\d*\\.?\\d{0,3})");
    }
}
