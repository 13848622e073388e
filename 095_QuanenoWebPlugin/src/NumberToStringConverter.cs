/*
 * A binding converter that turns numbers into display text. An int is shown either plain or with
 * group separators, as the ConverterParameter chooses. A double always gets two decimals.
 * Converting back parses the text as an int, with empty text giving 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Quaneno.Web.Plugin
{
    /// <summary>
    ///     XAMLのBindingにバインドされるオブジェクトとバインド先のオブジェクトの間の値を変換するコンバーターのクラスです。
    /// </summary>
    internal class NumberToStringConverter : IValueConverter
    {
        #region Public Methods
        /// <summary>
        ///     バインドされるオブジェクトをターゲットのオブジェクトに変換して返します。
        /// </summary>
        /// <param name="value">Bindingされるオブジェクトが渡されます。</param>
        /// <param name="targetType">通常はバインド先のプロパティの型が渡されます。</param>
        /// <param name="parameter">XAML側でConverterParameterに指定された文字列が渡されます。</param>
        /// <param name="culture">XAML側でConverterCultureに指定された値が渡されますが、
        /// ここでは使用していません。</param>
        /// <returns>ターゲットのオブジェクトを返します。</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isViewString = false;
            // The parameter arrives as text from XAML. A missing or non-string parameter leaves
            // plain formatting on.
            if (parameter is string newValue)
            {
                // Only "True" or "False", in any letter case, are accepted; any other text throws
                // FormatException.
                isViewString = System.Convert.ToBoolean(newValue);
            }

            if (value is int)
            {
                int number = System.Convert.ToInt32(value);
                // Uses the current thread culture. For 1234567, "N0" gives 1,234,567 under an
                // English culture, and "D" gives 1234567.
                return number.ToString(isViewString ? "N0" : "D");
            }
            else if (value is double)
            {
                // For example, 3.14159 becomes 3.14 and 2 becomes 2.00. The decimal mark follows
                // the current culture.
                return System.Convert.ToDouble(value).ToString("F2");
            }
            else
            {
                // Other numeric types, such as long or decimal, and null all give null.
                return null;
            }
        }

        /// <summary>
        ///     ターゲットのオブジェクトをバインドするオブジェクトに変換して返します。
        /// </summary>
        /// <param name="value">targetのプロパティにセットされているオブジェクトが渡されます。</param>
        /// <param name="targetType">通常はバインド元のプロパティの型が渡されます。</param>
        /// <param name="parameter">XAML側でConverterParameterに指定された文字列が渡されます。</param>
        /// <param name="culture">XAML側でConverterCultureに指定された値が渡されますが、
        /// ここでは使用していません。</param>
        /// <returns>Bindingするオブジェクトを返します。</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value makes this cast throw InvalidCastException.
            string convertString = (string)value;
            if (string.IsNullOrEmpty(convertString))
            {
                return 0;
            }
            // int.Parse uses the current culture and throws FormatException on non-integer text
            // and OverflowException outside the Int32 range.
            return int.Parse(convertString);
        }
        #endregion
    }
}
