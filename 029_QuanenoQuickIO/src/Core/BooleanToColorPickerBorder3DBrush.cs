/*
 * Converts a boolean binding value into a brush: a boxed true yields black, while false, null, a
 * non-boolean value, a failed VerifyValue check or any exception all yield DefaultValue.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    internal class BooleanToColorPickerBorder3DBrush : IValueConverters<SolidColorBrush>
    {
        #region Constructor

        public BooleanToColorPickerBorder3DBrush() : base(Brushes.Transparent)
        {
        }

        #endregion

        #region Method

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!this.VerifyValue(value) || // パラメータ検証
                    value == null ||
                    value.GetType() != typeof(Boolean)) // 引数の型チェック
                {
                    return this.DefaultValue;
                }

                // The exact type match above means only a real Boolean reaches this cast, so the
                // unboxing cannot throw here.
                return (Boolean)value ? Brushes.Black : this.DefaultValue;
            }
            catch
            {
                return this.DefaultValue;
            }
        }

        #endregion
    }
}
