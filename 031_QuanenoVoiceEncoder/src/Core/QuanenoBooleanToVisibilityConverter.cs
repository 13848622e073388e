/*
 * Converts a bool to Visibility through WPF's BooleanToVisibilityConverter, optionally inverting
 * it first. Null or UnsetValue input gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.VoiceEncoder.Core
{
    internal class QuanenoBooleanToVisibilityConverter : IValueConverters
    {

        #region 屬性定義
        /// <summary>
        /// When true, false shows the element and true collapses it.
        /// </summary>
        public bool IsReversed { get; set; }
        #endregion

        #region 建構函式

        public QuanenoBooleanToVisibilityConverter()
            : base(Visibility.Collapsed)
        { }

        #endregion

        #region 轉換函式
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值
            if (!VerifyValue(value)) return DefaultValue;
            #endregion

            #region 取得值
            // There is no try here, so a non-bool value throws.
            var v = (bool)value;
            #endregion

            #region 是否要顛倒
            if (IsReversed) v = !v;
            #endregion

            #region 回傳轉換結果
            // WPF's converter maps true to Visible and false to Collapsed. A new instance is
            // created on every call.
            return new BooleanToVisibilityConverter().Convert(v, targetType, parameter, culture);
            #endregion
        }


        #endregion
    }
}
