/*
 * Turns a bound bool into Visible or Collapsed. A null value, an unset value, or a value that
 * fails the cast takes the Collapsed default passed to the base class, through either the
 * VerifyValue check or the catch. ConvertBack turns Visible into true and anything else into
 * false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Globalization;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// BooleanToVisibilityConverter 布林值>畫面可見性轉換器
    /// </summary>
    class BooleanToVisibilityConverter : IValueConverters
    {
        #region 建構子
        public BooleanToVisibilityConverter() : base(Visibility.Collapsed) { }
        #endregion
        #region 類別方法

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // 檢查
                if (!VerifyValue(value))
                {
                    return DefaultValue;
                }

                return (bool)value == true ? Visibility.Visible : Visibility.Collapsed;
            }
            catch
            {
                return DefaultValue;
            }
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a Visibility falls back to 2, the numeric value of
            // Visibility.Collapsed, so the result is false.
            int visibility = (int?)(value as Visibility?) ?? 2;
            return visibility == (int)Visibility.Visible;
        }
        #endregion
    }
}
