/*
 * Finds the Window that hosts the bound element. Non-DependencyObject input, failed verification
 * or an exception gives null.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.VoiceEncoder.Core
{
    internal class UserControlToWindowConverter : IValueConverters
    {
        public UserControlToWindowConverter()
            : base(null)
        { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值
            if (!VerifyValue(value)) return DefaultValue;
            #endregion

            try
            {
                var u = value as DependencyObject;
                // Window.GetWindow returns null for an element that is not inside a Window.
                return (u == null) ? DefaultValue : Window.GetWindow(u);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
