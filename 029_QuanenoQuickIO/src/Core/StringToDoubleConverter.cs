using System;
using System.Globalization;
using Quaneno.Core;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 将文本解析为Double输出
    /// </summary>
    internal class StringToDoubleConverter : IValueConverters<double>
    {
        /// <summary>
        /// 文本
        /// </summary>
        private string _text;

        /// <summary>
        /// 创建 <see cref="StringToDoubleConverter" /> 的新实例
        /// </summary>
        public StringToDoubleConverter()
            : base(3)
        {
            _text = string.Empty;
        }

        /// <summary>
        /// [IValueConverters]获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，双精度小数</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Until ConvertBack stores text, the bound double passes through unchanged.
            if (string.IsNullOrEmpty(_text))
            {
                return value;
            }

            bool matches = StringUtils.TryParseDouble(_text, out double parsed)
                ? value is double d && d.Equals(parsed)
                : Equals(value, DefaultValue);
            if (!matches)
            {
                _text = string.Empty;
                return value;
            }

            // While the stored text still matches the source value it is shown instead, so what the user typed
            // stays as typed, e.g. "1.50" is not reformatted to 1.5.
            return _text ?? "";
        }

        /// <summary>
        /// [IValueConverters]获取逆转变后的值
        /// </summary>
        /// <param name="value">来源数据，String</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || value == null || value.GetType() != typeof(string))
                {
                    return DefaultValue;
                }

                // The raw text is kept even when parsing fails, so the text box keeps showing
                // invalid input while the source gets the default 3.
                _text = value as string;

                if (_text == null || !StringUtils.TryParseDouble(_text, out double result))
                {
                    return DefaultValue;
                }

                return result;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
