/*
 * A Freezable that holds one object in its Data dependency property. Being a Freezable, it can sit
 * in a resource dictionary and still take part in data binding, so XAML that can reach the
 * resource can bind to whatever was put in Data.
 */
using System.Windows;

namespace Quaneno.Web.Plugin
{
    /// <summary>
    ///     FrameworkElement Mode を使って変数に参照する
    /// </summary>
    internal class BindingProxy : Freezable
    {
        #region Fields
        /// <summary>
        /// Registered with no metadata, so Data defaults to null and has no change callback.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));

        #endregion

        #region Properties
        /// <summary>
        ///     代理變數
        /// </summary>
        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        ///     必須繼承此方法，可直接返回已經實例化的物件
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning calls this to get a fresh, empty instance, and the base class then
            // copies the property values onto it.
            return new BindingProxy();
        }

        #endregion
    }
}
