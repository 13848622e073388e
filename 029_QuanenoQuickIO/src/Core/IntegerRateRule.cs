/*
 * WPF validation rule that accepts only a string of decimal digits whose integer value lies
 * between Minimum and Maximum, with both limits included. Minimum defaults to 0 and Maximum to
 * int.MaxValue. Every failure returns an invalid result with no error message.
 */
using Quaneno.Core;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Core
{
    internal class IntegerRateRule : ValidationRule
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; } = int.MaxValue;


        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!(value is string))
                return new ValidationResult(false, null);
            string str = value as string;
            // The pattern allows only digits 0-9, so "-5", " 7", "+3" and "1.5" all fail before
            // parsing. With Minimum 1 and Maximum 100, "100" passes and "101" fails.
            if (string.IsNullOrEmpty(str) || !Regex.IsMatch(str, "^[0-9]+$") || !StringUtils.TryParseInteger(str, out int number))
            {
                return new ValidationResult(false, null);
            }
            else if (number <= Maximum && number >= Minimum)
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, null);
            }
        }
    }
}
