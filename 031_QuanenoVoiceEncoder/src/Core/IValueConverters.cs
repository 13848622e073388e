/*
 * Base for the single-value converters. It holds the value subclasses return on bad input, offers
 * VerifyValue as the shared guard, and makes ConvertBack return null unless a subclass overrides
 * it. Deriving from DependencyObject lets subclasses register bindable dependency properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.VoiceEncoder.Core
{
    internal abstract class IValueConverters : DependencyObject, IValueConverter
    {
        #region 屬性定義

        /// <summary>
        /// Set once by the constructor; subclasses return it when VerifyValue fails or a cast
        /// throws.
        /// </summary>
        internal protected object DefaultValue { get; private set; }

        #endregion

        #region 建構函式

        protected IValueConverters(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        #endregion

        #region 抽象轉換函式

        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        #endregion

        #region 虛擬還原函式

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion

        #region 保護函式

        /// <summary>
        /// Only null and UnsetValue are rejected. A value of the wrong type passes, and each
        /// subclass's own cast has to deal with it.
        /// </summary>
        internal protected bool VerifyValue(object value)
        {
            if (value == null) return false;

            #region 驗證是否為未定義屬性
            return (value != DependencyProperty.UnsetValue);
            #endregion
        }

        #endregion
    }
}
