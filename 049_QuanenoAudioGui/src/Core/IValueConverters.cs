using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// IValueConverters
    /// </summary>
    /// <seealso cref="DependencyObject" />
    /// <seealso cref="IValueConverter" />
    internal abstract class IValueConverters : DependencyObject, IValueConverter
    {
        #region 屬性

        /// <summary>
        /// 預設值
        /// </summary>
        protected internal object DefaultValue { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="defaultValue"></param>
        protected IValueConverters(object defaultValue)
        {
            // DefaultValue is returned on invalid input and is shared across calls, so it must not
            // be mutated by callers.
            this.DefaultValue = defaultValue;
        }

        #endregion

        #region 实现方法

        /// <summary>
        /// 实现轉換值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// 實現轉換值回通用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. A null return means nothing is written back to the source.
            return null;
        }

        #endregion

        #region 實現方法

        /// <summary>
        /// 驗證值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected internal bool VerifyValue(object value)
        {
            // Null and DependencyProperty.UnsetValue both count as invalid.
            if (value == null)
            {
                return false;
            }
            else
            {
                return value != DependencyProperty.UnsetValue;
            }
        }

        #endregion
    }
}
