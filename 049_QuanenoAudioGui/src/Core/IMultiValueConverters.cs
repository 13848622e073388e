using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// IMultiValueConverters
    /// </summary>
    /// <seealso cref="DependencyObject" />
    /// <seealso cref="IMultiValueConverter" />
    internal abstract class IMultiValueConverters : DependencyObject, IMultiValueConverter
    {
        #region 屬性

        /// <summary>
        /// 屬性
        /// </summary>
        protected internal int Length { get; }

        /// <summary>
        /// 預設值
        /// </summary>
        protected internal object DefaultValue { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="length"></param>
        /// <param name="defaultValue"></param>
        protected IMultiValueConverters(int length, object defaultValue)
        {
            // Length is the exact number of binding values a subclass expects; VerifyValues
            // rejects any other count.
            this.Length = length;
            this.DefaultValue = defaultValue;
        }

        #endregion

        #region 实现方法

        /// <summary>
        /// 实现轉換值
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// 實現轉換值回通用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only. A null return means no values are pushed back to the sources.
            return null;
        }

        #endregion

        #region 實現方法

        /// <summary>
        /// 驗證值
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        protected internal bool VerifyValues(object[] values)
        {
            // A count mismatch or a null array fails, so Length 0 accepts only an empty array.
            if (values == null || values.Length != this.Length)
            {
                return false;
            }
            // UnsetValue means a binding has not resolved yet; treating it as invalid makes
            // Convert return DefaultValue during startup.
            return values.All((object t) => t != DependencyProperty.UnsetValue);
        }

        #endregion
    }
}
