/*
 * Checks a time text field. The value must be a string of digits that parses to an integer between
 * 1 and 10000 inclusive. Anything else gives an invalid result with no error content.
 */
namespace Quaneno.Quick_IO.Gui {
  using System.Globalization;
  using System.Speech.AudioFormat;
  using System.Text.RegularExpressions;
  using System.Windows.Controls;
  using Quaneno.Audio.Core;
  using Quaneno.Core;
  using Quaneno.Quick_IO.Command;

  public class ConvertCueToQioTimeIntegerValidationRule : ValidationRule {
    internal ViewModelWrapper ViewModelWrapper {
      get;
      set;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
      var regexInteger = new Regex(@"^[0-9]+$");

      if (!(value is string strValue)) {
        return new ValidationResult(false, null);
      }

      if (regexInteger.Match(strValue).Success &&
          StringUtils.TryParseInteger(strValue, out var timeValue)) {
        // The bound here is fixed, so this rule never reads ViewModelWrapper. Example: 0 and 10001
        // fail, while 1 and 10000 pass.
        if (timeValue > 10000 ||
            timeValue <= 0) {
          return new ValidationResult(false, null);
        }

        return ValidationResult.ValidResult;
      }

      return new ValidationResult(false, null);
    }
  }
}
