/*
 * Base for the multi-binding converters. It fixes the exact number of values expected and the
 * value returned on bad input. Subclasses implement Convert and call VerifyValues first.
 * ConvertBack returns null unless overridden. Deriving from DependencyObject lets subclasses
 * declare bindable dependency properties.
 */
using System.Linq;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Quaneno.VoiceEncoder.Core
{
    internal abstract class IMultiValueConverters : DependencyObject, IMultiValueConverter
    {
        #region 屬性定義

        /// <summary>
        /// The exact value count VerifyValues demands. A length of 0 accepts only empty arrays.
        /// </summary>
        internal protected int Length { get; private set; }

        /// <summary>
        /// Set once in the constructor and returned by subclasses on invalid input or caught
        /// exceptions.
        /// </summary>
        internal protected object DefaultValue { get; private set; }

        #endregion

        #region 建構函式

        protected IMultiValueConverters(int length, object defaultValue)
        {
            Length = length;
            DefaultValue = defaultValue;
        }

        #endregion

        #region 抽象轉換函數

        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        #endregion

        #region 虛擬轉換函數

        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion

        #region 驗證來源值

        /// <summary>
        /// False for a null array, a count other than Length, or any element still
        /// DependencyProperty.UnsetValue. Null elements pass.
        /// </summary>
        internal protected bool VerifyValues(object[] values)
        {
            if (values == null || values.Length != Length) return false;

            return values.All((t) => t != DependencyProperty.UnsetValue);
        }

        #endregion
    }
}
