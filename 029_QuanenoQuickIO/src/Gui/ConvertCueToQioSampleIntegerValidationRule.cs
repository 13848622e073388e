/*
 * Checks a sample-count text field. The value must be a string of digits that parses to an integer
 * from 1 up to ten times the current file's sample rate. Anything else is invalid, and no error
 * content is supplied.
 */
namespace Quaneno.Quick_IO.Gui {
  using System;
  using System.Globalization;
  using System.Speech.AudioFormat;
  using System.Text.RegularExpressions;
  using System.Windows.Controls;
  using Quaneno.Audio.Core;
  using Quaneno.Core;
  using Quaneno.Quick_IO.Command;

  public class ConvertCueToQioSampleIntegerValidationRule : ValidationRule {
    internal ViewModelWrapper ViewModelWrapper {
      get;
      set;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
      var regexInteger = new Regex(@"^[0-9]+$");

      // Non-string input, including null, fails at this point.
      if (!(value is string strValue)) {
        return new ValidationResult(false, null);
      }

      if (regexInteger.Match(strValue).Success &&
          StringUtils.TryParseInteger(strValue, out var timeValue)) {
        // The upper bound is 10 × SamplesPerSecond, rounded away from zero. At 44100 Hz this is
        // 441000, so 441000 passes and 441001 fails. ViewModelWrapper must already be set, which
        // the window does when its DataContext changes.
        int sampleMaximum =
          Convert.ToInt32(Math.Round(
            10d * ((SpeechAudioFormatInfo)((AbstractRawAudioSource)this.ViewModelWrapper.ViewModel.TelrevanFile).Format)
              .SamplesPerSecond,
            MidpointRounding.AwayFromZero));

        if (timeValue > sampleMaximum ||
            timeValue <= 0) {
          return new ValidationResult(false, null);
        }

        return ValidationResult.ValidResult;
      }

      return new ValidationResult(false, null);
    }
  }
}
