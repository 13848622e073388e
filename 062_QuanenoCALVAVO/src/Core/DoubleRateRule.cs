/*
 * WPF validation rule that accepts non-empty text matching a decimal-number pattern with an
 * optional k, K, m or M suffix. OptionUtil.TryParseDoubleToInteger must convert the text to an
 * integer that lies between Minimum and Maximum inclusive.
 */
namespace Quaneno.CALVAVO.Core
{
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;

    using Quaneno.CALVAVO.Util;

    internal class DoubleRateRule : ValidationRule
    {
        public DoubleRateRule()
        {
        }

        public double Maximum { get; set; } = double.MaxValue;

        public double Minimum { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null, empty, non-matching or unconvertible text fails. The bounds apply to the
            // converted integer, not to the text as typed.
            if (value is string text && !string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"^((\d+.?\d*)|(.\d+))[kKmM]?$") && OptionUtil.TryParseDoubleToInteger(text, out int temp))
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
