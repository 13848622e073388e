/*
 * WPF validation rule for numeric text. The input must be non-empty, match a pattern built from
 * DecimalPlaces, parse as a double and fall within Minimum and Maximum.
 */
using Quaneno.Core;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Core
{
  /// <summary>
  /// 数値チェック
  /// </summary>
  class DoubleRule : ValidationRule
  {
    public double Minimum { get; set; }

    public double Maximum { get; set; } = double.MaxValue;

    public int DecimalPlaces { get; set; } = 0;

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      var str = value as string;
      if (string.IsNullOrEmpty(str))
        return new ValidationResult(false, null);

      if (!Regex.IsMatch(str, $"^[0-9]*[{$".[0-9]{{1,{DecimalPlaces + 1}}}"}]?$"))
        return new ValidationResult(false, null);

      if (StringUtils.TryParseDouble(str, out double number))
        return (number < Minimum || number > Maximum) ? new ValidationResult(false, null) : ValidationResult.ValidResult;

      return new ValidationResult(false, null); // 数値変換できない
    }
  }
}
