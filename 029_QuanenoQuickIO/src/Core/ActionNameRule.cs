/*
 * WPF validation rule that accepts only identifier-like names: a letter or underscore first, then
 * letters, digits or underscores. Null, empty or non-string values fail.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Core
{
  class ActionNameRule : ValidationRule
  {
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      var regex = new Regex(@"^[A-Za-z_][0-9A-Za-z_]*$");
      var str = value as string;

      if (string.IsNullOrEmpty(str) || !regex.IsMatch(str))
        return new ValidationResult(false, null);

      return new ValidationResult(true, null);
    }
  }
}
