/*
 * WPF validation rule that accepts digit-only text with an optional k, K, m or M suffix.
 * StringUtils.TryParseInteger, called with 1000, must yield a value between Minimum and Maximum
 * inclusive.
 */
namespace Quaneno.CALVAVO.Core
{
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;

    using Quaneno.Core;

    internal class IntegerRateRule : ValidationRule
    {
        public IntegerRateRule()
        {
        }

        public int Maximum { get; set; } = int.MaxValue;

        public int Minimum { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Signs, decimal points, spaces, and null or empty text all fail, because the pattern
            // excludes them.
            if (value is string text && !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^\d+[kKmM]?$") && StringUtils.TryParseInteger(text, out int temp, 1000))
            {
                if (temp > Maximum)
                {
                    return new ValidationResult(false, null);
                }

                if (temp < Minimum)
                {
                    return new ValidationResult(false, null);
                }

                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, null);
        }
    }
}
